/*
 * Tests the game end to end through the example's scenes. Each fact feeds the Host the lines a
 * user would type: a number of seconds with held keys, or a click on a named script method. It
 * then checks the one-line screen summary, static fields of the game's scripts, the messages Heard
 * returns and the rows Rows returns. Helpers such as Run, Play, Ball, Goal, Heard, Rows and Find
 * come from the Match base class. A frame lasts 0.02 s, so a line such as "0.5 D" plays 25 frames
 * holding D.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// One test for each thing the game does, through the scenes the example builds.
/// </summary>
public class GameTests : Match
{
    [Fact]
    public void MenuSetsTheWindowPlaysAndQuits()
    {
        // The size is read straight after construction, so the menu's scripts must set 360x640
        // within the two frames the Host constructor plays.
        Assert.StartsWith("Menu | window 360x640", host.Show());
        Run("click MenuManager ChangeScene pong");
        Assert.True(GameManager.change_scene);
        // One frame is enough here, because the click only queues the scene and it loads at the
        // end of the next frame.
        Assert.StartsWith("pong |", Run("0.02"));
        // A fresh Host restarts the engine, which sets isPlaying back to true before QuitGame is
        // tried.
        host = new Host(false);
        Run("click MenuManager QuitGame");
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void OptionsShowThePanelAndSetTheModeAndSound()
    {
        Assert.Contains("options on", Run("click OptionsMenu OptionMenu"));
        Assert.Contains("options off", Run("click OptionsMenu OptionMenu"));
        Run("click OptionsMenu SetRolling");
        Run("click OptionsMenu SinglePlayer2");
        Assert.True(OptionsMenu.invincible);
        Assert.False(OptionsMenu.solidalField);
        Run("click OptionsMenu ChangeScene pong");
        Run("4.04");
        List<string> heard = Heard();
        Assert.Single(heard, "/paddle/mode 1");
        Assert.Contains("/audio/ball 1", heard);
        Goal(false);
        Assert.StartsWith("wall_2;0;1;0;roll;", Rows()[0]);
    }

    [Fact]
    public void CountdownThenLaunch()
    {
        GameManager.golCheck = true;
        Run("click MenuManager ChangeScene pong");
        // 0.04 s is two frames: the first loads pong at its end, and the second runs the scripts'
        // Start and Update, so the countdown shows its first value.
        Assert.Contains("countdown 3 | score 0-0", Run("0.04"));
        List<string> heard = Heard();
        Assert.Contains("/audio/reset 1", heard);
        Assert.Contains("/ball/cd 1", heard);
        Assert.Contains("countdown 2", Run("1"));
        Assert.Contains("countdown 1", Run("1"));
        // D is held through the GO step, yet the left paddle must still be at y 7 afterwards.
        Assert.Contains("countdown GO", Run("1 D"));
        Assert.Equal(7f, Find("PlayerLeft").transform.position.y);
        Assert.Contains("countdown -", Run("1"));
        Vector2 velocity = Find("Ball").GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(4f, Math.Abs(velocity.x));
        Assert.Equal(4f, Math.Abs(velocity.y));
        heard = Heard();
        Assert.Equal(3, heard.FindAll(m => m == "/ball/cd 1").Count);
        Assert.Equal(new[] { "/audio/start 1", "/audio/ball 0", "/ball/speed 8" }, heard.FindAll(m => m.StartsWith("/audio/") || m.StartsWith("/ball/speed")));
    }

    [Fact]
    public void BallIsHeardFromThePlayersPaddle()
    {
        Play("Versus1");
        Ball(12f, 10f, 0f, 0f);
        Heard();
        Run("0.02");
        List<string> heard = Heard();
        Assert.Equal(15.255f, Last(heard, "/ball/pan"), 0.01f);
        Assert.Equal(4.5f, Last(heard, "/ball/radius"));
        Assert.Equal(1f - 11.25f / 27.75f, Last(heard, "/ball/depth"), 0.001f);
        Run("click OptionsMenu Versus2");
        Run("0.02");
        heard = Heard();
        Assert.Equal(13.747f, Last(heard, "/ball/pan"), 0.01f);
        Assert.Equal(4f, Last(heard, "/ball/radius"));
    }

    [Fact]
    public void BallContacts()
    {
        Play("Versus1");
        Rigidbody2D ball = Ball(12f, 13.2f, 4f, 4f);
        Run("0.02");
        // The ball starts at y 13.2 moving 4 up, and one frame takes it to 13.28, within 0.75 of
        // the top wall at y 14. The contact therefore starts, and its vertical speed must come
        // back as -4.
        Assert.Equal(-4f, ball.velocity.y);
        Ball(12f, 0.72f, 4f, -4f);
        Run("0.02");
        // Moving 4 left for one frame takes the ball from x 1.52 to 1.44, which is a gap of 0.44
        // from the paddle at x 1, under the 0.5 that their half widths add up to.
        Ball(1.52f, 7f, -4f, 0f);
        Run("0.02");
        Goal(true);
        Ball(12f, 13.2f, 0f, 4f);
        Run("0.02");
        Assert.Equal(new[] { "/bounce/ball/wall 0", "/bounce/ball/wall 1", "/bounce/ball/paddle 1", "/ball/gol 1", "/bounce/ball/wall 0" },
            Heard().FindAll(m => m.StartsWith("/bounce/ball/") || m.StartsWith("/ball/gol")));
    }

    [Fact]
    public void PlayerPaddleMovesAndIsHeard()
    {
        Play("Versus1");
        Ball(12f, 7f, 0f, 0f);
        Heard();
        Run("0.5 D");
        // 25 frames holding D must raise the paddle 3.5, from 7 to 10.5, which is 7 units a
        // second.
        Assert.Equal(10.5f, Find("PlayerLeft").transform.position.y, 0.01f);
        List<string> heard = Heard();
        Assert.Equal(0.3f, Last(heard, "/paddle/volume"));
        Assert.Equal(44 - 33 + 47, Last(heard, "/paddle/note"));
        Run("0.5 A");
        Assert.Equal(7f, Find("PlayerLeft").transform.position.y, 0.01f);
        Run("0.02");
        Assert.Equal(0f, Last(Heard(), "/paddle/volume"));
        Run("click OptionsMenu Versus2");
        Run("1 D");
        // At 7 units a second, one second of D would reach 14; the range 12 to 12.2 expects the
        // paddle to stop short of that, with a paddle bounce heard.
        Assert.InRange(Find("PlayerLeft").transform.position.y, 12f, 12.2f);
        heard = Heard();
        Assert.Equal(0.25f, Last(heard, "/paddle/volume"));
        Assert.Contains("/bounce/paddle 1", heard);
    }

    [Fact]
    public void ReturnShotIsCountedAndRecorded()
    {
        Play("Versus1");
        Rigidbody2D ball = Ball(1.52f, 7.5f, -5f, 1f);
        Heard();
        Run("0.02");
        // Vector2 equality allows a difference under 1e-5, so the float result need not match
        // exactly.
        Assert.Equal(new Vector2(5f, 1.5f), ball.velocity);
        Assert.Contains("/ball/speed 6.5", Heard());
        Assert.Equal(1, Paddle.bounce_count);
        Goal(false);
        string[] row = Rows()[0].Split(';');
        Assert.Equal("1", row[3]);
        // -0.52 equals 7 less 7.52, which is the left paddle's y less the ball's y after one frame
        // moving 1 up.
        Assert.Equal(-0.52f, float.Parse(row[6]), 0.01f);
        Assert.Equal(8, row.Length);
    }

    [Fact]
    public void BotFollowsTheBallOrCopiesIt()
    {
        Play("Versus1");
        Transform bot = Find("PlayerRight").transform;
        Ball(15f, 10f, 4f, 0f);
        Run("0.2");
        // 0.2 s is 10 frames, so the bot is expected to move at 3.725 units a second while the
        // ball moves toward it.
        Assert.Equal(7f + 0.2f * 3.725f, bot.position.y, 0.01f);
        Ball(15f, bot.position.y + 0.2f, 4f, 0f);
        float y = bot.position.y;
        Run("0.2");
        Assert.Equal(y, bot.position.y);
        Ball(15f, 7f, -4f, 0f);
        Run("0.2");
        Assert.Equal(y + 0.2f * 3.725f, bot.position.y, 0.01f);
        Run("click OptionsMenu SinglePlayer1");
        Ball(15f, 3f, 4f, 0f);
        Run("0.02");
        Assert.Equal(3f, bot.position.y, 0.1f);
    }

    [Fact]
    public void GoalsAreScoredLoggedAndEndTheMatch()
    {
        Play("Versus1");
        Goal(true);
        Assert.Contains("countdown gol | score 1-0", Run("0.02"));
        Assert.Contains("ball (12.00, 7.00) v (0.00, 0.00) | paddles 7 7", host.Show());
        Assert.Contains("countdown 3", Run("1"));
        Assert.StartsWith("AI_1;1;0;0;bubble;vista;", Rows()[0]);
        Run("click OptionsMenu SinglePlayer1");
        Run("4");
        Goal(false);
        Assert.Contains("score NA-1", Run("0.02"));
        Assert.Equal(2, Rows().Length);
        GameManager.pScore = 6;
        Run("click OptionsMenu Versus1");
        Goal(true);
        Assert.Contains("/audio/gameover 1", Heard());
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BlackoutFadesAndIsLogged()
    {
        Play("Versus1");
        // Space is down in the first frame only; after 26 frames the black image must show alpha
        // 0.5, and after 25 more it must show 1.
        Assert.Contains("black 0.5 |", Run("0.52 Space"));
        Assert.Contains("black 1 |", Run("0.5"));
        Goal(true);
        Run("5.02");
        Goal(true);
        Assert.Contains("black 0 |", Run("1.02 Space"));
        string[] rows = Rows();
        Assert.EndsWith(";vista;", rows[0]);
        Assert.EndsWith(";udito;", rows[1]);
    }

    [Fact]
    public void PauseFreezesAndResumes()
    {
        Play("Versus1");
        Heard();
        string paused = Run("0.02 Escape");
        Assert.Contains("pause on | options off | timeScale 0", paused);
        // With timeScale 0, deltaTime is 0, so during these 50 frames nothing moves and the scaled
        // clock stands still. The summary must therefore match word for word.
        Assert.Equal(paused, Run("1"));
        Assert.Contains("options on", Run("click PauseMenu OptionMenu"));
        Assert.Contains("options off", Run("click PauseMenu OptionMenu"));
        Assert.Contains("pause off | options off | timeScale 1", Run("0.02 Escape"));
        Run("click PauseMenu AudioReset");
        Assert.Equal(new[] { "/audio/stop 0", "/audio/start 1", "/audio/reset 1" }, Heard().FindAll(m => m.StartsWith("/audio/")));
        Run("click PauseMenu QuitGame");
        Assert.Contains("/audio/reset 1", Heard());
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void AddRecordAppendsOneRowPerPoint()
    {
        // Fields are joined by ';' and the list values follow the fixed fields, so an empty list
        // leaves the row ending in ';'.
        GameManager.addRecord("AI_2", 3, 4, 5, "roll", "udito", new List<float> { 1.5f, -2f }, "points.csv");
        GameManager.addRecord("wall_1", 0, 1, 0, "bubble", "vista", new List<float>(), "points.csv");
        string[] rows = File.ReadAllLines("points.csv");
        // Exactly two rows are expected, so points.csv must be absent or empty when the test
        // starts.
        Assert.Equal(2, rows.Length);
        Assert.EndsWith(";AI_2;3;4;5;roll;udito;1.5;-2", rows[0]);
        Assert.EndsWith(";wall_1;0;1;0;bubble;vista;", rows[1]);
    }
}
