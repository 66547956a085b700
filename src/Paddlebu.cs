/*
 * Drives one paddle. With isPlayer set, it reads horizontal input and sends OSC for the paddle's
 * height as a pan value, a note number and a volume that is non-zero only while a key is held.
 * Otherwise it acts as a bot that follows the ball within a tolerance, or copies the ball's height
 * in invincible mode. On every ball contact it reverses the ball's horizontal direction and nudges
 * one axis by speedUp. The bot branch also re-rolls its targets and tunes its speed and the static
 * mistake value from the score. Wall triggers set a flag that limits movement near the walls.
 */
using UnityEngine;
using OscCore;

public class Paddlebu : MonoBehaviour
{
    private OscClient Client = new OscClient("127.0.0.1", 7000);

    public bool isPlayer;
    public Rigidbody2D rb;
    public float speed = 7f;
    public float speedUp = 0.5f;

    private Rigidbody2D ball;
    private Vector2 balldir;
    /// <summary>
    /// These bounds are compared with y only while touching a wall: above the bound, upward moves
    /// stop, and below it, downward moves stop, so one bound serves both walls.
    /// </summary>
    private float LOW_BOUND_ai = 1.7f;
    private float LOW_BOUND_p1 = 2.15f;
    public Vector3 startPosition;

    public float topLimit;

    public bool wall;

    private GameObject ballpos;
    public bool even;
    /// <summary>
    /// The bot reacts only while the ball's x exceeds this value; it is re-rolled between 7 and 17
    /// on each bot hit.
    /// </summary>
    private float randDistance = 10f;
    /// <summary>
    /// [0] picks the resting side (0 moves down to [1], 1 moves up to [2]). On each bot hit, [1] is
    /// re-rolled in 1.7–4.5 and [2] in 9–11.8.
    /// </summary>
    private float[] randPos = new float[] {1.0f, 2.2f, 10.7f};
    private int rng;
    private int xy;
    
    private float step;
    private int key;

    //per std
    private GameObject top_wall;
    private GameObject bot_wall;
    public float movement;
    private float pan_max;
    private float paddle_size;
    private float NORM_CENTER = 0.549f; //il centro del top_wall

    /// <summary>
    /// This is the dead zone around the ball's height inside which the bot stops. Because it is
    /// static, every adjustment accumulates across rounds.
    /// </summary>
    public static float mistake = 0.3f;  
    /// <summary>
    /// While this is set, the bot's next frame with the ball at rest runs Reset once and then
    /// clears it.
    /// </summary>
    public static bool reset = true;
    
    public static int bounce_count = 0;

    /// <summary>
    /// Each counted bot hit lowers the bot's base speed in Reset by 0.1.
    /// </summary>
    public static int speed_counter = 0;

    void Start()
    {
       startPosition = transform.position;
       ballpos = GameObject.Find("Ball");
       top_wall = GameObject.Find("TopWall");
       bot_wall = GameObject.Find("BotWall");
       // This is the bottom edge of the top wall: its y minus half its collider's local height.
       pan_max = top_wall.transform.position.y - top_wall.GetComponent<BoxCollider2D>().size.y/2;
       paddle_size = GetComponent<BoxCollider2D>().size.y;

    }

