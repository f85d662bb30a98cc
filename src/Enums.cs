/// <summary>
/// Enum values shared across the game; GameSpeed drives SpeedController and SoundEffect clip
/// choice.
/// </summary>
public enum ChunkTiers
{
    Tier0, Tier1, Tier2, Tier3
}

public enum MovingHazardMovement
{
    Linear, Lerp, Smooth
}

// Enums
public enum GameSpeed
{
    Normal, Slow, Fast
}
