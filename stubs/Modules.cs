// Stand-in for the Unity engine's modules that the game's scripts call: Time, Input, Screen,
// Camera, Physics2D, rendering (which draws nothing), Application and SceneManager.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>
        /// The fixed frame step times timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Alpha0 = 48,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        Alpha5,
        Alpha6,
        Alpha7,
        Alpha8,
        Alpha9,
        Q = 113
    }

    /// <summary>
    /// Keys and buttons the host holds down for one frame.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> buttons = new HashSet<int>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
    }

    public static class Screen
    {
        public static int width => 1000;
        public static int height => 1000;
    }

    /// <summary>
    /// An orthographic camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(
                centre.x + (point.x - Screen.width / 2f) * unitsPerPixel,
                centre.y + (point.y - Screen.height / 2f) * unitsPerPixel,
                centre.z + point.z);
        }
    }

    public class Collider2D : Behaviour { }

    /// <summary>
    /// A box of size, centred on its object.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Boxes at angle 0 only.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) =>
            Colliders(layerMask).FirstOrDefault(c =>
                System.Math.Abs(c.transform.position.x - point.x) * 2 < c.size.x + size.x &&
                System.Math.Abs(c.transform.position.y - point.y) * 2 < c.size.y + size.y);

        /// <summary>
        /// Only the zero-length ray the game uses: the collider that contains the point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            new RaycastHit2D { collider = OverlapBox(origin, Vector2.zero, 0, layerMask) };

        static IEnumerable<BoxCollider2D> Colliders(int layerMask) =>
            Host.Live<BoxCollider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>
    /// Draws nothing; keeps its color.
    /// </summary>
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    /// <summary>
    /// Plays nothing; keeps its parameters.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public static class Application
    {
        internal static bool quitting;

        public static void Quit() => quitting = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the frame; the name must be registered by the host.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
    }
}
