// Stand-in for the engine (UnityEngine): objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
    public partial class Object
    {
        string n;
        public virtual string name { get => n; set => n = value; }
        public override string ToString() => $"{name} ({GetType().FullName})";
        internal virtual Object Copy() => (Object)MemberwiseClone();
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            if (original is GameObject g) { var c = g.Clone(); c.name = g.name + "(Clone)"; c.transform.SetParent(parent, false); return c as T; }
            if (original is Component k) return Instantiate(k.gameObject, parent).comps[k.gameObject.comps.IndexOf(k)] as T;
            var o = (T)original.Copy(); o.n = original.name + "(Clone)"; return o;
        }
        /// <summary>
        /// The delay t is ignored and removal happens at once, unlike Unity, which destroys after t
        /// seconds and not before the current frame ends. A Transform here takes its whole game
        /// object with it, whereas Unity refuses to destroy a Transform.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is Component c) { if (c is Transform) obj = c.gameObject; else { c.gameObject.comps.Remove(c); return; } }
            if (obj is GameObject g) { g.transform.SetParent(null, false); g.Remove(); }
        }
    }
    public partial class GameObject
    {
        public static List<GameObject> all = new List<GameObject>();
        public List<Component> comps = new List<Component>();
        public Transform transform;
        public bool activeSelf = true;
        public int layer;
        public GameObject(string name = "GameObject") { this.name = name; all.Add(this); Attach(transform = new Transform()); }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes; Unity would also call OnEnable or OnDisable on the affected
        /// components.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public Component Attach(Component c) { c.go = this; comps.Add(c); return c; }
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        internal void Remove() { all.Remove(this); foreach (Transform t in transform.children.ToArray()) t.gameObject.Remove(); }
        internal GameObject Clone()
        {
            var g = new GameObject(name) { activeSelf = activeSelf, layer = layer };
            g.transform.localPosition = transform.localPosition; g.transform.localRotation = transform.localRotation;
            foreach (var c in comps) if (!(c is Transform)) g.Attach((Component)c.Copy());
            foreach (var t in transform.children) t.gameObject.Clone().transform.SetParent(g.transform, false);
            return g;
        }
        IEnumerable<Component> Tree(bool inactive) => inactive || activeSelf ? comps.Concat(transform.children.ToArray().SelectMany(t => t.gameObject.Tree(inactive))) : Enumerable.Empty<Component>();
        IEnumerable<Component> Up() => transform.parent == null ? comps : comps.Concat(transform.parent.gameObject.Up());
        public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public bool TryGetComponent(Type type, out Component component) => (component = GetComponent(type)) != null;
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).OfType<T>().ToArray();
        public Component GetComponentInParent(Type type, bool includeInactive = false) => Up().FirstOrDefault(c => type.IsInstanceOfType(c) && (includeInactive || c.gameObject.activeInHierarchy));
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
    }
    public partial class Component
    {
        public GameObject go;
        /// <summary>
        /// A component made with new gets a fresh game object named after its type on first access,
        /// whereas in Unity a component exists only on a game object.
        /// </summary>
        public GameObject gameObject { get { if (go == null) { var g = new GameObject(GetType().Name); if (this is Transform t) { g.comps[0] = t; g.transform = t; go = g; } else g.Attach(this); } return go; } }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool TryGetComponent(Type type, out Component component) => gameObject.TryGetComponent(type, out component);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentInChildren(type, includeInactive);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => gameObject.GetComponentInParent(type, includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
    }
    public partial class Transform : IEnumerable
    {
        Transform p;
        public List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get => p; set => SetParent(value); }
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 wp = position; Quaternion wr = rotation;
            p?.children.Remove(this); p = parent; p?.children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n) { Transform t = this; foreach (var s in n.Split('/')) if ((t = t.children.FirstOrDefault(c => c.name == s)) == null) break; return t; }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public Vector3 position { get => p == null ? localPosition : p.TransformPoint(localPosition); set => localPosition = p == null ? value : p.InverseTransformPoint(value); }
        public Quaternion rotation { get => p == null ? localRotation : p.rotation * localRotation; set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        public Vector3 forward => rotation * Vector3.forward;
        /// <summary>
        /// No scale is kept, so points move only by rotation and offset, unlike Unity, whose
        /// TransformPoint also applies scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 v) => position + rotation * v;
        public Vector3 InverseTransformPoint(Vector3 v) => Quaternion.Inverse(rotation) * (v - position);
    }
}
