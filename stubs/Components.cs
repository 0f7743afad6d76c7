// A stand-in for Unity's built-in components, UI, event system, scenes and Standard Assets' image effects,
// not Unity itself: only the members that src/, example/ and tests/ call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    /// <summary>A plain camera: the ray through a screen point runs through world (x, y) along +z.</summary>
    public sealed class Camera : Behaviour
    {
        public static Camera main => Engine.Objects().Where(g => g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 point) => new Ray(new Vector3(point.x, point.y, transform.position.z), Vector3.forward);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    /// <summary>A small box around its object's position.</summary>
    public sealed class BoxCollider : Behaviour
    {
        public float size = 1;
    }

    public static class Physics
    {
        /// <summary>Hits the nearest enabled collider on an active object along a +z ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            var nearest = Engine.Objects().Select(g => g.GetComponent<BoxCollider>())
                .Where(c => c != null && c.enabled && c.transform.position.z >= ray.origin.z
                    && Math.Abs(c.transform.position.x - ray.origin.x) <= c.size / 2
                    && Math.Abs(c.transform.position.y - ray.origin.y) <= c.size / 2)
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            hit = new RaycastHit { transform = nearest?.transform };
            return nearest != null;
        }
    }

    public sealed class MeshRenderer : Behaviour { }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>What was played and at which volume, for the host to show.</summary>
        public static readonly List<(string clip, float volume)> played = new List<(string, float)>();
        public float volume = 1;
        public void PlayOneShot(AudioClip clip) => played.Add((clip.name, volume));
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public sealed class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color color) => colors[name] = color;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : new Color(1, 1, 1);
    }

    public static class RenderSettings
    {
        public static Material skybox = new Material();
    }

    /// <summary>
    /// Stands in for an Animator whose clip has animation events: calls the named methods on its object
    /// at the given seconds after each activation.
    /// </summary>
    public sealed class AnimationEvents : MonoBehaviour
    {
        public List<(float time, string method)> events = new List<(float, string)>();
        float clock;
        int next;

        void OnEnable() { clock = 0; next = 0; }

        void Update()
        {
            clock += Time.deltaTime;
            while (next < events.Count && events[next].time <= clock + 1e-4f) gameObject.SendMessage(events[next++].method);
        }
    }
}

namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        public string text = "";
    }

    public sealed class Image : Behaviour
    {
        float fill = 1;
        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }

    public sealed class Button : Behaviour
    {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public sealed class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() { foreach (var call in listeners.ToList()) call(); }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }
}

namespace UnityEngine.EventSystems
{
    public sealed class EventSystem : MonoBehaviour
    {
        internal static bool pointerOverUI;
        public static EventSystem current { get; private set; }

        void Awake() => current = this;

        /// <summary>True only while the click is a press on a UI button.</summary>
        public bool IsPointerOverGameObject() => pointerOverUI;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active;

        /// <summary>The stand-in's way in for scene files: a builder that makes the scene's objects.</summary>
        public static void Register(string name, Action build) => builders[name] = build;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string name) => Engine.pendingScene = name;
        public static void LoadScene(string name, LoadSceneMode mode) => LoadScene(name);
        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void Build(string name)
        {
            active = name;
            builders[name]();
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Enabled when the camera would render antialiased.</summary>
    public sealed class Antialiasing : UnityEngine.MonoBehaviour { }

    /// <summary>Enabled when the camera would render bloom.</summary>
    public sealed class BloomOptimized : UnityEngine.MonoBehaviour { }
}
