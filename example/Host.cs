// The host's part of starting the game, done by one short example: it loads the Menu scene, then
// reads lines from standard input ("click COMPONENT METHOD [ARGUMENT]" presses a button, "SECONDS
// [KEY ...]" plays that long holding those keys) and prints what the screen shows after each.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    private bool realTime;

    public Host(bool realTime)
    {
        this.realTime = realTime;
        Engine.Restart();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // The scene is built at the end of the first frame, and started in the second.
        Engine.Frame();
        Engine.Frame();
    }

    public static void Main()
    {
        var host = new Host(true);
        string line;
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(host.Run(line));
        }
    }

    public string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length >= 3 && words.Length <= 4 && words[0] == "click")
        {
            return Click(words[1], words[2], words.Skip(3).ToArray());
        }
        if (words.Length >= 1 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)
            && words.Skip(1).All(key => Enum.IsDefined(typeof(KeyCode), key)))
        {
            Play(seconds, words.Skip(1).Select(Enum.Parse<KeyCode>));
            return Show();
        }
        return "can't read: " + line;
    }

    /// <summary>
    /// Calls that public method of the first such component in the loaded scene, as a button does.
    /// </summary>
    private string Click(string component, string method, string[] arguments)
    {
        MonoBehaviour target = Objects().SelectMany(o => o.GetComponents<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == component);
        MethodInfo button = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == arguments.Length);
        if (button == null)
        {
            return "no button " + component + "." + method + " in this scene";
        }
        button.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        return Show();
    }

    private void Play(float seconds, IEnumerable<KeyCode> keys)
    {
        Engine.Hold(keys);
        var clock = Stopwatch.StartNew();
        for (int frame = 1; frame <= Math.Round(seconds / Engine.frameTime) && Application.isPlaying; frame++)
        {
            Engine.Frame();
            if (realTime)
            {
                Thread.Sleep(Math.Max(0, (int)(frame * Engine.frameTime * 1000 - clock.ElapsedMilliseconds)));
            }
        }
    }

    /// <summary>
    /// One line of what the screen shows.
    /// </summary>
    public string Show()
    {
        var shown = new List<string> { SceneManager.GetActiveScene().name, "window " + Screen.width + "x" + Screen.height };
        void Item(string name, Func<GameObject, string> show)
        {
            GameObject found = Objects().FirstOrDefault(o => o.name == name);
            if (found != null)
            {
                shown.Add(show(found));
            }
        }
        string Text(GameObject o) => o.activeSelf ? o.GetComponent<TextMeshProUGUI>().text : "-";
        string OnOff(GameObject o) => o.activeSelf ? "on" : "off";
        Item("Countdown", o => "countdown " + Text(o));
        Item("PlayerText", o => "score " + Text(o) + "-" + Text(Objects().First(b => b.name == "BotText")));
        Item("BlackCanvas", o => "black " + F(o.GetComponent<Image>().alpha));
        Item("PausePanel", o => "pause " + OnOff(o));
        Item("OptionsPanel", o => "options " + OnOff(o));
        shown.Add("timeScale " + F(Time.timeScale));
        Item("Ball", o => "ball " + (Vector2)o.transform.position + " v " + o.GetComponent<Rigidbody2D>().velocity);
        Item("PlayerRight", o => "paddles " + F(Objects().First(p => p.name == "PlayerLeft").transform.position.y) + " " + F(o.transform.position.y));
        return string.Join(" | ", shown);
    }

    private static GameObject[] Objects() => SceneManager.GetActiveScene().GetRootGameObjects();

    private static string F(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
}
