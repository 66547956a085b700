/*
 * Drives one paddle of a 2D ball game, either from the horizontal input axis or by a simple AI
 * that follows the ball, and streams the player's paddle state over OSC to a local receiver on
 * port 7000. Update first picks a movement direction of -1, 0 or 1, then a final step turns it
 * into vertical velocity unless wall contact blocks it. Trigger callbacks keep the wall flag
 * current and, on ball contact, reflect and speed up the ball; the AI also rerolls its random
 * targets there. Static fields such as reset, mistake and the bounce counters are shared by every
 * paddle instance.
 */
using System.Collections.Generic;
using UnityEngine;
using OscCore;


public class Paddle : MonoBehaviour
{
    /// <summary>
    /// True gives keyboard control plus OSC sound messages; false runs the AI branch of Update.
    /// </summary>
    public bool isPlayer;
    public Rigidbody2D rb;
    private Rigidbody2D ball;
    private Vector2 balldir;
    public Vector3 startPosition;
    public float topLimit;
    public float speed = 7f;
    public float speedUp = 0.5f;
    
    /// <summary>
    /// Set by triggers tagged Wall and cleared on any trigger exit; the last step of Update reads
    /// it to stop movement into the wall.
    /// </summary>
    public bool wall;
    private GameObject ballpos;
    private int rng;
    private int xy;
    /// <summary>
    /// Compared with the paddle's y at the end of Update: while touching a wall, moving up above
    /// this bound or down below it is stopped.
    /// </summary>
    private float LOW_BOUND_ai = 1.7f;
    private float LOW_BOUND_p1 = 2.15f;
    private GameObject top_wall;
    private GameObject bot_wall;
    public float movement;
    /// <summary>
    /// Each paddle instance opens its own client to the same local port.
    /// </summary>
    private OscClient Client = new OscClient("127.0.0.1", 7000);
    public bool even = true;
    float NORM_CENTER = 0.549f;
    /// <summary>
    /// Static, so the first AI paddle to see the ball stopped resets itself and clears the flag for
    /// every other paddle.
    /// </summary>
    public static bool reset = true;
    float step;
    int key;
    /// <summary>
    /// Half-width of the AI's dead zone around the ball's y; Reset restores 0.3.
    /// </summary>
    public static float mistake = 0.3f;
    /// <summary>
    /// The AI only reacts once the ball's x passes this value; rerolled on each AI hit.
    /// </summary>
    private float randDistance = 10f;
    /// <summary>
    /// Index 0 picks the drift direction (0 drifts down to index 1, anything else up to index 2);
    /// all three are rerolled on each AI hit.
    /// </summary>
    private float[] randPos = { 1f, 2.2f, 10.7f };
    private float pan_max;
    public static int bounce_count = 0, speed_counter = 0;
    /// <summary>
    /// Each entry is paddle y minus ball y, added on every player hit and on each GolPosition call.
    /// </summary>
    public static List<float> bounce_position = new List<float>();
    private float paddle_size;

    // Start is called before the first frame update
    void Start()
    {
        // Captured once so Reset can return the paddle here.
        startPosition = transform.position;
        ballpos = GameObject.Find("Ball");
        top_wall = GameObject.Find("TopWall");
        bot_wall = GameObject.Find("BotWall");
        // Bottom edge of the top wall: its centre y minus half its collider height.
        pan_max = top_wall.transform.position.y - top_wall.GetComponent<BoxCollider2D>().size.y / 2;
        paddle_size = GetComponent<BoxCollider2D>().size.y;
        
    }

