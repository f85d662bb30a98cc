using UnityEngine;

/// <summary>
/// Input is read in Update and applied as velocity in FixedUpdate. A dash keeps one direction for
/// its whole duration and grants invulnerability.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    private Sprite normalSprite;
    [SerializeField] private Sprite leftSprite;
    [SerializeField] private Sprite rightSprite;
    public float Speed;
    public float DashSpeed;
    [SerializeField] private float dashDuration;
    
    private SpriteRenderer rend;
    private Rigidbody2D rb;
    private Vector2 input;
    private Vector2 dashDirection;
    private bool dashing;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        rend = GetComponent<SpriteRenderer>();
        normalSprite = rend.sprite;
    }

    private void Update()
    {
        // normalizing it prevents moving faster diagonally
        // defining input here because we are using getkeydown
        input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")).normalized;

        // prevents from changing sprite when player evading
        if (!dashing)
        {
            if (input.x < 0f)
            {
                rend.sprite = leftSprite;
            }
            else if (input.x > 0f)
            {
                rend.sprite = rightSprite;
            }
            else
            {
                rend.sprite = normalSprite;
            }
        }

        // A dash needs a direction, otherwise dashDirection would be zero.
        if (input != Vector2.zero) // if input is zero dont run the dash code
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Fire1"))
            {
                if (!dashing)
                {
                    StartCoroutine(Dash());
                    // if already not in dash start dash
                }
            }
        }

        // Screen bounds are enforced on the position after physics has moved the body.
        transform.position = new Vector2(Mathf.Clamp(transform.position.x, -10.5f, 10.5f), 
            Mathf.Clamp(transform.position.y, -16.875f, 16.875f));// clamp player position to view
    }
    private void FixedUpdate()
    {
        // if not dashing 
        if (!dashing)
        {
            if (input != Vector2.zero)
            {
                // Scaled by the fifth root of game speed, so a speed of 2 gives about 1.15x
                // movement.
                rb.velocity = input * Speed * (Mathf.Pow(GameManager.instance.SpeedController.Speed,0.2f));
            }
            else
            {
                rb.velocity = Vector2.zero;
            }
        }
        else if (dashing)
        {
            // Dash velocity ignores game speed.
            rb.velocity = dashDirection * DashSpeed;
        }
    }

    private System.Collections.IEnumerator Dash()
    {
        // Invulnerability lasts at least as long as the dash.
        GetComponent<PlayerDamage>().StartInvul(dashDuration);
        GameManager.instance.AudioManager.PlaySoundEffect("Player Evade 1", true);
        FindObjectOfType<GameManager>().GetComponent<ParticleManager>().CreateParticle("FlamesParticleEffect", gameObject);
        dashing = true;
        // using input stored in input variable, we apply that to the dir variable
        // input remains the same for the duration of this dash
        dashDirection = input;
        yield return new WaitForSeconds(dashDuration);
        dashing = false;
    }
}
