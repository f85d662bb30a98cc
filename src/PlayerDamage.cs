using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tracks health and hits. A hit starts a timed invulnerability window with blinking, while
/// reaching zero health runs the death sequence instead.
/// </summary>
public class PlayerDamage : MonoBehaviour
{
    public UnityEvent OnDamageTaken => onDamageTaken;
    private UnityEvent onDamageTaken = new UnityEvent();
    public int Health;
    public bool invulnerable;
    bool inHazard;// is the player touching hazards
    int invulTimers; // running InvulTimers; the last to end clears invulnerable
    [SerializeField] private float invulTime;
    SpriteRenderer rend;
    [SerializeField] private float notRendTime; // time the sprite is off
    [SerializeField] private float yesRendTime; // time the sprite is on
    [SerializeField] private float destructionWaitTime;

    HealthDisplay health;

    private void Start()
    {
        invulnerable = false;
        inHazard = false;
        rend = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Hazard")
        {
            // Set even while invulnerable, so InvulTimer can deal the missed hit once the window
            // ends while still overlapping.
            inHazard = true;
            if (!invulnerable)
            {
                Damaged();
            }
        }
    }

    // function to handle taking damage
    private void Damaged()
    {
        GameManager.instance.ParticleManager.CreateParticle("VfxHitSparks", gameObject);
        GameManager.instance.AudioManager.PlaySoundEffect("Player Hit Asteroid 3", true);
        Health--;
        onDamageTaken?.Invoke();
        // Set before the health check so no further hits land during the death sequence.
        invulnerable = true;
        if (Health <= 0)
        {
            StartCoroutine(Destruction());
            return;
        }
        // Blinking keeps running until this timer clears invulnerable.
        StartCoroutine(InvulTimer(invulTime));
        StartCoroutine(InvulBlinking());
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Hazard")
        {
            inHazard = false;
        }
    }

    // end invulnerability after the given time, and check to see if damaged
    private System.Collections.IEnumerator InvulTimer(float time)
    {
        invulTimers++;
        yield return new WaitForSeconds(time);
        // A shorter window ending inside a longer one, such as a dash's in a hit's, leaves it on.
        if (--invulTimers > 0)
        {
            yield break;
        }
        invulnerable = false;
        // A hazard already overlapping fires no new OnTriggerEnter2D, so the lingering contact is
        // damaged here.
        if (inHazard)
        {
            Damaged();
        }
    }

    private System.Collections.IEnumerator InvulBlinking()
    {
        while (invulnerable)
        {
            rend.enabled = false;
            yield return new WaitForSeconds(notRendTime);
            // A window still blinking when the player dies must not show it again.
            rend.enabled = Health > 0;
            yield return new WaitForSeconds(yesRendTime);
        }
        rend.enabled = true;
    }

    private System.Collections.IEnumerator Destruction()
    {
        GetComponent<PlayerMovement>().enabled = false;
        GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
        GameManager.instance.ParticleManager.CreateParticle("BigExplosionEffect", gameObject);
        GameManager.instance.AudioManager.PlaySoundEffect("Player Death Stereo 1", false);
        rend.enabled = false;
        FindObjectOfType<ChunkManager>().enabled = false;
        // Scrolling stops so the explosion stays in place during the wait.
        FindObjectOfType<BackgroundScroller>().enabled = false;
        yield return new WaitForSeconds(destructionWaitTime);
        FindObjectOfType<GameController>().FailGame();
    }

    // function to start invulnerability for a specific amount of time
    public void StartInvul(float time)
    {
        invulnerable = true;
        StartCoroutine(InvulTimer(time));
    }
}
