// Stand-in for the engine (UnityEngine): behaviours, colliders, renderers, lights, particles, physics, audio, application.
using System;
using System.Collections;
using System.IO;
namespace UnityEngine
{
    public partial class Behaviour { public bool enabled = true; }
    public class Coroutine {}
    public class WaitForSeconds { public WaitForSeconds(float seconds) {} }
    public partial class MonoBehaviour
    {
        public static void RunCoroutine(IEnumerator routine) { while (routine.MoveNext()) if (routine.Current is IEnumerator inner) RunCoroutine(inner); }
        /// <summary>
        /// Runs the whole coroutine to completion at once, inside this call, stepping into any
        /// nested IEnumerator it yields. Yielded waits such as WaitForSeconds cause no delay, and
        /// the seconds value is discarded. Unity instead resumes a coroutine across later frames
        /// after each yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { RunCoroutine(routine); return new Coroutine(); }
    }
    public partial class Collider
    {
        public bool enabled = true;
        public Vector3 center, size = Vector3.one;
        /// <summary>
        /// Builds an axis-aligned box from the transformed center and the raw size, ignoring the
        /// transform's rotation and scale. Unity's collider bounds follow the collider's actual
        /// oriented, scaled shape.
        /// </summary>
        public Bounds bounds => new Bounds(transform.TransformPoint(center), size);
    }
    public class BoxCollider : Collider {}
    public class Material : Object { public Color color = Color.white; }
    public partial class Renderer
    {
        public bool enabled = true;
        public Material[] materials = { new Material() };
        public Material material { get => materials[0]; set => materials[0] = value; }
        internal override Object Copy() { var r = (Renderer)base.Copy(); r.materials = Array.ConvertAll(materials, m => (Material)m.Copy()); return r; }
    }
    public class MeshRenderer : Renderer {}
    public partial class LineRenderer
    {
        public Vector3[] positions = new Vector3[2];
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }
    public enum LightType { Spot, Directional, Point, Rectangle, Disc }
    public enum LightShadows { None, Hard, Soft }
    public partial class Light { public LightType type = LightType.Point; public LightShadows shadows; public Color color = Color.white; public float range = 10f, intensity = 1f, spotAngle = 30f; }
    public class WindZone : Component {}
    public class Texture2D : Object {}
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public class ParticleSystem : Component
    {
        public ParticleSystemSimulationSpace simulationSpace;
        public MinMaxGradient startColor = Color.white;
        public MainModule main => new MainModule { ps = this };
        public struct MainModule
        {
            public ParticleSystem ps;
            public ParticleSystemSimulationSpace simulationSpace { get => ps.simulationSpace; set => ps.simulationSpace = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color;
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c };
        }
    }
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            var ray = new Ray(origin, direction); hitInfo = default; bool hit = false;
            foreach (var g in GameObject.all.ToArray())
                if (g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                    foreach (var c in g.GetComponents<Collider>())
                        if (c.enabled && !c.bounds.Contains(origin) && c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && (!hit || d < hitInfo.distance))
                        { hit = true; hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c }; }
            return hit;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
    }
    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only raises the quitting event and returns, unlike Unity, where Quit ends the running
        /// player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }
}
namespace UnityEngine.Networking
{
    public partial class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public string url, error;
        public Result result;
        public bool isDone;
        public DownloadHandlerAudioClip downloadHandler;
        /// <summary>
        /// Completes synchronously within this call and returns nothing. It only reads a file at
        /// the given path, so any missing path reports a connection error. Unity's SendWebRequest
        /// returns an asynchronous operation and performs real network requests.
        /// </summary>
        public void SendWebRequest()
        {
            string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            if (File.Exists(path)) { downloadHandler?.Load(path); result = Result.Success; }
            else { result = Result.ConnectionError; error = "Cannot connect to destination host: " + url; }
            isDone = true;
        }
    }
    public partial class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerAudioClip { audioType = audioType } };
    }
    public partial class DownloadHandlerAudioClip
    {
        public AudioType audioType;
        public byte[] data;
        public AudioClip audioClip;
        public void Load(string path) { data = File.ReadAllBytes(path); audioClip = audioType == AudioType.UNKNOWN ? null : new AudioClip { name = Path.GetFileNameWithoutExtension(path) }; }
        public static AudioClip GetContent(UnityWebRequest www) => www.downloadHandler.audioClip;
    }
}
