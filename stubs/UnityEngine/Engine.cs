// Stands in for the Unity engine: the frame loop, scenes and input that the host drives.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Call
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float rate;

            /// <summary>Its behaviour or the behaviour's object is destroyed.</summary>
            public bool Dead { get { return target.destroyed || target.gameObject.destroyed; } }
        }

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static int templateDepth;
        internal static string levelToLoad;

        /// <summary>What the frames did: "scene: name", "sound: clip" and "open: url" lines.</summary>
        public static readonly List<string> Output = new List<string>();
        public static string SceneName { get; private set; }
        /// <summary>The exceptions that scripts threw, logged as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Every live object, in the order it was made.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

        public static void Register(string sceneName, Action build) { scenes[sceneName] = build; }

        /// <summary>Objects made inside are templates, as Unity's prefabs are: they never run, and Instantiate copies them.</summary>
        public static GameObject Template(Func<GameObject> make)
        {
            templateDepth++;
            try { return make(); }
            finally { templateDepth--; }
        }

        /// <summary>Starts afresh: every object goes, even those kept across loads, and the scene is loaded.</summary>
        public static void Boot(string sceneName)
        {
            foreach (GameObject o in objects.ToList()) Kill(o);
            objects.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Output.Clear();
            Exceptions.Clear();
            Input.Clear();
            Load(sceneName);
            EndFrame();
        }

        static void Load(string sceneName)
        {
            foreach (GameObject o in objects.ToList())
                if (!Root(o).keepOnLoad) Kill(o);
            objects.RemoveAll(o => o.destroyed);
            invokes.RemoveAll(c => c.Dead);
            SceneName = sceneName;
            Output.Add("scene: " + sceneName);
            // An unregistered name builds nothing, so after the old objects are killed an empty
            // scene is left under that name. Unity instead logs an error and keeps the current
            // scene.
            if (scenes.TryGetValue(sceneName, out Action build)) build();
            else Debug.LogError("Level '" + sceneName + "' is not registered; an empty scene is loaded.");
            foreach (GameObject o in objects.ToList())
                if (o.transform.parent == null) Wake(o);
        }

        static GameObject Root(GameObject o)
        {
            while (o.transform.parent != null) o = o.transform.parent.gameObject;
            return o;
        }

        /// <summary>Awake, once, for every behaviour of the object and its children.</summary>
        internal static void Wake(GameObject o)
        {
            if (!o.awake)
            {
                o.awake = true;
                foreach (Component c in o.components.ToList())
                {
                    if (c is MonoBehaviour b) b.Send("Awake");
                    else c.Live();
                }
            }
            foreach (Transform child in o.transform.children.ToList()) Wake(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();
        }

        /// <summary>One frame: input messages, Start, Update, due invokes, velocity, then destroys and a scene load.</summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours()) b.Send("Update");
            foreach (Call call in invokes.Where(c => c.due <= Time.time).OrderBy(c => c.due).ToList())
            {
                if (call.Dead || !invokes.Contains(call)) continue;
                if (call.rate > 0) call.due += call.rate;
                else invokes.Remove(call);
                call.target.Send(call.method);
            }
            // Bodies move only by their velocity, with no gravity or collisions. A dynamic
            // Rigidbody2D in Unity also falls under gravity.
            foreach (Rigidbody2D body in Objects.Select(o => o.GetComponent<Rigidbody2D>()).Where(r => r != null))
                body.transform.position = body.transform.position + new Vector3(body.velocity.x * Time.deltaTime, body.velocity.y * Time.deltaTime);
            Input.EndFrame();
            EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Frame();
        }

        static void EndFrame()
        {
            while (destroyQueue.Count > 0 || levelToLoad != null)
            {
                foreach (Object o in destroyQueue.ToList())
                {
                    destroyQueue.Remove(o);
                    if (o is GameObject go) Kill(go);
                    else if (o is Component c && c.owner != null)
                    {
                        c.destroyed = true;
                        c.owner.components.Remove(c);
                    }
                }
                objects.RemoveAll(o => o.destroyed);
                invokes.RemoveAll(c => c.Dead);
                if (levelToLoad != null)
                {
                    string next = levelToLoad;
                    levelToLoad = null;
                    Load(next);
                }
            }
        }

        /// <summary>
        /// Killed behaviours get no OnDisable or OnDestroy message here, though Unity sends both.
        /// </summary>
        static void Kill(GameObject o)
        {
            o.destroyed = true;
            foreach (Component c in o.components) c.destroyed = true;
            foreach (Transform child in o.transform.children) Kill(child.gameObject);
        }

        public static void MouseDown(Vector2 point) { Input.Queue(point, down: true); }
        public static void MouseMove(Vector2 point) { Input.Queue(point); }
        public static void MouseUp(Vector2 point) { Input.Queue(point, up: true); }
        public static void KeyDown(KeyCode key) { Input.pendingKeys.Add(key); }

        /// <summary>OnMouseDown, OnMouseExit and OnMouseUpAsButton, as Unity sends them.</summary>
        internal static GameObject Under(Vector2 point)
        {
            // When boxes overlap, the most recently made object under the point wins. Unity picks
            // the object by a raycast from the camera instead.
            return Objects.LastOrDefault(o => o.GetComponent<BoxCollider2D>() != null && o.GetComponent<BoxCollider2D>().Holds(point));
        }

        internal static void SendMessage(GameObject o, string method)
        {
            if (o == null) return;
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList()) b.Send(method);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly one sixtieth of a second, so Run(1) makes Math.Round(1 /
        /// (1/60f)) = 60 frames. In Unity, deltaTime follows the real frame time.
        /// </summary>
        public static float deltaTime { get { return 1 / 60f; } }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Only these four keys exist here, unlike Unity's full KeyCode set.
    /// </summary>
    public enum KeyCode { None, M, N, R }

    public static class Input
    {
        static bool pendingDown, pendingUp, moved, down, up;
        static Vector3 position;
        static GameObject pressed, hovered;
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return position; } }
        /// <summary>
        /// Only button 0 is tracked, so any other button always gives false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        internal static void Queue(Vector2 point, bool down = false, bool up = false)
        {
            position = point;
            moved = true;
            pendingDown |= down;
            pendingUp |= up;
        }

        internal static void Clear()
        {
            pendingDown = pendingUp = moved = down = up = false;
            pressed = hovered = null;
            pendingKeys.Clear();
            keys.Clear();
        }

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            keys.UnionWith(pendingKeys);
            pendingDown = pendingUp = false;
            pendingKeys.Clear();
            if (!moved) return;
            moved = false;
            GameObject under = Engine.Under(position);
            if (hovered != null && hovered != under) Engine.SendMessage(hovered, "OnMouseExit");
            hovered = under;
            if (down)
            {
                pressed = under;
                Engine.SendMessage(pressed, "OnMouseDown");
            }
            if (up)
            {
                if (pressed != null && pressed == under) Engine.SendMessage(pressed, "OnMouseUpAsButton");
                pressed = null;
            }
        }

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
        }
    }

    public static class Application
    {
        /// <summary>The level loads at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.levelToLoad = name; }

        /// <summary>Instead of a browser: the address is told to the host.</summary>
        public static void OpenURL(string url) { Engine.Output.Add("open: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }
}
