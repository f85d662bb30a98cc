/*
 * Plays a one-shot sound from its own AudioSource, first swapping in the slow or fast clip to
 * match the current game speed when asked, then destroys its GameObject after the clip has had
 * time to finish.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundEffect : MonoBehaviour
{
    public AudioSource Audio
    {
        get;
        private set;
    }

    [SerializeField] private AudioClip normalClip;
    [SerializeField] public AudioClip slowClip;
    [SerializeField] public AudioClip fastClip;

    void Awake()
    {
        Audio = GetComponent<AudioSource>();
        if (normalClip != null)
        {
            Audio.clip = normalClip;
        }
    }

    public void PlayClip(bool applyGameSpeed)
    {
        if (applyGameSpeed)
        {
            switch (GameManager.instance.SpeedController.GameSpeed)
            {
                // Normal speed keeps the clip set in Awake, or the source's own clip.
                case GameSpeed.Slow:
                    Audio.clip = slowClip;
                    break;
                case GameSpeed.Fast:
                    Audio.clip = fastClip;
                    break;
            }
        }
        Audio.Play();
        // The extra second lets playback finish before removal.
        Destroy(gameObject, Audio.clip.length + 1f);
    }
}
