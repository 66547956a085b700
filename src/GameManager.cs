/*
 * Runs a match. A countdown coroutine launches the ball on a random diagonal. Each goal handler
 * updates the static scores, appends a CSV row, resets the ball and paddles, and restarts the
 * countdown. A side reaching seven points, or the bot reaching ten in invincible mode, returns the
 * game to the Menu scene. Static fields carry state between scenes and to other classes, and the
 * space key fades a black overlay in and out, which decides the sense label written to each row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using System.Globalization;
using System.IO;
using OscCore;

public class GameManager : MonoBehaviour
{
    private OscClient Client = new OscClient("127.0.0.1", 7000);
    
    public int speed = 4;

    /// <summary>
    /// Holds 0 or 1; it is sent to the audio engine at each launch and logged as "bubble" or
    /// "roll".
    /// </summary>
    public static int ball_sound = 0;
    
    public static bool countDown = true;

    public static bool audioOn = false;

    [Header("Ball")] 
    public GameObject ball;
    [Header("Player")] 
    public GameObject playerBar;
    public GameObject playerGol;
    [Header("Bot")]
    public GameObject botBar;
    public GameObject botGol;
    [Header("Score UI")]
    public GameObject playerText;
    public GameObject botText;

    [Header("Hide")]
    public Image blackCanvas;
    
    public static int pScore;
    public static int bScore;
    
    [Header("Countdown")]
    public int countdownTime;
    public TextMeshProUGUI countdownText;
    /// <summary>
    /// Each goal sets this, so the next countdown first shows "gol" for one second.
    /// </summary>
    public static bool golCheck = false;

    /// <summary>
    /// Counts consecutive player goals scored when Paddle.bounce_count was under 2; at 2 or more,
    /// every launch lowers Paddle.mistake by 0.3.
    /// </summary>
    public static int dumb = 0;

    private bool hidden;

    private string senso;
    private int finalScore = 7;

    /// <summary>
    /// True from the start or from a goal until the countdown numbers finish.
    /// </summary>
    public static bool cd_lock = true; 

    /// <summary>
    /// The menus set this when loading the pong scene, so that Start clears the pause state and
    /// resets the audio once.
    /// </summary>
    public static bool change_scene = false;

    void Start()
    {
        blackCanvas.CrossFadeAlpha(0f, 0f, true); //Dissolve nero
        pScore = 0;
        bScore = 0;
        Debug.Log(pScore);
        Debug.Log(bScore);
        if (change_scene)
        {
            Time.timeScale = 1;
            PauseMenu.isPause = false;
            change_scene = false;
            golCheck = false;
            Client.Send("/audio/reset", 1);
        }
        StartCoroutine(CountdownToRound());
    }

    private void Update()
    {
        if (Input.GetKeyDown("space"))
        {
            if (!hidden)
            {
                hidden = true;
                blackCanvas.CrossFadeAlpha(1f,1f,true); //Dissolve nero
            }
            else
            {
                hidden = false;
                blackCanvas.CrossFadeAlpha(0f,1f,true); //Dissolve nero
                // Uncovering sets the label at once, while covering only takes effect at the next
                // launch.
                senso = "vista";
            }
        }
        if (OptionsMenu.invincible)
        {
            // This is written every frame and overrides the number PlayerScored writes, so in
            // invincible mode the player's score shows "NA".
            playerText.GetComponent<TextMeshProUGUI>().text = "NA";
        }
        
    }

    public void PlayerScored()
    {
        cd_lock = true;
        Client.Send("/audio/stop", 0);
        golCheck = true;
        pScore += 1;
        // The row is logged before the bounce positions and count are cleared, so it describes the
        // rally that just ended.
        addRecord(OptionsMenu.gameMode, pScore, bScore, Paddle.bounce_count, ball_sound==1?"roll":"bubble", senso, Paddle.bounce_position, "data.csv");
        Paddle.bounce_position.Clear();
        // Integer division means 0 or 1 bounces give 0, so only such short rallies extend the
        // streak.
        if (Paddle.bounce_count/2 == 0) { dumb +=1; } else { dumb = 0; }
        Paddle.bounce_count = 0;
        Paddle.reset = true;
        playerText.GetComponent<TextMeshProUGUI>().text = pScore.ToString();
        ResetPosition();
        if (pScore == finalScore)
        {
            Client.Send("/audio/gameover", 1);
            Paddle.speed_counter = 0;
            SceneManager.LoadScene("Menu");
        }
        StartCoroutine(CountdownToRound());
        StopCoroutine(CountdownToRound());
    }
    public void BotScored()
    {
        cd_lock = true;
        Client.Send("/audio/stop", 0);
        golCheck = true;
        bScore += 1;
        addRecord(OptionsMenu.gameMode, pScore, bScore, Paddle.bounce_count, ball_sound==1?"roll":"bubble", senso, Paddle.bounce_position, "data.csv");
        Paddle.bounce_position.Clear();
        dumb = 0;
        Paddle.bounce_count = 0;
        Paddle.reset = true;
        botText.GetComponent<TextMeshProUGUI>().text = bScore.ToString();
        ResetPosition();
        // Invincible mode ends at 10 bot points; other modes end at finalScore, which is 7.
        if(OptionsMenu.invincible && bScore == 10)
        {
            Client.Send("/audio/gameover", 1);
            Paddle.speed_counter = 0;
            SceneManager.LoadScene("Menu");
        }
        else if (!OptionsMenu.invincible && bScore == finalScore)
        {
            Client.Send("/audio/gameover", 1);
            Paddle.speed_counter = 0;
            SceneManager.LoadScene("Menu");
        }
        StartCoroutine (CountdownToRound());
        StopCoroutine(CountdownToRound());
    }

    public void ResetPosition()
    {
        ball.GetComponent<Ball>().Reset();
        playerBar.GetComponent<Paddle>().Reset();
        botBar.GetComponent<Paddle>().Reset();
    }

    private IEnumerator CountdownToRound()
    {
        int i=0;
        countdownText.gameObject.SetActive(true);
        // Example with countdownTime 3 after a goal: "gol" for 1 s, then 3, 2, 1, then GO for 1 s.
        // That sends four /ball/cd messages and launches after 5 s.
        if (golCheck){countdownText.text = "gol"; yield return new WaitForSeconds(1f);}
        while (i < countdownTime)
        {
            countdownText.text = (countdownTime - i).ToString();
            Client.Send("/ball/cd", 1);
            yield return new WaitForSeconds(1f);
            i++;
        }
        cd_lock = false;
        countdownText.text = "GO";
        Client.Send("/ball/cd", 1);
        yield return new WaitForSeconds(1f);
        countdownText.gameObject.SetActive(false);
        CDLaunchBall();
    }
    
    private IEnumerator GolCelebration()
    {
        countdownText.gameObject.SetActive(true);
        countdownText.text = "gol";
        yield return new WaitForSeconds(1f);
    }
    
    private void CDLaunchBall()
    {
        if (dumb >= 2) { Paddle.mistake -= 0.3f; }
        // The integer Random.Range excludes its upper bound, so each axis gets −1 or 1. With speed
        // 4, the velocity is one of (±4, ±4) and the speed sent is 8.
        float x  = Random.Range(0, 2) == 0 ? -1 : 1;
        float y  = Random.Range(0, 2) == 0 ? -1 : 1;
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(speed * x, speed * y);
        Client.Send("/audio/start", 1);
        Client.Send("/audio/ball", ball_sound);
        Client.Send("/ball/speed", Mathf.Abs(ball.GetComponent<Rigidbody2D>().velocity.x)+ Mathf.Abs(ball.GetComponent<Rigidbody2D>().velocity.y));
        if (hidden) { senso = "udito"; } else { senso = "vista";}
    }

    public static void addRecord(string gameMode, int score1, int score2, int bounces, string audio, string senso, List<float> positions, string filepath)
    {
        string now_s;
        // The timestamp is local time, written in Italian culture format.
        System.DateTime now = System.DateTime.Now;
        now_s = now.ToString(new CultureInfo("it-IT"));
        // Positions are joined with the same ';' separator as the fields, so the number of columns
        // in a row varies with the number of bounces.
        string comma_positions = string.Join(";", positions.ToArray());
        // Opens the file in append mode, creating it if absent, and closes it after writing the
        // single line.
        using (StreamWriter file = new StreamWriter(filepath, true))
        {
            file.WriteLine(now_s + ";" + gameMode + ";" + score1 + ";" + score2 + ";" + bounces + ";" + audio + ";" + senso + ";"+ comma_positions);
        }
    }
}
