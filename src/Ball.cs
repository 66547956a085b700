/*
 * Each frame, turns the ball's position into OSC audio parameters: a pan angle from its height
 * relative to one of two pivots, a radius that grows with vertical distance from that pivot, and a
 * depth that falls from 1 near the left paddle to 0 past the right one. Start fixes the depth
 * range, so it must run before Update uses it. Trigger contacts report goals, wall hits and paddle
 * hits.
 */
using UnityEngine;
using OscCore;

public class Ball : MonoBehaviour
{
    public float speed;
    public Rigidbody2D rb;
    public Vector3 startPosition;

    private OscClient Client = new OscClient("127.0.0.1", 7000);   //per OSC
    private float amp_max = 0f;    //lunghezza campo(distanza tra le due sbarre) 
    private float amp_min = 0f;    //distanza tra playerleft e ball(dal bordo)
    private float pan = 0f;
    private float amp = 0f;          //volume calcolato in base alla lunghezza 
    private int wall_bounce_count = 0;

    //per angolo sonoro
    private Vector2 ball_size;
    private SpriteRenderer ball_renderer;
    private GameObject left_player;
    private GameObject right_player;
    [SerializeField] private Transform angle_center; //punto di rotazione
    [SerializeField] private Transform angle_center_2;
    private float angle = 0f;
    private Vector2 direction;
    private float attenuation; //attenuazione
    
    //per r del raggio
    private float radius;

    private void Start()
    {
        startPosition = transform.position;
        ball_renderer = GetComponent<SpriteRenderer>();
        ball_size = ball_renderer.bounds.size;
        Debug.Log("ball: "+(ball_size.x*2));
        left_player = GameObject.Find("PlayerLeft");
        right_player = GameObject.Find("PlayerRight");
        // The depth range is read from the paddles' x positions once here, so later paddle moves
        // do not change it.
        amp_max = right_player.transform.position.x + ball_size.x + 5;
        amp_min = left_player.transform.position.x - 0.25f; 
        Debug.Log("lunghezza_max"+amp_max);
        Debug.Log("lunghezza_min"+amp_min);
        Debug.Log("lunghezza:"+(amp_max-amp_min));

    }

    private void Update()
    {
        if (OptionsMenu.solidalField)
        {
            // Vector2.Angle is unsigned, so pan is 0 straight below the pivot and 180 straight
            // above it, on either side.
            direction = transform.position - angle_center.position;
            angle = Vector2.Angle(Vector2.down, direction);
            pan = angle;
            Client.Send("/ball/radius", 3f + Mathf.Abs(transform.position.y-angle_center.position.y)/2);
        }
        else
        {
            // Within 1.5 units of the second pivot's height, pan is fixed at 90 and the radius
            // stays at its minimum of 3.
            if (Mathf.Abs(transform.position.y-angle_center_2.position.y) < 1.5f)
            {
                pan = 90f;
                Client.Send("/ball/radius", 3);
            }
            else
            {
                if (transform.position.y-angle_center_2.position.y >= 1.5f)
                {
                    // An offset of 1.5 maps to 90 and 11.32 maps to 180; an offset of 6.41 gives
                    // 4.91 × 90 / 9.82 + 90 = 135.
                    pan = Normalize(transform.position.y-angle_center_2.position.y, 11.32f, 1.5f, 180f, 90f);
                }
                else
                {
                    pan = Normalize(transform.position.y-angle_center_2.position.y, -11.35f, -1.5f, 0f, 90f);
                }
                Client.Send("/ball/radius", 3f + Mathf.Abs(transform.position.y-angle_center_2.position.y)/3);
            }
            
        }

        // Values from 90 to 180 become 0 to 90, and values below 90 become 270 to 359: 135 becomes
        // 45, and 45 becomes 315.
        if (pan >= 90)
        {
            pan = 90 - (180 - pan);
        }
        else
        {
            pan = 270 + (pan);
        }
        
        // amp runs from 0 at amp_min to 1 at amp_max, so the attenuation sent is 1 near the left
        // paddle and 0 near the right.
        amp = Normalize(transform.position.x, amp_max, amp_min);
        
        attenuation = 1f - amp; //da 1 a 0
        
        Client.Send("/ball/depth", attenuation);
        Client.Send("/ball/pan", pan); //ball angle
    }

    public void Reset()
    {
        rb.velocity = Vector2.zero;
        transform.position = startPosition;
    }

    private float Normalize(float x, float max, float min, float new_max = 1f, float new_min = 0f)
    {
        // Linearly maps x from [min, max] onto [new_min, new_max]; the absolute value mirrors any
        // result below zero upward.
        return Mathf.Abs((x - min) * (new_max - new_min) / (max - min) + new_min);
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Goal"))
        {
            Client.Send("/ball/gol", 1);
            wall_bounce_count = 0;
        }
        else if (collision.gameObject.CompareTag("Wall"))
        {
            // A trigger contact gives no physical bounce, so the vertical velocity is flipped by
            // hand.
            rb.velocity = new Vector2(rb.velocity.x, -rb.velocity.y);
            // The count is sent before it is incremented, so the first wall hit after a goal
            // reports 0.
            Client.Send("/bounce/ball/wall", wall_bounce_count);
            wall_bounce_count +=1;
        }
        else
        {
            Client.Send("/bounce/ball/paddle", 1); //collision
        }
    }
}
