// Stand-in for Unity's services and built-in components: Time, Input, Application, PlayerPrefs, Debug, Camera, 2D physics, UI, events, SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float time => Engine.time;
    }

    public static class Input
    {
        static bool held;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static void SetMouse(bool held, Vector3 position) { Input.held = held; mousePosition = position; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 600 by 1000 pixels, while Unity reports the real screen or window size.
        /// </summary>
        public static int width => 600;
        public static int height => 1000;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        static string path;
        /// <summary>
        /// Always reports LinuxPlayer, while Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath
        {
            get => path ?? (Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is { Length: > 0 } p ? p
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "tank-battle"));
            set => path = value;
        }
    }

    // Stored as key=value lines; every Get reads the file, every Set rewrites it.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, string> Read()
        {
            var d = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (var l in File.ReadAllLines(FilePath)) { int i = l.IndexOf('='); if (i > 0) d[l[..i]] = l[(i + 1)..]; }
            return d;
        }
        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value)
        {
            var d = Read();
            d[key] = value.ToString(CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, d.Select(kv => kv.Key + "=" + kv.Value));
        }
        /// <summary>
        /// Empty here because SetInt already rewrites the file on every call; in Unity, Save is
        /// what writes changed prefs to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Debug
    {
        static string S(object m) => m?.ToString() ?? "Null";
        public static void Log(object message) => Console.Out.WriteLine(S(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Player", "Enemy" };
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
    }

    // Orthographic: 600x1000 px screen, orthographicSize 5 gives 100 px a world unit.
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public static Camera main => Engine.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c is not null && c.enabled);
        float Ppu => Screen.height / (2 * orthographicSize);
        /// <summary>
        /// The orthographic field is never read, so this mapping stays orthographic even when it is
        /// false, while Unity uses a perspective projection for a non-orthographic camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation * new Vector3((p.x - Screen.width / 2f) / Ppu, (p.y - Screen.height / 2f) / Ppu, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
    }

    public class Light : Behaviour { public float intensity = 1; }
    public class AudioListener : Behaviour { }
    public class Canvas : Behaviour { }
    public class Renderer : Component { public bool enabled { get; set; } = true; }
    public class SpriteRenderer : Renderer { }
    public class Rigidbody2D : Component { }
    public class Collider2D : Behaviour { }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    // collision and beamLength are stand-in extras: a colliding system is a beam along transform.right.
    public class ParticleSystem : Component
    {
        public float startRotation;
        public bool collision;
        public float beamLength = 10;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public abstract class UnityEventBase { }
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = ""; }
    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new();
        public class ButtonClickedEvent : UnityEvent { }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public class EventSystem : MonoBehaviour { }
    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingLoad = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.CurrentScene };
    }
}
