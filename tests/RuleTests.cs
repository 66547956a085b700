/*
 * Each test starts from the fresh state the Match fixture sets up, then drives the game through
 * host commands: clicks pick modes or scenes, and a bare number lets that many seconds pass. The
 * ball is placed by hand, and the checks read the sound messages, the ball's velocity, the scene
 * and the bot's statics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The rules the game rests on: the pan mapping, the slope rules of the return shot, the end of a
/// match in each mode and the bot's adaptation.
/// </summary>
public class RuleTests : Match
{
    [Fact]
    public void PanIsCentredInTheBandAndWrapsBelowThePaddle()
    {
        Play("Versus2");
        Ball(12f, 8f, 0f, 0f);
        // Draining first leaves only the messages sent after the ball was placed.
        Heard();
        Run("0.02");
        List<string> heard = Heard();
        Assert.Equal(0f, Last(heard, "/ball/pan"));
        Assert.Contains("/ball/radius 3", heard);
        Ball(12f, 4f, 0f, 0f);
        Run("0.02");
        Assert.Equal(346.294f, Last(Heard(), "/ball/pan"), 0.01f);
        // The same ball position must give a different pan once the mode changes.
        Run("click OptionsMenu Versus1");
        Run("0.02");
        Assert.Equal(344.745f, Last(Heard(), "/ball/pan"), 0.01f);
    }

    [Fact]
    public void ReturnShotSpeedsUpTheSteepAxisOrEitherInBetween()
    {
        Play("Versus1");
        Rigidbody2D ball = Ball(1.5f, 7f, -1f, 5f);
        Run("0.02");
        // The x velocity is reversed and raised from 1 to 1.5, while y stays 5.
        Assert.Equal(new Vector2(1.5f, 5f), ball.velocity);
        Run("0.02");
        Ball(1.52f, 7f, -4f, -4f);
        Run("0.02");
        // With equal components, either axis may gain the 0.5.
        Assert.True(ball.velocity == new Vector2(4.5f, -4f) || ball.velocity == new Vector2(4f, -4.5f));
        Assert.Equal(2, Paddle.bounce_count);
    }

    [Fact]
    public void MatchEndsAtSevenOrForTheBotAtTenInTheWallModes()
    {
        Play("SinglePlayer2");
        GameManager.bScore = 6;
        Goal(false);
        Assert.Equal("pong", SceneManager.GetActiveScene().name);
        GameManager.bScore = 9;
        // A frame passes between the two goals.
        Run("0.02");
        Goal(false);
        // In this wall mode a bot score of 7 did not end the match, but 10 does.
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Play("Versus2");
        GameManager.bScore = 6;
        Goal(false);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BotIsResetEachPointAndSharperAfterTwoQuickPoints()
    {
        Play("Versus1");
        Paddle bot = Find("PlayerRight").GetComponent<Paddle>();
        Assert.Equal(3.725f, bot.speed);
        Goal(true);
        Run("5.02");
        Assert.Equal(0.3f, Paddle.mistake);
        Goal(true);
        Run("5.02");
        // After two quick points the mistake falls to zero.
        Assert.Equal(0f, Paddle.mistake, 0.0001f);
        Ball(1.52f, 7f, -4f, 0f);
        Run("0.1");
        // The player's two returns here make the next point slower, so it resets the bot.
        Ball(1.52f, 7f, -4f, 0f);
        Run("0.02");
        Goal(true);
        Run("5.02");
        Assert.Equal(0.3f, Paddle.mistake);
        Assert.Equal(0, GameManager.dumb);
    }
}
