// Stand-in for the Unity engine's own part (UnityEngine, UnityEngine.SceneManagement): input, time,
// screen, scene loading and a frame loop that calls the scripts' messages, moves rigidbodies and
// sends trigger contacts between boxes. Not the engine: no rendering, no real physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum KeyCode
    {
        A,
        D,
        Space,
        Escape,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool anyKey => held.Count > 0;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// Parses the enum name ignoring case, so "space" works, but Unity's own names such as
        /// "left" for LeftArrow give false here. An unknown name also gives false here, where Unity
        /// throws.
        /// </summary>
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);

        /// <summary>
        /// "Horizontal": D or RightArrow less A or LeftArrow.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            float plus = GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f;
            float minus = GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f;
            // Any axis name other than "Horizontal" gives 0 here, where Unity throws for an axis
            // that is not set up.
            return axisName == "Horizontal" ? plus - minus : 0f;
        }
    }

    public static class Time
    {
        internal static double scaledClock;
        internal static double unscaledClock;

        public static float timeScale = 1f;
        /// <summary>
        /// Unlike Unity, every frame lasts exactly frameTime, so deltaTime is always 0.02 times
        /// timeScale.
        /// </summary>
        public static float deltaTime => Engine.frameTime * timeScale;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        /// <summary>
        /// The fullscreen argument is ignored in this stub.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; } = true;

        public static void Quit()
        {
            isPlaying = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// The host's handle on the frame loop.
    /// </summary>
    public static class Engine
    {
        public const float frameTime = 0.02f;
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Holds these keys from the next frame on; they are 'down' in that frame only.
        /// </summary>
        public static void Hold(IEnumerable<KeyCode> keys)
        {
            Input.held = new HashSet<KeyCode>(keys);
            Input.down = new HashSet<KeyCode>(Input.held);
        }

        /// <summary>
        /// Starts over: no scene, no keys, time at 0 and running, the program playing.
        /// </summary>
        public static void Restart()
        {
            Unload();
            SceneManager.pending = null;
            Hold(new KeyCode[0]);
            Time.scaledClock = 0;
            Time.unscaledClock = 0;
            Time.timeScale = 1f;
            Application.isPlaying = true;
        }

        /// <summary>
        /// Runs one frame of 1/50 s.
        /// </summary>
        public static void Frame()
        {
            Time.unscaledClock += frameTime;
            Time.scaledClock += Time.deltaTime;
            List<GameObject> objects = GameObject.loaded.ToList();
            List<MonoBehaviour> behaviours = objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Send(behaviour, "Update");
            }
            foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.GetComponents<MonoBehaviour>()))
            {
                foreach (var coroutine in behaviour.coroutines.ToList())
                {
                    if (coroutine.due <= Time.scaledClock + 1e-6 && behaviour.coroutines.Contains(coroutine))
                    {
                        behaviour.Resume(coroutine.routine);
                    }
                }
            }
            foreach (Rigidbody2D body in objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.transform.position = body.transform.position + (Vector3)(body.velocity * Time.deltaTime);
            }
            Touch(objects.Where(o => o.activeSelf).Select(o => o.GetComponent<BoxCollider2D>()).Where(c => c != null).ToList());
            SceneManager.LoadPending();
            Input.down.Clear();
        }

        private static void Touch(List<BoxCollider2D> colliders)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    Vector3 gap = a.transform.position - b.transform.position;
                    // Unity sends trigger messages only when one of the colliders is a trigger.
                    // Here any overlap where one box has a Rigidbody2D counts, and bodies pass
                    // through each other with no collision response.
                    if ((a.attachedRigidbody != null || b.attachedRigidbody != null)
                        && Math.Abs(gap.x) < (a.size.x + b.size.x) / 2 && Math.Abs(gap.y) < (a.size.y + b.size.y) / 2)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in now.Concat(contacts.Except(now)).ToList())
            {
                string message = !contacts.Contains(pair) ? "OnTriggerEnter2D" : now.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerExit2D";
                foreach (MonoBehaviour behaviour in pair.Item1.gameObject.GetComponents<MonoBehaviour>())
                {
                    Send(behaviour, message, pair.Item2);
                }
                foreach (MonoBehaviour behaviour in pair.Item2.gameObject.GetComponents<MonoBehaviour>())
                {
                    Send(behaviour, message, pair.Item1);
                }
            }
            contacts = now;
        }

        /// <summary>
        /// Calls the behaviour's method of that name, private or public, if it has one.
        /// </summary>
        private static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        internal static void Unload()
        {
            GameObject.loaded.Clear();
            contacts.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects() => GameObject.loaded.ToArray();
    }

    public static class SceneManager
    {
        private static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string loaded;
        internal static string pending;

        /// <summary>
        /// For the host: what builds the scene of that name.
        /// </summary>
        public static void AddScene(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static Scene GetActiveScene() => new Scene { name = loaded };

        /// <summary>
        /// Loads the scene at the end of the frame; the old scene's objects are gone.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending != null)
            {
                Engine.Unload();
                loaded = pending;
                pending = null;
                builders[loaded]();
            }
        }
    }
}
