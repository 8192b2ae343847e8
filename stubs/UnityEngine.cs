// Stand-in for the Unity engine's core (UnityEngine): objects, GameObject/Transform hierarchy,
// components, MonoBehaviour lifecycle and coroutines, PlayerPrefs, Time, Input, Camera, Screen,
// Application, Debug, renderers, colliders and other plain data holders. The frame loop, scene
// loading and input that drive these live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public string name { get { return _name ?? ""; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) StandIn.Engine.QueueDestroy(obj, t); }

        public static T Instantiate<T>(T original) where T : Object { return StandIn.Engine.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return StandIn.Engine.Clone(original, null, parent); }
        /// <summary>
        /// The rotation argument is ignored here; Unity applies it to the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return StandIn.Engine.Clone(original, position, null); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return StandIn.Engine.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => typeof(T) == typeof(GameObject) ? new Object[] { g } : g.components.Cast<Object>())
                .OfType<T>().Where(o => !(o is Behaviour) || ((Behaviour)(object)o).enabled).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal Transform _transform;
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool isPrefab;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every transform is a RectTransform here, so that a UI script's RectTransform is its own transform.
            _transform = new RectTransform();
            _transform.go = this;
            components.Add(_transform);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isPrefab || !activeSelf) return false;
                Transform p = _transform.parent;
                return p == null ? StandIn.Engine.IsSceneRoot(this) : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) StandIn.Engine.Activated(this);
            else if (was && !now) StandIn.Engine.Deactivated(this);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        internal Component GetComponent(Type t)
        {
            foreach (var c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            // A missing component of a blankable type is added and returned here, where Unity's
            // GetComponent returns null.
            if (StandIn.Engine.IsBlankable(t)) return AddComponent(t);
            return null;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        internal Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) { return StandIn.Engine.Find(name); }
        public void SendMessage(string methodName) { StandIn.Engine.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { StandIn.Engine.SendMessage(this, methodName, value, true); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go._transform; } }
        public new string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        /// <summary>Blank placeholders made for a script's unset fields: they hang under the owner for
        /// visibility but are not counted by childCount or GetChild.</summary>
        internal List<Transform> extras = new List<Transform>();
        Vector3 _localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }
        public void SetParent(Transform p)
        {
            // Only the world position is kept across the reparent; Unity's SetParent also keeps
            // world rotation and scale.
            Vector3 world = position;
            StandIn.Engine.Reparent(this, p, false);
            position = world;
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0) throw new UnityException("Transform child out of bounds");
            // An index past the last child makes new children named ChildN until it exists, where
            // Unity throws an out-of-bounds exception.
            while (children.Count <= index)
            {
                var g = new GameObject("Child" + children.Count);
                g.isPrefab = go.isPrefab;
                StandIn.Engine.Reparent(g._transform, this, false);
            }
            return children[index];
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                if (_parent != null) { var p = _parent.lossyScale; s = new Vector3(s.x * p.x, s.y * p.y, s.z * p.z); }
                return s;
            }
        }
        /// <summary>
        /// Rotation is ignored here: only each level's scale and offset are applied, while Unity's
        /// TransformPoint also rotates.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z) + _localPosition;
            return _parent == null ? local : _parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            p = p - _localPosition;
            // A zero scale axis gives 0 here, and rotation is not undone, unlike Unity's
            // InverseTransformPoint.
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        internal string Path()
        {
            return _parent == null ? go.name : _parent.Path() + "/" + go.name;
        }
    }

    public class RectTransform : Transform { }

    public class UnityException : Exception { public UnityException(string m) : base(m) { } }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (value && this is MonoBehaviour && go != null && go.activeInHierarchy) StandIn.Engine.Enabled((MonoBehaviour)(object)this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) { return StandIn.Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public void StopAllCoroutines() { StandIn.Engine.StopCoroutines(this); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal Coroutine waitFor;
        internal bool stopped, done;
        internal long lastFrame;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }

    public static class Debug
    {
        public static void Log(object message) { StandIn.Engine.Output(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { StandIn.Engine.Error(message == null ? "Null" : message.ToString()); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Starts at a fixed 1280 by 720 rather than the real display size that Unity reports.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown = 42 }

    public static class Application
    {
        internal static SystemLanguage? language;
        /// <summary>The language of the process's culture (LC_ALL, LC_MESSAGES or LANG): vi, id, or else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                if (language.HasValue) return language.Value;
                string l = null;
                foreach (var v in new[] { "LC_ALL", "LC_MESSAGES", "LANG" })
                {
                    l = Environment.GetEnvironmentVariable(v);
                    if (!string.IsNullOrEmpty(l)) break;
                }
                if (string.IsNullOrEmpty(l)) l = System.Globalization.CultureInfo.CurrentUICulture.Name;
                l = l.ToLowerInvariant();
                language = l.StartsWith("vi") ? SystemLanguage.Vietnamese : l.StartsWith("id") ? SystemLanguage.Indonesian : SystemLanguage.English;
                return language.Value;
            }
        }
        public static void LoadLevel(int index) { StandIn.Engine.RequestLoad(index); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the life of the process, and Save does nothing,
        /// unlike Unity, which writes them to persistent storage.
        /// </summary>
        internal static Dictionary<string, object> store = new Dictionary<string, object>();
        public static bool HasKey(string key) { return store.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return store.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return store.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return store.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { store[key] = value; }
        public static void SetFloat(string key, float value) { store[key] = value; }
        public static void SetString(string key, string value) { store[key] = value ?? ""; }
        public static void DeleteKey(string key) { store.Remove(key); }
        public static void DeleteAll() { store.Clear(); }
        public static void Save() { }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main
        {
            get
            {
                // Found by the name "Main Camera", not by the MainCamera tag that Unity uses;
                // failing that, the first camera FindObjectOfType gives.
                var g = StandIn.Engine.Find("Main Camera");
                if (g != null) return g.GetComponent<Camera>();
                return FindObjectOfType<Camera>();
            }
        }
        /// <summary>Screen points are world points in the stand-in.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Sprite : Object { }
    /// <summary>
    /// Any name gives a new shader here, where Unity returns null for a shader it cannot find.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
    public class Material : Object
    {
        public Color color = Color.white;
        /// <summary>
        /// The shader argument is ignored.
        /// </summary>
        public Material(Shader shader) { }
    }
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        internal int[] indices = new int[0];
        internal MeshTopology topology;
        /// <summary>
        /// The submesh argument is ignored in both methods, so one index list is kept, where Unity
        /// keeps one per submesh.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { this.indices = indices; this.topology = topology; }
        public int[] GetIndices(int submesh) { return indices; }
    }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material = new Material(null);
        public bool enabled = true;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        public string state = "";
        /// <summary>What a clip shows, as the data gives it: "State>child/path" scales that child to one when
        /// the state plays (the curves and art are not here).</summary>
        public string[] clips = new string[0];
        /// <summary>
        /// The layer and normalizedTime arguments are ignored.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            foreach (var c in clips)
            {
                var p = c.Split('>');
                if (p[0] != stateName) continue;
                var g = p[1] == "." ? gameObject : StandIn.Engine.Descend(gameObject, ("." + "/" + p[1]).Split('/'), 1, false);
                if (g != null) g.transform.localScale = Vector3.one;
            }
        }
    }

    public class Collider2D : Behaviour { }
    public class PolygonCollider2D : Collider2D { }
    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }

    public class Canvas : Behaviour { public int sortingOrder; }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { StandIn.Engine.RequestLoad(sceneBuildIndex); }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        /// <summary>The clips played, in order: the stand-in has no sound device.</summary>
        public readonly System.Collections.Generic.List<AudioClip> played = new System.Collections.Generic.List<AudioClip>();
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }
}
