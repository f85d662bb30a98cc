using UnityEngine;

/// <summary>
/// The one place the scripts reach the managers on its own object through.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public ParticleManager ParticleManager => GetComponent<ParticleManager>();
    public AudioManager AudioManager => GetComponent<AudioManager>();
    public SpeedController SpeedController => GetComponent<SpeedController>();

    private void Awake()
    {
        instance = this;
    }
}
