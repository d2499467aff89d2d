// Stand-in for the engine (UnityEngine): type skeleton; members live in the other files of this folder.
using System;
namespace UnityEngine.Scripting { public class PreserveAttribute : Attribute {} }
namespace UnityEngine.Networking { public partial class UnityWebRequest : IDisposable { public void Dispose() {} } public partial class UnityWebRequestMultimedia {} public partial class DownloadHandlerAudioClip {} }
namespace UnityEngine
{
    public class SerializeFieldAttribute : Attribute {}
    /// <summary>
    /// The type argument is dropped, and AddComponent here never adds the required component, as
    /// Unity does.
    /// </summary>
    public class RequireComponentAttribute : Attribute { public RequireComponentAttribute(Type t) {} }
    public partial class Object {}
    public partial class Component : Object {}
    public partial class Transform : Component {}
    public partial class Behaviour : Component {}
    public partial class MonoBehaviour : Behaviour {}
    public partial class GameObject : Object {}
    public partial class Collider : Component {}
    public partial class Renderer : Component {}
    public partial class LineRenderer : Renderer {}
    public partial class Light : Behaviour {}
    public partial class AudioClip : Object {}
    public partial struct Vector2 {}
    public partial struct Vector3 {}
    public partial struct Quaternion {}
    public partial struct Color {}
    public enum AudioType { UNKNOWN, ACC, AIFF, IT, MOD, MPEG, OGGVORBIS, S3M, WAV, XM, XMA, VAG, AUDIOQUEUE }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
}