    // Update is called once per frame
    void Update()
    {
        if (isPlayer) //se è giocatore1 allora sarà pannato e nel for 
        {
            movement = Input.GetAxisRaw("Horizontal");
            step = 0.31733334f;
            // Example: y = 3.1733334 is 10 steps, so key is 34 and the note sent below is 81.
            key = 44 - (int)Mathf.Round(transform.position.y/step);
            // Pan is 0 with the paddle's y at half its collider height plus 2, and 1 at pan_max
            // minus 2.
            Client.Send("/paddle/pan", Normalize(transform.position.y, pan_max-2f, (paddle_size/2)+2f, 1f, 0f));
            if (OptionsMenu.solidalField)
            {
                // Input.anyKey counts any key or mouse button, so the volume is on while anything
                // is held.
                if (Input.anyKey)
                {
                    Client.Send("/paddle/volume", 0.4f);
                }
                else
                {
                    Client.Send("/paddle/volume", 0);
                }
            }
            else
            {
                if (Input.anyKey)
                {
                    Client.Send("/paddle/volume", 0.25f);
                }
                else
                {
                    Client.Send("/paddle/volume", 0);
                }
            }
            Client.Send("/paddle/note", key+47);
            // Sent once per mode choice: the flag is cleared here and set again by each
            // OptionsMenu mode method.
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
                balldir = ballpos.GetComponent<Rigidbody2D>().velocity;
                if (OptionsMenu.invincible)
                {
                    // In invincible mode, the bot's y is set directly to the ball's y every frame.
                    transform.position = new Vector2(transform.position.x, ballpos.transform.position.y);
                }
                else
                {
                    if (balldir == Vector2.zero) //quando non si gioca
                    {
                        // When the ball is at rest between rounds, Reset runs only once, so speed
                        // and mistake are re-rolled only once per pause.
                        if (reset) { Reset(); reset = false; }
                        movement = 0f;
                    }
                    else if (ballpos.transform.position.x > randDistance)
                    {
                        // With the ball heading right, the bot moves only when the ball is more
                        // than mistake above or below it. With mistake 0.3, a paddle at 5 and the
                        // ball at 5.2, it stays put.
                        if (balldir.x > 0) //nel primo if viene messo o meno il mistake. che modifica dove si sposta l'ai.
                        {
                            if (ballpos.transform.position.y - mistake > transform.position.y)
                            {
                                movement = 1f;
                                rb.velocity = Vector2.Lerp(rb.velocity, Vector2.up * speed, Time.deltaTime);
                            }
                            else if (ballpos.transform.position.y + mistake < transform.position.y)
                            {
                                movement = -1f;
                                rb.velocity = Vector2.Lerp(rb.velocity, Vector2.up * speed, Time.deltaTime);
                            }
                            else 
                            {
                                movement = 0f;
                            }
                        }
                        else
                        {
                            // With the ball heading left, a bot inside the 4.5–9 band starts
                            // toward its chosen rest target and keeps that direction after leaving
                            // the band.
                            if(transform.position.y <= 9f && transform.position.y >= 4.5f)
                            {
                                if (randPos[0] == 0){ //non centrale
                                        if (transform.position.y > randPos[1])
                                        {
                                            movement = -1f;
                                            rb.velocity = new Vector2(rb.velocity.x, movement * speed);
                                        }
                                }
                                else
                                {
                                    if (transform.position.y < randPos[2])
                                    {
                                        movement = 1f;
                                        rb.velocity = new Vector2(rb.velocity.x, movement * speed);
                                    }
                                }
                            }
                            else if (randPos[0] == 0 ? transform.position.y <= randPos[1] : transform.position.y >= randPos[2])
                            {
                                // Stops only on reaching the target. For example, with [0] = 0 and
                                // [1] = 3, a paddle starting at 6 moves down past 4.5 and stops at
                                // 3.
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

        // A paddle touching a wall cannot move further into it; the return skips the velocity
        // assignment at the end.
        if (wall && movement == 1f)
        {
            if (rb.transform.position.y > (isPlayer ? LOW_BOUND_p1 : LOW_BOUND_ai))
            {
                rb.velocity = Vector2.zero;
                return;
            }
        }
        if (wall && movement == -1f)
        {
            if (rb.transform.position.y < (isPlayer ? LOW_BOUND_p1 : LOW_BOUND_ai))
            {
                rb.velocity = Vector2.zero;
                return;
            }
        }
        // Every branch that did not return ends here, so this sets the paddle's vertical speed
        // from movement each frame.
        rb.velocity = new Vector2(rb.velocity.x, movement * speed);
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Wall"))
        {
            // Stops the paddle on wall entry; the player branch reads input again on the next
            // frame.
            wall = true;
            movement = 0f;
            if (isPlayer) { Client.Send("/bounce/paddle", 1); }
        }
        if (collision.gameObject.CompareTag("Ball"))
        {
            ball = collision.attachedRigidbody;
            //PER IL PLAYER
            if (isPlayer)
            {
                Debug.Log("------");
                Debug.Log(ball.velocity);
                // The float Random.Range includes its upper end, so rng is 0–8, or 9 only on an
                // exact draw; xy is 0 or 1.
                rng = (int)Random.Range(0.0f, 9.0f);
                xy = Random.Range(0, 2);
            // Reflection: x always flips sign, and xy picks the single axis to change by speedUp
            // (0 for x, 1 for y). The x magnitude grows, while y grows in the '+' forms and
            // shrinks in the '−' forms. Flat paths (ratio < 0.5) steepen only when rng < 2, steep
            // paths (ratio > 3) flatten only when rng < 2, and middle paths flatten when rng ≤ 3.
            // Example: (4, 4) with rng 5 gives (−4, 4.5) when xy is 1 and (−4.5, 4) when xy is 0.
            if (Mathf.Abs(ball.velocity.y/ball.velocity.x) < 0.5f)
            {
                if (rng < 2)
                {
                    ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y + (xy == 1 ? speedUp : 0f)) : (ball.velocity.y - (xy == 1 ? speedUp : 0f)));
                }
                else
                {
                    ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y - (xy == 1 ? speedUp : 0f)) : (ball.velocity.y + (xy == 1 ? speedUp : 0f)));
                }
                
            }
            else if (Mathf.Abs(ball.velocity.y/ball.velocity.x) > 3f)
            {
                if (rng < 2)
                {
                    ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y - (xy == 1 ? speedUp : 0f)) : (ball.velocity.y + (xy == 1 ? speedUp : 0f)));
                }
                else
                {
                    ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y + (xy == 1 ? speedUp : 0f)) : (ball.velocity.y - (xy == 1 ? speedUp : 0f)));
                }
            }
            else
            {
                if (rng <= 3)
                {
                    ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y - (xy == 1 ? speedUp : 0f)) : (ball.velocity.y + (xy == 1 ? speedUp : 0f)));
                }
                else
                {
                    ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y + (xy == 1 ? speedUp : 0f)) : (ball.velocity.y - (xy == 1 ? speedUp : 0f)));
                }
            }
            Debug.Log(rng);
            Debug.Log(xy);
            Debug.Log(ball.velocity);
            }
            else
            {
                Debug.Log("------");
                Debug.Log(ball.velocity);
                rng = (int)Random.Range(0.0f, 9.0f);
                xy = Random.Range(0, 2);
                // The bot applies the same reflection rules as the player branch above.
                if (Mathf.Abs(ball.velocity.y/ball.velocity.x) < 0.5f)
                {
                    if (rng < 2)
                    {
                        ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y + (xy == 1 ? speedUp : 0f)) : (ball.velocity.y - (xy == 1 ? speedUp : 0f)));
                    }
                    else
                    {
                        ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y - (xy == 1 ? speedUp : 0f)) : (ball.velocity.y + (xy == 1 ? speedUp : 0f)));
                    }

                }
                else if (Mathf.Abs(ball.velocity.y / ball.velocity.x) > 3f)
                {
                    if (rng < 2)
                    {
                        ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y - (xy == 1 ? speedUp : 0f)) : (ball.velocity.y + (xy == 1 ? speedUp : 0f)));
                    }
                    else
                    {
                        ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y + (xy == 1 ? speedUp : 0f)) : (ball.velocity.y - (xy == 1 ? speedUp : 0f)));
                    }
                }
                else
                {
                    if (rng <= 3)
                    {
                        ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y - (xy == 1 ? speedUp : 0f)) : (ball.velocity.y + (xy == 1 ? speedUp : 0f)));
                    }
                    else
                    {
                        ball.velocity = new Vector2(ball.velocity.x > 0 ? -(ball.velocity.x + (xy == 0 ? speedUp : 0f)) : -(ball.velocity.x - (xy == 0 ? speedUp : 0f)), ball.velocity.y > 0 ? (ball.velocity.y + (xy == 1 ? speedUp : 0f)) : (ball.velocity.y - (xy == 1 ? speedUp : 0f)));
                    }
                }
                Debug.Log(rng);
                Debug.Log(xy);
                Debug.Log(ball.velocity);

                //acquisizioni 
                if (GameManager.pScore == 0 || (GameManager.bScore-GameManager.pScore >= 3))
                {
                    // While the player has no points or trails by 3 or more, the bot slows down,
                    // widens its dead zone by 0.15 and bumps speed_counter. Otherwise, even lets
                    // Reset balance the bot by score.
                    even = false;
                    speed -= Random.Range(0.1f, 0.4f);
                    //far sbagliare il bot
                    mistake += 0.15f;
                    speed_counter += 1;
                }
                else
                {
                    even = true;
                }
                
                // New targets for the next approach make the bot's reaction distance and rest
                // position vary from rally to rally.
                randDistance = Random.Range(7f, 17f);
                randPos[0] = Random.Range(0, 2); //se è 0, allora stai non centrale superiore, se no non non centrale inferiore.
                randPos[1] = Random.Range(1.7f, 4.5f); //wall+2
                randPos[2] = Random.Range(9f, 11.8f);
            }
            
            Client.Send("/ball/speed", Mathf.Abs(ball.velocity.x)+ Mathf.Abs(ball.velocity.y));
            // This count is static, so hits on either paddle add to one shared count.
            bounce_count += 1;
        }
    }


    /// <summary>
    /// Sets wall again on every physics step while overlapping, because leaving any other trigger,
    /// such as the ball, clears it in OnTriggerExit2D.
    /// </summary>
    public void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Wall"))
        {
            wall = true;
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        wall = false;
    }

    public void Reset()
    {
        rb.velocity = Vector2.zero;
        transform.position = startPosition;
        if (!isPlayer)
        {
            // The base speed is 3.5–4 minus 0.1 per speed_counter; at speed_counter 5 this gives
            // 3.0–3.5.
            speed = Random.Range(3.5f, 4f) - (speed_counter*0.1f);
            if (even)
            {
                // With even set, a player who is not ahead makes the bot slower and adds 0.15 to
                // mistake; a player who is ahead makes it faster and subtracts 0.15.
                if (GameManager.pScore <= GameManager.bScore)
                {
                    speed -= Random.Range(0.2f, 0.5f);
                    mistake += 0.15f;
                }
                else if (GameManager.pScore > GameManager.bScore)
                {
                    speed += Random.Range(0.1f, 0.4f);  
                    mistake -= 0.15f;
                }
            }
            
        }
    }

    /// <summary>
    /// Uses the same mapping as in Ball: x from [min, max] onto [new_min, new_max], then the
    /// absolute value.
    /// </summary>
    private float Normalize(float x, float max, float min, float new_max = 1f, float new_min = 0f)
    {
        return Mathf.Abs((x-min)*(new_max-new_min)/(max-min)+new_min);
    }
}
