/*
 * Drives the example's scene with Scene.Run and checks what a player would see: position,
 * velocity, sprite, health, blinking, game speed, soundtrack, and which sound and particle clones
 * are in the scene. The constructor rebuilds the scene, so no test inherits another's state, and
 * leaving a word out of the next Run releases that input or ends hazard contact. Expected numbers
 * come from the fields Scene.Build sets, such as speed 5, a 0.2 s dash at 15 and a 1 s
 * invulnerable window.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's scene is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the example's scene through the frame loop, as the program does.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this rebuild runs before every one.
    /// </summary>
    public GameTests() => Scene.Build();

    static PlayerDamage Player => Scene.Player;
    static Vector3 Position => Player.transform.position;
    static Vector2 Velocity => Player.GetComponent<Rigidbody2D>().velocity;
    static SpriteRenderer Sprite => Player.GetComponent<SpriteRenderer>();
    static SpeedController Speed => GameManager.instance.SpeedController;
    /// <summary>
    /// A sound counts while its object is in the scene, so the list shows which effects are still
    /// kept.
    /// </summary>
    static string[] Sounds => Engine.Components<SoundEffect>().Select(s => s.Audio.clip.name).ToArray();
    static string[] Names => Engine.objects.Select(o => o.name).ToArray();

    [Fact]
    public void MovingFollowsTheAxesAndTurnsTheSprite()
    {
        Scene.Run(1f, "right");
        // Input read in one frame's Update moves the body from the next frame on.
        Assert.Equal((4.917f, "right"), (MathF.Round(Position.x, 3), Sprite.sprite.name));
        Scene.Run(0.1f, "left");
        Assert.Equal("left", Sprite.sprite.name);
        Scene.Run(0.1f);
        Assert.Equal((Vector2.zero, "normal"), (Velocity, Sprite.sprite.name));
    }

    [Fact]
    public void MovingScalesWithTheGameSpeedAndStaysInView()
    {
        Scene.Run(1.1f, "slow");
        Scene.Run(0.1f, "slow", "down");
        // After 1.1 s the slow speed 0.5 has been reached, and the expected vertical speed is -5 ×
        // 0.5^0.2, about -4.35.
        Assert.Equal(-5f * MathF.Pow(0.5f, 0.2f), Velocity.y, 4);
        Scene.Run(4f, "right");
        // Four seconds of running would pass 10.5 by far, so the assertion expects the position to
        // stop there.
        Assert.Equal(10.5f, Position.x);
    }

    [Fact]
    public void DashingMovesFastInvulnerableWithSoundAndFlames()
    {
        Scene.Run(0.1f, "right", "space");
        Assert.Equal((15f, true), (Velocity.x, Player.invulnerable));
        Assert.Contains("Player Evade 1 normal", Sounds);
        Assert.Contains("FlamesParticleEffect(Clone)", Names);
        Scene.Run(0.2f, "right");
        Assert.Equal((5f, false), (Velocity.x, Player.invulnerable));
    }

    [Fact]
    public void DashingTakesFire1AndNeedsADirection()
    {
        Scene.Run(0.1f, "up", "fire");
        Assert.Equal(15f, Velocity.y);
        Scene.Run(0.3f);
        // Space with no direction held is expected to start no dash.
        Scene.Run(0.1f, "space");
        Assert.False(Player.invulnerable);
    }

    [Fact]
    public void AHazardCostsHealthAndBlinksAnInvulnerableWindow()
    {
        int heard = 0;
        Player.OnDamageTaken.AddListener(() => heard++);
        Scene.Run(0.05f, "hazard");
        Assert.Equal((2, 1, true, false), (Player.Health, heard, Player.invulnerable, Sprite.enabled));
        Assert.Contains("Player Hit Asteroid 3 normal", Sounds);
        Assert.Contains("VfxHitSparks(Clone)", Names);
        // A dash ending inside the window leaves it on.
        Scene.Run(0.3f, "right", "space");
        Assert.True(Player.invulnerable);
        // By 0.35 + 0.8 = 1.15 s, the 1 s window from the hit has passed.
        Scene.Run(0.8f);
        Assert.Equal((false, true), (Player.invulnerable, Sprite.enabled));
    }

    [Fact]
    public void OnlyHazardsHitAndOneStillTouchingHitsAgainAfterTheWindow()
    {
        Scene.Hazard.tag = "Wall";
        Scene.Run(0.1f, "hazard");
        Assert.Equal(3, Player.Health);
        Scene.Run(0.1f);
        Scene.Hazard.tag = "Hazard";
        // Entering at the start costs one health, and still touching when the 1 s window ends near
        // 1 s costs another, well inside the 1.1 s.
        Scene.Run(1.1f, "hazard");
        Assert.Equal(1, Player.Health);
    }

    [Fact]
    public void DyingStopsAndHidesThePlayerThenEndsTheGame()
    {
        Player.Health = 2;
        // The killing hit lands while the first hit's window is still blinking.
        Scene.Run(1.1f, "hazard", "right");
        Assert.Equal(0, Player.Health);
        Assert.Contains("Player Death Stereo 1 normal", Sounds);
        Assert.Contains("BigExplosionEffect(Clone)", Names);
        Assert.False(Player.GetComponent<PlayerMovement>().enabled);
        Assert.False(Engine.Components<ChunkManager>()[0].enabled || Engine.Components<BackgroundScroller>()[0].enabled);
        Scene.Run(0.5f, "right");
        Assert.Equal((Vector2.zero, false, false), (Velocity, Sprite.enabled, Scene.GameOver.activeSelf));
        Scene.Run(0.5f);
        Assert.Equal((false, true), (Sprite.enabled, Scene.GameOver.activeSelf));
    }

    [Fact]
    public void GameSpeedEasesToSlowAndBackWithItsTrack()
    {
        // The ease steps in the frame it starts and at each frame's end: 29 frames make half of it.
        Scene.Run(29 / 60f, "slow");
        // Halfway from 1 to 0.5 is 0.75; the track has already switched while GameSpeed still
        // reads Normal.
        Assert.Equal((0.75f, GameSpeed.Normal, "Track slow"), (MathF.Round(Speed.Speed, 4), Speed.GameSpeed, Scene.Soundtrack.clip.name));
        Assert.Contains("Player Evade 3 normal", Sounds);
        Scene.Run(0.6f, "slow");
        Assert.Equal((0.5f, GameSpeed.Slow), (Speed.Speed, Speed.GameSpeed));
        Scene.Run(1.1f);
        Assert.Equal((1f, GameSpeed.Normal, "Track normal"), (Speed.Speed, Speed.GameSpeed, Scene.Soundtrack.clip.name));
    }

    [Fact]
    public void GameSpeedReachesFastOnlyFromNormal()
    {
        Scene.Run(1.1f, "slow");
        Scene.Run(1.05f, "fast");
        Assert.Equal(GameSpeed.Normal, Speed.GameSpeed);
        Scene.Run(1.1f, "fast");
        Assert.Equal((2f, GameSpeed.Fast), (Speed.Speed, Speed.GameSpeed));
    }

    [Fact]
    public void ASoundtrackSwitchFadesOutResumesAtTheSameFractionAndFadesIn()
    {
        Scene.Run(30f);
        Scene.Run(0.05f, "slow");
        Assert.InRange(Scene.Soundtrack.volume, 0.1f, 0.9f);
        Scene.Run(0.1f, "slow");
        Assert.Equal("Track slow", Scene.Soundtrack.clip.name);
        // A quarter into the 120 s track is 45 s into the 180 s one.
        Assert.InRange(Scene.Soundtrack.time, 45f, 45.4f);
        Scene.Run(0.2f, "slow");
        Assert.Equal(1f, Scene.Soundtrack.volume);
    }

    [Fact]
    public void ASoundEffectFollowsTheGameSpeedWhenAskedAndGoesASecondAfterItsClip()
    {
        Scene.Run(1.1f, "slow");
        Scene.Run(0.1f, "slow", "hazard");
        // Evade 3, a 0.5 s clip, began when slow was first pressed and is kept until about 1.5 s;
        // the 1 s slow hit clip began at 1.1 s.
        Assert.Equal(new[] { "Player Evade 3 normal", "Player Hit Asteroid 3 slow" }, Sounds);
        Scene.Run(1.8f, "slow");
        // At 3.0 s the evade sound is gone, and the hit sound, due to leave near 3.1 s, remains.
        Assert.Equal(new[] { "Player Hit Asteroid 3 slow" }, Sounds);
        Scene.Run(0.2f, "slow");
        Assert.Empty(Sounds);
    }

    [Fact]
    public void TheTentacleOrbitsItsParentFasterWithTheGameSpeed()
    {
        Scene.Run(1f);
        Assert.Equal((5f, 3f), (MathF.Round(Scene.Tentacle.transform.position.x, 3), MathF.Round(Scene.Tentacle.transform.position.y, 3)));
        Scene.Run(1.2f, "fast");
        float before = Angle();
        Scene.Run(0.5f, "fast");
        // Half a second at speed 2 is expected to turn 45° × 2^0.25, about 53.5°.
        Assert.Equal(45f * MathF.Pow(2f, 0.25f), Angle() - before, 2);
    }

    /// <summary>
    /// Gives the angle in degrees, measured clockwise from straight up about the anchor at (3, 3),
    /// so (5, 3) gives 90.
    /// </summary>
    static float Angle() => MathF.Atan2(Scene.Tentacle.transform.position.x - 3f, Scene.Tentacle.transform.position.y - 3f) / Mathf.Deg2Rad;
}
