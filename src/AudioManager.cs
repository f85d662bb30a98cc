using UnityEngine;

/// <summary>
/// Plays a sound effect by the name of its prefab.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [SerializeField] private SoundEffect[] soundEffects;

    public void PlaySoundEffect(string name, bool applyGameSpeed)
    {
        Instantiate(System.Array.Find(soundEffects, s => s.gameObject.name == name)).PlayClip(applyGameSpeed);
    }
}
