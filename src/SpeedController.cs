/*
 * Changes the global game speed while a speed-down or speed-up input is held. It eases the Speed
 * value from Normal to a slow or fast level, switches the soundtrack and plays a cue, then eases
 * back to Normal when the input is released. The inTransition flag allows only one transition at a
 * time, and the GameSpeed state changes only when a transition finishes. Other code reads Speed as
 * a movement or rotation multiplier.
 */
using System.Collections;

using UnityEngine;

public class SpeedController : MonoBehaviour
{
    public float Speed => speed;
    public GameSpeed GameSpeed
    {
        get;
        private set;
    }
    private float speed = 1f;

    [SerializeField] private float slowSpeed;
    [SerializeField] private float fastSpeed;
    [SerializeField] private float transitionDuration;
    

    private bool inTransition;
    private bool canSlowDown;
    private bool canSpeedUp;

    void Awake()
    {
        GameSpeed = GameSpeed.Normal;
    }

    void Update()
    {
        // Either a held button or any nonzero axis value counts as held.
        bool downInput = Input.GetButton("Speed Down") || Input.GetAxis("Speed Down") != 0;
        bool upInput = Input.GetButton("Speed Up") || Input.GetAxis("Speed Up") != 0;

        if (GameSpeed == GameSpeed.Normal && !inTransition)
        {
            if (downInput)
            {
                StartCoroutine(InterpolateSpeed(GameSpeed.Slow));
                FindObjectOfType<SoundtrackController>().PlaySoundtrack(1, 0.2f);
                GameManager.instance.AudioManager.PlaySoundEffect("Player Evade 3", false);
            }
            else if (upInput)
            {
                StartCoroutine(InterpolateSpeed(GameSpeed.Fast));
                FindObjectOfType<SoundtrackController>().PlaySoundtrack(2, 0.2f);
                GameManager.instance.AudioManager.PlaySoundEffect("Player Evade 3", false);
            }
        }
        else if (!inTransition)
        {
            // Releasing the held input during Slow or Fast eases back to Normal; the opposite
            // input has no effect here.
            if ((GameSpeed == GameSpeed.Slow && !downInput) || (GameSpeed == GameSpeed.Fast && !upInput))
            {
                StartCoroutine(InterpolateSpeed(GameSpeed.Normal));
                FindObjectOfType<SoundtrackController>().PlaySoundtrack(0, 0.2f);
                GameManager.instance.AudioManager.PlaySoundEffect("Player Evade 3", false);
            }
        }
    }

    IEnumerator InterpolateSpeed(GameSpeed target)
    {
        inTransition = true;

        float elapsed = 0;
        float from = speed;
        float to = 1;
        if (target == GameSpeed.Fast)
        {
            to = fastSpeed;
        }
        else if (target == GameSpeed.Slow)
        {
            to = slowSpeed;
        }

        while (elapsed < transitionDuration)
        {
            elapsed += Time.deltaTime;
            // SmoothStep eases in and out. With from 1 and to 0.5, halfway through the transition
            // it gives 0.75, and once elapsed passes the duration it clamps to exactly to.
            speed = Mathf.SmoothStep(from, to, elapsed / transitionDuration);
            yield return new WaitForEndOfFrame();
        }

        // GameSpeed reports the old state for the whole transition.
        GameSpeed = target;
        inTransition = false;
        yield break;
    }
}
