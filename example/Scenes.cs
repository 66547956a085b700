// The host's part: the "Menu" and "pong" scenes, built in code as the engine would load them.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// This must run before any LoadScene, because the frame that loads a scene looks its name up
    /// among these builders and fails on a name that was never added.
    /// </summary>
    public static void Register()
    {
        SceneManager.AddScene("Menu", Menu);
        SceneManager.AddScene("pong", Pong);
    }

    /// <summary>
    /// The menu needs only its two scripts; its options panel starts inactive, so Show reports
    /// "options off" until a script turns it on.
    /// </summary>
    private static void Menu()
    {
        new GameObject("MenuManager").AddComponent<MenuManager>();
        Serialize(new GameObject("OptionsMenu").AddComponent<OptionsMenu>(), "optionsMenu", Panel("OptionsPanel"));
    }

    /// <summary>
    /// Lays out the court: paddles at x 1 and 23, walls along y 0 and 14, and goals just outside at
    /// x -1 and 25. Everything is centred on y 7, with the ball at (12, 7).
    /// </summary>
    private static void Pong()
    {
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        GameObject ball = Box("Ball", "Ball", 12f, 7f, 0.5f, 0.5f);
        Ball ballScript = ball.AddComponent<Ball>();
        ballScript.rb = ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<SpriteRenderer>().bounds = new Bounds { size = new Vector3(0.5f, 0.5f, 0f) };
        GameObject playerLeft = Paddle("PlayerLeft", 1f, true);
        // Both angle fields point at the left paddle's transform.
        Serialize(ballScript, "angle_center", playerLeft.transform);
        Serialize(ballScript, "angle_center_2", playerLeft.transform);
        GameObject playerRight = Paddle("PlayerRight", 23f, false);
        Box("TopWall", "Wall", 12f, 14f, 30f, 1f);
        Box("BotWall", "Wall", 12f, 0f, 30f, 1f);
        GameObject playerGoal = Box("PlayerGoal", "Goal", -1f, 7f, 1f, 14f);
        // Only the goal behind the left paddle gets pGol set; the other goal keeps the field's
        // default.
        playerGoal.AddComponent<Gol>().pGol = true;
        GameObject botGoal = Box("BotGoal", "Goal", 25f, 7f, 1f, 14f);
        botGoal.AddComponent<Gol>();

        manager.ball = ball;
        manager.playerBar = playerLeft;
        manager.playerGol = playerGoal;
        manager.botBar = playerRight;
        manager.botGol = botGoal;
        manager.playerText = Text("PlayerText", "0").gameObject;
        manager.botText = Text("BotText", "0").gameObject;
        manager.countdownText = Text("Countdown", "");
        manager.blackCanvas = new GameObject("BlackCanvas").AddComponent<Image>();
        manager.countdownTime = 3;

        // PauseMenu and OptionsMenu share one options panel, so a toggle from either script shows
        // on the same object.
        GameObject optionsPanel = Panel("OptionsPanel");
        PauseMenu pause = new GameObject("PauseMenu").AddComponent<PauseMenu>();
        Serialize(pause, "pauseMenu", Panel("PausePanel"));
        Serialize(pause, "optionsMenu", optionsPanel);
        Serialize(new GameObject("OptionsMenu").AddComponent<OptionsMenu>(), "optionsMenu", optionsPanel);
    }

    /// <summary>
    /// Positions are centres and sizes are full widths. The frame loop counts two boxes as touching
    /// when their centres are nearer than half their summed sizes on both axes and at least one of
    /// them has a Rigidbody2D. For example, the top wall (y 14, height 1) meets the 0.5-high ball
    /// once the ball's y passes 13.25. Walls and goals have no rigidbody, so they never touch each
    /// other.
    /// </summary>
    private static GameObject Box(string name, string tag, float x, float y, float width, float height)
    {
        GameObject box = new GameObject(name) { tag = tag };
        box.transform.position = new Vector3(x, y, 0f);
        box.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return box;
    }

    private static GameObject Paddle(string name, float x, bool isPlayer)
    {
        // Paddles are 0.5 wide and 3 high, centred at y 7 and left untagged; the rigidbody moves
        // them by their velocity and lets them take part in contacts.
        GameObject paddle = Box(name, "Untagged", x, 7f, 0.5f, 3f);
        Paddle script = paddle.AddComponent<Paddle>();
        script.isPlayer = isPlayer;
        script.rb = paddle.AddComponent<Rigidbody2D>();
        return paddle;
    }

    private static TextMeshProUGUI Text(string name, string text)
    {
        TextMeshProUGUI label = new GameObject(name).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Panels carry no scripts, so starting inactive only changes what activeSelf reports and hides
    /// them from GameObject.Find.
    /// </summary>
    private static GameObject Panel(string name)
    {
        GameObject panel = new GameObject(name);
        panel.SetActive(false);
        return panel;
    }

    /// <summary>
    /// Sets a private field from the scene, as the engine does: only one marked [SerializeField].
    /// </summary>
    private static void Serialize(object target, string field, object value)
    {
        FieldInfo serialized = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
        if (serialized.IsDefined(typeof(SerializeField)))
        {
            serialized.SetValue(target, value);
        }
    }
}
