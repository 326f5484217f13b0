// Stand-in for what the Unity player does around the game's scripts: the scenes, the frame loop,
// the player's input, prefabs and the editor's setting of serialized fields. Only the host
// (example/) and the tests call its public members.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// The frame step in seconds, before timeScale.
        /// </summary>
        public const float Step = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        static bool building;
        internal static int frame;
        internal static double time;

        public static string Scene { get; private set; }
        public static bool QuitRequested => Application.quitting;

        public static void Register(string scene, Action build) => scenes[scene] = build;

        /// <summary>
        /// Starts the game afresh in scene.
        /// </summary>
        public static void Start(string scene)
        {
            Time.timeScale = 1;
            Application.quitting = false;
            RequestScene(scene);
            Load();
        }

        internal static void RequestScene(string scene)
        {
            if (!scenes.ContainsKey(scene)) throw new ArgumentException($"Scene '{scene}' is not registered");
            pendingScene = scene;
        }

        /// <summary>
        /// Destroys every scene object and builds the pending scene; its components get Awake once
        /// the builder has set their values.
        /// </summary>
        static void Load()
        {
            foreach (var o in SceneObjects(false).ToList())
                o.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            Scene = pendingScene;
            pendingScene = null;
            building = true;
            try
            {
                scenes[Scene]();
            }
            finally
            {
                building = false;
            }
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList())
                Wake(root);
        }

        /// <summary>
        /// A prefab: an asset outside the scene, never updated nor found, only cloned.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        /// <summary>
        /// Sets a field by name, private [SerializeField] ones too, as the editor does.
        /// </summary>
        public static void Set(object target, string field, object value) =>
            (target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new MissingFieldException(target.GetType().Name, field)).SetValue(target, value);

        /// <summary>
        /// The active object of the scene named name, or null.
        /// </summary>
        public static GameObject Find(string name) => SceneObjects().FirstOrDefault(o => o.name == name);

        public static IEnumerable<GameObject> SceneObjects(bool activeOnly = true) =>
            objects.Where(o => o && !o.IsAsset && (!activeOnly || o.activeInHierarchy));

        internal static IEnumerable<T> Live<T>() where T : Behaviour =>
            SceneObjects().SelectMany(o => o.components.OfType<T>()).Where(b => b.enabled);

        internal static void Wake(GameObject go)
        {
            if (building || !go || !go.activeInHierarchy || go.IsAsset) return;
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            foreach (var child in go.transform.children.ToList())
                Wake(child.gameObject);
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / Step); i > 0 && !QuitRequested; i--)
                Frame();
        }

        /// <summary>
        /// One frame: Start for new behaviours, Update, coroutines whose wait is over, the destroyed
        /// objects removed, then a pending scene load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = Step * Time.timeScale;
            time += Time.deltaTime;
            var behaviours = Live<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started && Runs(b)).ToList())
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.started && Runs(b)))
                behaviour.Send("Update");
            foreach (var coroutine in coroutines.ToList())
                if (!coroutine.done && coroutine.owner && coroutine.Ready)
                    coroutine.Resume();
            coroutines.RemoveAll(c => c.done || !c.owner);
            for (int i = 0; i < doomed.Count; i++)
                Kill(doomed[i]);
            doomed.Clear();
            if (pendingScene != null) Load();
            Input.keys.Clear();
            Input.buttons.Clear();
            EventSystem.pointerOverUi = false;
        }

        static bool Runs(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static void Kill(Object obj)
        {
            if (obj is Component component)
                component.gameObject.components.Remove(component);
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList())
                    Kill(child.gameObject);
                go.transform.parent = null;
                objects.Remove(go);
            }
            obj.destroyed = true;
        }

        public static void Point(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        /// <summary>
        /// Holds key down for one frame.
        /// </summary>
        public static void Press(KeyCode key)
        {
            Input.keys.Add(key);
            Frame();
        }

        /// <summary>
        /// Holds a mouse button down for one frame, over the UI or not.
        /// </summary>
        public static void Click(int button, bool overUi = false)
        {
            Input.buttons.Add(button);
            EventSystem.pointerOverUi = overUi;
            Frame();
        }

        /// <summary>
        /// A left press over the active button named name, then its onClick on release; false when
        /// there is no such button.
        /// </summary>
        public static bool PressButton(string name)
        {
            var button = Find(name)?.GetComponent<Button>();
            if (button == null) return false;
            Click(0, true);
            button.onClick.Invoke();
            Frame();
            return true;
        }
    }
}
