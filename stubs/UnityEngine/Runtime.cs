// Stand-in for Unity's runtime services the scripts call: Time, Input (set by the host for each frame),
// Cursor, Debug, PlayerPrefs (in memory), LayerMask, Resources (prefabs the host registers), coroutine
// yields, and the plain components Camera, AudioSource, AudioClip, Sprite, ParticleSystem, CanvasGroup.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        static double clock;
        public static int frameCount { get; private set; }
        public static float time => (float)clock;
        // Fixed, so that runs repeat exactly; inside FixedUpdate it is the fixed step, as in Unity.
        public static float deltaTime => Engine.InFixedStep ? fixedDeltaTime : 1f / 60f;
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// The clock is frameCount/60, so it moves exactly 1/60 second each frame however long the
        /// frame takes, unlike Unity, where Time.time follows real elapsed time.
        /// </summary>
        internal static void Advance() { frameCount++; clock = frameCount / 60.0; }
        internal static void Reset() { frameCount = 0; clock = 0; }
    }

    public enum KeyCode { Tab, Escape, Alpha1, Alpha2, Alpha3, Alpha4, F, G, L, P, Q, LeftShift, LeftControl, LeftAlt, Mouse0, Mouse1 }

    /// <summary>The host holds controls (KeyCode names, button names) and sets axes; Down and Up are the
    /// edges between two frames.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static HashSet<string> now = new HashSet<string>(), before = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void Hold(string control, bool down) { if (down) held.Add(control); else held.Remove(control); }
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void NextFrame() { before = now; now = new HashSet<string>(held); }
        internal static void Reset() { held.Clear(); now.Clear(); before.Clear(); axes.Clear(); }

        static bool Down(string c) => now.Contains(c) && !before.Contains(c);
        static bool Up(string c) => !now.Contains(c) && before.Contains(c);

        public static bool GetKey(KeyCode key) => now.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => Down(key.ToString());
        public static bool GetKeyUp(KeyCode key) => Up(key.ToString());
        public static bool GetButton(string name) => now.Contains(name);
        public static bool GetButtonDown(string name) => Down(name);
        public static bool GetButtonUp(string name) => Up(name);
        public static bool GetMouseButtonDown(int button) => Down("Mouse" + button);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        /// <summary>
        /// Gives the same value as GetAxis here; in Unity, GetAxis smooths keyboard axes and only
        /// GetAxisRaw returns the unsmoothed value.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        internal static void Reset() { visible = true; lockState = CursorLockMode.None; }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Engine.Write("Warning: " + message, false);
        public static void LogError(object message) => Engine.Write("Error: " + message, true);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values last only while the process runs, unlike Unity, which saves them to disk between
        /// sessions.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static string GetString(string key) => values.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    [System.Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
        public static int NameToLayer(string layerName) => System.Array.IndexOf(Engine.Layers, layerName);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Puts an asset in the Resources folder; a GameObject becomes a prefab: never active, never updated.</summary>
        public static void Register(Object asset)
        {
            if (asset is GameObject go) Engine.MarkPrefab(go);
            assets[asset.name] = asset;
        }

        /// <summary>
        /// Looks up by the asset's name, not by a folder path; Unity resolves the path relative to
        /// a Resources folder.
        /// </summary>
        public static Object Load(string path) => assets.TryGetValue(path, out var a) ? a : null;

        public static T Load<T>(string path) where T : Object
        {
            var a = Load(path);
            return a as T ?? (a as GameObject)?.GetComponent<T>();
        }

        internal static void Reset() => assets.Clear();
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public class Sprite : Object
    {
        /// <summary>A blank placeholder for the art.</summary>
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        /// <summary>A silent placeholder for the sound.</summary>
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The last clip played (nothing is heard).</summary>
        public AudioClip LastPlayed { get; private set; }
        public void PlayOneShot(AudioClip clip) => LastPlayed = clip;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing sets isPlaying back to false, whereas in Unity a non-looping system stops
        /// playing once its duration and particles have run out.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] bool m_BlocksRaycasts = true;
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f, m_OrthographicSize = 5f, m_FarClipPlane = 1000f;
        [SerializeField] bool m_Orthographic;
        [SerializeField] int m_CullingMask = -1;

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => Engine.Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }
}
