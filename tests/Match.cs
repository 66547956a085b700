using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The scripts keep statics and port 7000 is one, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new run of the example, as a new process would start it, with the sound engine's port heard
/// and data.csv written in a temporary folder.
/// </summary>
public class Match : IDisposable
{
    private UdpClient sound = new UdpClient(new IPEndPoint(IPAddress.Loopback, SoundEngine.Osc.port));
    private string home = Directory.GetCurrentDirectory();
    private DirectoryInfo folder = Directory.CreateTempSubdirectory();
    protected Host host;

    public Match()
    {
        sound.Client.ReceiveBufferSize = 4 << 20;
        Directory.SetCurrentDirectory(folder.FullName);
        GameManager.cd_lock = true;
        GameManager.dumb = 0;
        GameManager.ball_sound = 0;
        OptionsMenu.gameMode = null;
        OptionsMenu.invincible = false;
        OptionsMenu.solidalField = true;
        OptionsMenu.isOption = false;
        OptionsMenu.changeMode = true;
        PauseMenu.isOption = false;
        Paddle.reset = true;
        Paddle.mistake = 0.3f;
        Paddle.bounce_count = 0;
        Paddle.bounce_position.Clear();
        host = new Host(false);
    }

    public void Dispose()
    {
        sound.Dispose();
        Directory.SetCurrentDirectory(home);
        folder.Delete(true);
    }

    protected string Run(string line) => host.Run(line);

    /// <summary>
    /// Picks the mode in the menu, plays and waits for the ball's launch.
    /// </summary>
    protected void Play(string mode)
    {
        Run("click OptionsMenu " + mode);
        Run("click MenuManager ChangeScene pong");
        Run("4.04");
    }

    /// <summary>
    /// The messages the game sent since the last call, as the sound engine prints them.
    /// </summary>
    protected List<string> Heard()
    {
        var heard = new List<string>();
        var sender = new IPEndPoint(IPAddress.Any, 0);
        while (sound.Available > 0)
        {
            heard.Add(SoundEngine.Osc.Decode(sound.Receive(ref sender)));
        }
        return heard;
    }

    protected static float Last(List<string> heard, string address)
    {
        return float.Parse(heard.Last(m => m.StartsWith(address + " ")).Split(' ')[1], CultureInfo.InvariantCulture);
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static Rigidbody2D Ball(float x, float y, float vx, float vy)
    {
        GameObject ball = Find("Ball");
        ball.transform.position = new Vector3(x, y, 0f);
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(vx, vy);
        return ball.GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Puts the ball into a goal for one frame: the bot's goal gives the player the point.
    /// </summary>
    protected void Goal(bool toPlayer)
    {
        Ball(toPlayer ? 24.5f : -0.5f, 7f, toPlayer ? 4f : -4f, 0f);
        Run("0.02");
    }

    protected static string[] Rows() => File.ReadAllLines("data.csv").Select(r => r.Substring(r.IndexOf(';') + 1)).ToArray();
}
