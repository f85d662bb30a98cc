/*
 * Switches among serialized clips on the object's AudioSource while keeping the playback position
 * across tracks as a fraction of clip length. Update records that fraction each frame while the
 * source plays. A track change fades the volume to zero over half the transition, swaps the clip
 * at the same fraction, then fades back up.
 */
using System.Collections;
using UnityEngine;

public class SoundtrackController: MonoBehaviour
{
    [SerializeField] private AudioClip[] soundtracks;
    private AudioSource audioSource;
    private float soundtrackProgress;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (audioSource.isPlaying)
        {
            soundtrackProgress = audioSource.time / audioSource.clip.length;
        }
    }

    public void PlaySoundtrack(int index, float transitionDuration = 0.2f)
    {
        StartCoroutine(ChangeTracks(index, transitionDuration));
    }

    private IEnumerator ChangeTracks(int index, float transitionDuration)
    {
        // A source that is not playing skips the fade-out, so the clip swaps at once.
        bool fadingOut = audioSource.isPlaying;
        if (fadingOut)
        {
            StartCoroutine(FadeVolume(0, transitionDuration / 2));
            yield return new WaitForSeconds(transitionDuration / 2);
        }

        audioSource.clip = soundtracks[index];
        // Keeps the relative position: 30 s into a 120 s clip gives 0.25, so a 200 s clip starts
        // at 50 s.
        audioSource.time = audioSource.clip.length * soundtrackProgress;
        audioSource.Play();

        // Fades in after a fade-out, even one whose last step is still to come; a first play starts
        // at the current volume.
        if (fadingOut)
        {
            StartCoroutine(FadeVolume(1, transitionDuration / 2));
        }
    }

    private IEnumerator FadeVolume(float to, float duration)
    {
        float elapsed = 0;
        float from = audioSource.volume;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // Lerp clamps its fraction, so the frame that overshoots the duration still lands
            // exactly on the target.
            audioSource.volume = Mathf.Lerp(from, to, elapsed / duration);
            yield return new WaitForEndOfFrame();
        }
    }
}