    // Update is called once per frame
    void Update()
    {

        if (isPlayer)
        {

            // While cd_lock is set, input is ignored and the paddle holds still.
            if (GameManager.cd_lock)
            {
                movement = 0f;
            }
            else
            {
                movement = Input.GetAxisRaw("Horizontal");
            }

            step = 0.31733334f;
            // Key falls as the paddle rises; for example y equal to 10 steps gives key 34, sent as
            // note 81.
            key = 44 - (int)Mathf.Round(transform.position.y / step);

            // Maps y between paddle_size/2+2 and pan_max-2 onto 0..1; positions past either end go
            // beyond that range, and Normalize's Abs flips negative results.
            Client.Send("/paddle/pan", Normalize(transform.position.y, pan_max - 2f, paddle_size / 2 + 2f, 1f, 0f));
            if (OptionsMenu.solidalField)
            {
                // Volume is non-zero only while A or D is held and input is unlocked; solidalField
                // picks 0.3 over 0.25.
                if (Input.GetKey(KeyCode.A) && !GameManager.cd_lock || Input.GetKey(KeyCode.D) && !GameManager.cd_lock)
                {
                    Client.Send("/paddle/volume", 0.3f);
                } else
                {
                    Client.Send("/paddle/volume", 0);
                }
            } else
            {
                if (Input.GetKey(KeyCode.A) && !GameManager.cd_lock || Input.GetKey(KeyCode.D) && !GameManager.cd_lock)
                {
                    Client.Send("/paddle/volume", 0.25f);
                } else
                {
                    Client.Send("/paddle/volume", 0);

                }
            }

            Client.Send("/paddle/note", key + 47);
            // Flag is cleared after sending, so the mode message goes out once per request.
            if (OptionsMenu.changeMode)
            {
                Client.Send("/paddle/mode", 1);
                OptionsMenu.changeMode = false;
            }
        }
        else
        {
            if (ballpos != null)
            {
                // The ball's velocity decides between idling, tracking and drifting.
                balldir = ballpos.GetComponent<Rigidbody2D>().velocity;
                if (OptionsMenu.invincible)
                {
                    // Invincible mode places the paddle directly at the ball's y instead of
                    // choosing a direction.
                    transform.position = new Vector2(transform.position.x, ballpos.transform.position.y);
                }
                else
                {
                    if (balldir == Vector2.zero)
                    {
                        // A stopped ball means a new round: reset once, then stay idle until the
                        // ball moves.
                        if (reset)
                        {
                            Reset();
                            reset = false;
                        }
                        movement = 0f;
                    }
                    else
                    {
                        if (ballpos.transform.position.x > randDistance)
                        {
                            if (balldir.x > 0)
                            {
                                // Moves only when the ball is outside ±mistake of the paddle; with
                                // mistake 0.3 and the paddle at 5, a ball at 5.2 leaves it still.
                                if (ballpos.transform.position.y - mistake > transform.position.y)
                                {
                                    movement = 1;
                                    rb.velocity = Vector2.Lerp(rb.velocity, Vector2.up * speed, Time.deltaTime);

                                }
                                else if (ballpos.transform.position.y + mistake < transform.position.y)
                                {
                                    movement = -1;
                                    rb.velocity = Vector2.Lerp(rb.velocity, Vector2.up * speed, Time.deltaTime);
                                }
                                else
                                {
                                    movement = 0f;
                                }


                            }
                            else
                            {
                                // Ball moving away: inside the 4.5–8.5 band the paddle drifts
                                // toward its random rest target; outside it, it stops once past
                                // that target.
                                if (transform.position.y <= 8.5f && transform.position.y >= 4.5f)
                                {
                                    if (randPos[0] == 0)
                                    {
                                        if (transform.position.y > randPos[1])
                                        {
                                            movement = -1;
                                            rb.velocity = new Vector2(rb.velocity.x, movement * speed);
                                        }
                                        else
                                        {
                                            movement = 0f;
                                            rb.velocity = new Vector2(rb.velocity.x, movement * speed);
                                        }
                                    }
                                    else
                                    {
                                        if (transform.position.y < randPos[2])
                                        {
                                            movement = 1;
                                            rb.velocity = new Vector2(rb.velocity.x, movement * speed);
                                        }
                                        else
                                        {
                                            movement = 0f;
                                            rb.velocity = new Vector2(rb.velocity.x, movement * speed);
                                        }
                                    }
                                }
                                else if (randPos[0] == 0 ? transform.position.y <= randPos[1] : transform.position.y >= randPos[2])
                                {
                                    movement = 0f;
                                }
                            }



                        }
                        else
                        {
                            movement = 0f;
                        }
                    }
                }

            }
        }

        // Wall contact stops movement further into the wall region; otherwise the vertical
        // velocity becomes movement times speed and x velocity is kept.
        if (wall && movement == 1f && rb.transform.position.y > (isPlayer? LOW_BOUND_p1 : LOW_BOUND_ai))
        {
            rb.velocity = Vector2.zero;
        }
        else if (wall && movement == -1 && rb.transform.position.y < (isPlayer? LOW_BOUND_p1 : LOW_BOUND_ai))
        {
            rb.velocity = Vector2.zero;
        }
        else
        {
            rb.velocity = new Vector2(rb.velocity.x, movement * speed);
        }
    }
    
    
    public void OnTriggerEnter2D(Collider2D collision)
    {


        // Touching a wall cancels the current direction; only the player paddle sends the bounce
        // sound.
        if (collision.gameObject.CompareTag("Wall"))
        {
            wall = true;
            movement = 0f;
            if (isPlayer)
            {
                Client.Send("/bounce/paddle", 1);
            }
        }
        if (collision.gameObject.CompareTag("Ball"))
        {
            ball = collision.attachedRigidbody;

            if (isPlayer)
            {
                // Records where on the paddle the ball hit.
                bounce_position.Add(transform.position.y - ballpos.transform.position.y);
                Debug.Log("------");
                Debug.Log(ball.velocity);
                rng = Random.Range(0, 10);

                // Shallow shot: x is reversed and |vy| grows by speedUp, e.g. (4, 1) has ratio
                // 0.25 and becomes (-4, 1.5).
                if (Mathf.Abs(ball.velocity.y / ball.velocity.x) < 0.5f)
                {
                    ball.velocity = new Vector2(-ball.velocity.x, ball.velocity.y > 0 ? ball.velocity.y + speedUp : ball.velocity.y - speedUp);
                }
                else
                {
                    // Steep shot, including vx of 0 where the ratio is infinite: x is reversed and
                    // |vx| grows by speedUp.
                    if (Mathf.Abs(ball.velocity.y / ball.velocity.x) > 2f)
                    {
                        ball.velocity = new Vector2(ball.velocity.x > 0 ? (-ball.velocity.x - speedUp) : (-ball.velocity.x + speedUp), ball.velocity.y);
                    }
                    else
                    {
                        // Middle angles: rng is 0..9, so 6 in 10 hits add speedUp to |vx| and 4 in
                        // 10 add it to |vy|.
                        ball.velocity = new Vector2(ball.velocity.x > 0 ? (-ball.velocity.x - (rng > 3 ? speedUp : 0f)) : (-ball.velocity.x + (rng > 3 ? speedUp : 0f)),
                                                ball.velocity.y > 0 ? ball.velocity.y + (rng <= 3 ? speedUp : 0f) : ball.velocity.y - (rng <= 3 ? speedUp : 0f));
                    }
                }
                Debug.Log(rng);
                Debug.Log(ball.velocity);
            }
            else
            {
                Debug.Log("------");
                Debug.Log(ball.velocity);
                rng = Random.Range(0, 10);

                if (Mathf.Abs(ball.velocity.y / ball.velocity.x) < 0.5f)
                {
                    ball.velocity = new Vector2(-ball.velocity.x, ball.velocity.y > 0 ? ball.velocity.y + speedUp : ball.velocity.y - speedUp);
                }
                else
                {
                    if (Mathf.Abs(ball.velocity.y / ball.velocity.x) > 2f)
                    {
                        ball.velocity = new Vector2(ball.velocity.x > 0 ? (-ball.velocity.x - speedUp) : (-ball.velocity.x + speedUp), ball.velocity.y);
                    }
                    else
                    {
                        ball.velocity = new Vector2(ball.velocity.x > 0 ? (-ball.velocity.x - (rng > 3 ? speedUp : 0f)) : (-ball.velocity.x + (rng > 3 ? speedUp : 0f)),
                                                ball.velocity.y > 0 ? ball.velocity.y + (rng <= 3 ? speedUp : 0f) : ball.velocity.y - (rng <= 3 ? speedUp : 0f));
                    }
                }
                Debug.Log(rng);
                Debug.Log(ball.velocity);
                speed_counter++;
                // New reaction distance 7–17, direction 0 or 1, low target 2–4.5 and high target
                // 8–11 for the next rally.
                randDistance = Random.Range(7f, 17f);
                randPos[0] = Random.Range(0, 2);
                randPos[1] = Random.Range(2f, 4.5f);
                randPos[2] = Random.Range(8f, 11f);

            }



            // Speed is sent as |vx| + |vy|, not the vector length.
            Client.Send("/ball/speed", Mathf.Abs(ball.velocity.x) + Mathf.Abs(ball.velocity.y));
            bounce_count++;
            
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Wall"))
        {
            wall = true;
        }
    }

    /// <summary>
    /// Clears on leaving any trigger; OnTriggerStay2D sets the flag again while a wall is still
    /// touched.
    /// </summary>
    public void OnTriggerExit2D(Collider2D collision)
    {
        wall = false;
    }

    /// <summary>
    /// Stops the paddle at its start position and restores speedUp; the AI also gets its base speed
    /// and dead zone back.
    /// </summary>
    public void Reset()
    {
        rb.velocity = Vector2.zero;
        transform.position = startPosition;
        speedUp = 0.5f;
        if (!isPlayer)
        {
            speed = 3.725f;
            mistake = 0.3f;
        }

    }

    /// <summary>
    /// Linear rescale of x from min..max to new_min..new_max, made non-negative; min 3, max 9, x 6
    /// gives 0.5.
    /// </summary>
    private float Normalize(float x, float max, float min, float new_max = 1.0f, float new_min = 0.0f)
    {
        return Mathf.Abs((x - min) * (new_max - new_min) / (max - min) + new_min);
    }

    /// <summary>
    /// Adds one more paddle-to-ball offset to the shared bounce_position list.
    /// </summary>
    public void GolPosition() {
        bounce_position.Add(transform.position.y - ballpos.transform.position.y);
    }
}
