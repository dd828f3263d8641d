// Stand-in for the Unity engine's player: the frame loop, time, input, level loading, logging,
// physics and the built-in components the game's scripts use. It is not Unity: the example and
// the tests build scenes in code, press keys through Input and advance frames with Engine.Frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> s_objects = new List<GameObject>();

        // Outside calls written by the stand-ins (tracker, ads), for the example and tests to read.
        public static List<string> calls = new List<string>();

        // One frame: Start where due, FixedUpdate and the physics step, Update, then OnGUI.
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (Behaviour b in Live())
                if (!b.m_started) {
                    b.m_started = true;
                    b.Send("Start");
                }
            // FixedUpdate and the physics step run exactly once per frame whenever time runs,
            // whereas Unity runs them zero or more times a frame on its fixed timestep.
            if (Time.timeScale > 0) {
                Run("FixedUpdate");
                Physics.Step();
            }
            Run("Update");
            GUI.drawn.Clear();
            Run("OnGUI");
            Input.keysDown.Clear();
            Input.mouseDown = false;
            GUI.clicks.Clear();
        }

        static IEnumerable<Behaviour> Live()
        {
            return s_objects.ToArray().SelectMany(go => go.m_components.ToArray()).OfType<Behaviour>()
                .Where(b => !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        static void Run(string message)
        {
            foreach (Behaviour b in Live())
                if (b.m_started)
                    b.Send(message);
        }

        // Sets an inspector value, private [SerializeField] ones included, as a scene load does.
        public static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        // A fresh, empty scene with the engine's state as at start-up.
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                Object.DestroyImmediate(go);
            calls.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            AudioListener.pause = false;
            Input.keysDown.Clear();
            Input.axes.Clear();
            Input.mouseDown = false;
            Input.touchCount = 0;
            GUI.color = GUI.contentColor = Color.white;
            GUI.drawn.Clear();
            GUI.clicks.Clear();
            Application.isEditor = false;
            Application.loadedLevelName = null;
            Application.levels.Clear();
            Application.RegisterLogCallback(null);
            Physics.s_contacts.Clear();
            Random.s_random = new System.Random(1);
        }
    }

    public static class Time
    {
        public static float time;
        public static float timeScale = 1;
        /// <summary>
        /// Every frame lasts exactly 0.02 s scaled by timeScale, whereas Unity's deltaTime is the
        /// measured length of each frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f * timeScale; } }
    }

    public static class Screen
    {
        public static int width = 800, height = 400;
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public static class Input
    {
        // Held by the example and tests: keys and the left button count for the next frame only.
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool mouseDown;
        public static int touchCount;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        /// <summary>
        /// An axis gives exactly the value set in axes, with no smoothing or clamping, and an unset
        /// name gives 0, whereas Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            axes.TryGetValue(axisName, out value);
            return value;
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static bool isEditor;
        public static string loadedLevelName;
        // What builds each level's scene, by name, set by the example and tests.
        public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
        internal static LogCallback s_logCallback;

        public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }

        public static void LoadLevel(string name)
        {
            foreach (GameObject go in Engine.s_objects.ToArray())
                if (!go.m_keep && go.transform.parent == null)
                    Object.Destroy(go);
            loadedLevelName = name;
            levels[name]();
            // The index sent is the name's place in registration order, not a build-settings index
            // as in Unity.
            int index = levels.Keys.ToList().IndexOf(name);
            foreach (GameObject go in Engine.s_objects.ToArray())
                if (go.activeInHierarchy)
                    go.Send("OnLevelWasLoaded", index);
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(object message, LogType type)
        {
            if (Application.s_logCallback != null)
                Application.s_logCallback(message.ToString(), new StackTrace(2).ToString(), type);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Gives any camera found, whereas Unity gives the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // An orthographic camera looking down its z axis.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float height = 2 * orthographicSize, width = height * pixelWidth / pixelHeight;
            Vector3 at = transform.position;
            return new Vector3(at.x + (position.x / pixelWidth - 0.5f) * width, at.y + (position.y / pixelHeight - 0.5f) * height, at.z + position.z);
        }
    }

    public class Renderer : Component
    {
        public Bounds bounds;
    }

    public class SpriteRenderer : Renderer
    {
    }

    // A blank placeholder: no art is drawn.
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    // A sphere round its object's position.
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();

        // Moves rigidbodies by their velocity and sends OnTriggerEnter when one enters a trigger.
        internal static void Step()
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody body in bodies)
                body.transform.position += body.velocity * 0.02f;
            Collider[] triggers = Object.FindObjectsOfType<Collider>().Where(c => c.isTrigger).ToArray();
            foreach (Rigidbody body in bodies) {
                Collider own = body.GetComponent<Collider>();
                if (own == null)
                    continue;
                foreach (Collider trigger in triggers) {
                    bool touching = Vector3.Distance(own.transform.position, trigger.transform.position) < own.radius + trigger.radius;
                    if (!touching)
                        s_contacts.Remove((own, trigger));
                    else if (s_contacts.Add((own, trigger))) {
                        // Only OnTriggerEnter is sent and bodies never collide, whereas Unity also
                        // sends OnTriggerStay and OnTriggerExit.
                        own.gameObject.Send("OnTriggerEnter", trigger);
                        trigger.gameObject.Send("OnTriggerEnter", own);
                    }
                }
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        // Against non-trigger colliders on the mask's layers; the nearest hit is given.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = Mathf.Infinity };
            direction = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Vector3 toCentre = c.transform.position - origin;
                float along = Vector3.Dot(toCentre, direction);
                float inside = c.radius * c.radius - (Vector3.Dot(toCentre, toCentre) - along * along);
                float distance = along - (float)Math.Sqrt(Math.Max(inside, 0));
                if (inside >= 0 && distance >= 0 && distance <= maxDistance && distance < hitInfo.distance)
                    hitInfo.distance = distance;
            }
            return hitInfo.distance <= maxDistance;
        }
    }
}
