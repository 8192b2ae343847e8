// Host side of the engine stand-in: reads scenes, prefabs and assets from data/ (plain JSON) into
// GameObjects and components, as Unity's player reads its scene files. Scripts' unset fields of
// engine types get blank placeholders. Formats: data/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace StandIn
{
    public class SceneLoader
    {
        readonly string dir;
        readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        readonly Dictionary<string, ScriptableObject> assets = new Dictionary<string, ScriptableObject>();
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        static Dictionary<string, Type> types;
        class Pending { public Component comp; public JsonElement fields; public List<GameObject> roots; }
        readonly List<Pending> pending = new List<Pending>();

        public SceneLoader(string dataDir) { dir = dataDir; PersistentCall.invoke = InvokePersistent; }

        /// <summary>data/sceneN.json, or every data/sceneN/*.json in name order: an array of root objects.</summary>
        public List<GameObject> LoadScene(int index)
        {
            var files = new List<string>();
            string single = Path.Combine(dir, "scene" + index + ".json"), folder = Path.Combine(dir, "scene" + index);
            if (File.Exists(single)) files.Add(single);
            if (Directory.Exists(folder)) files.AddRange(Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal));
            if (files.Count == 0) throw new FileNotFoundException("no scene " + index + " in " + dir);
            var roots = new List<GameObject>();
            foreach (var f in files)
                using (var doc = JsonDocument.Parse(File.ReadAllText(f), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                    foreach (var node in doc.RootElement.EnumerateArray()) roots.Add(Build(node.Clone(), null, false, roots));
            Apply();
            return roots;
        }

        GameObject Build(JsonElement node, Transform parent, bool prefab, List<GameObject> roots)
        {
            var g = new GameObject(Str(node, "name") ?? "GameObject") { isPrefab = prefab };
            JsonElement v;
            if (node.TryGetProperty("active", out v)) g.activeSelf = v.GetBoolean();
            if (node.TryGetProperty("pos", out v)) g.transform.localPosition = Vec(v);
            if (node.TryGetProperty("scale", out v)) g.transform.localScale = Vec(v);
            if (parent != null) { g._transform._parent = parent; parent.children.Add(g._transform); }
            if (node.TryGetProperty("components", out v))
                foreach (var p in v.EnumerateObject())
                {
                    var t = FindType(p.Name);
                    if (t == null) { Engine.Error("data: no script or component type " + p.Name); continue; }
                    var c = t == typeof(Transform) ? g.transform : g.AddComponent(t);
                    pending.Add(new Pending { comp = c, fields = p.Value, roots = roots });
                }
            if (node.TryGetProperty("children", out v))
                foreach (var ch in v.EnumerateArray()) Build(ch, g.transform, prefab, roots);
            return g;
        }

        void Apply()
        {
            while (pending.Count > 0)
            {
                var list = pending.ToList();
                pending.Clear();
                foreach (var p in list)
                {
                    foreach (var f in p.fields.EnumerateObject()) SetMember(p.comp, f.Name, f.Value, p.comp.gameObject, p.roots);
                }
                foreach (var p in list) FillBlanks(p.comp);
            }
        }

        void SetMember(object target, string name, JsonElement value, GameObject owner, List<GameObject> roots)
        {
            var t = target.GetType();
            var fi = AllFields(t).FirstOrDefault(f => f.Name == name);
            if (fi != null) { fi.SetValue(target, Convert(value, fi.FieldType, owner, roots, name)); return; }
            var pi = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (pi != null && pi.CanWrite) { pi.SetValue(target, Convert(value, pi.PropertyType, owner, roots, name)); return; }
            Engine.Error("data: " + t.Name + " has no field " + name + " (" + (owner != null ? owner.transform.Path() : "asset") + ")");
        }

        object Convert(JsonElement v, Type type, GameObject owner, List<GameObject> roots, string fieldName)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(float)) return v.GetSingle();
            if (type == typeof(double)) return v.GetDouble();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(long)) return v.GetInt64();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, v.GetInt32()) : Enum.Parse(type, v.GetString());
            if (type == typeof(Vector3) || type == typeof(Vector2)) { var x = Vec(v); return type == typeof(Vector2) ? (object)(Vector2)x : x; }
            if (type == typeof(Color)) { var a = v.EnumerateArray().Select(e => e.GetSingle()).ToArray(); return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1); }
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)Activator.CreateInstance(type);
                foreach (var call in v.EnumerateArray()) ev.persistent.Add(Persistent(call.GetString(), owner, roots));
                return ev;
            }
            if (type.IsArray)
            {
                var et = type.GetElementType();
                if (v.ValueKind == JsonValueKind.Number)
                {
                    var arr = Array.CreateInstance(et, v.GetInt32());
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Blank(et, owner, fieldName + i), i);
                    return arr;
                }
                var items = v.EnumerateArray().ToList();
                var a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(Convert(items[i], et, owner, roots, fieldName + i), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in v.EnumerateArray()) list.Add(Convert(e, et, owner, roots, fieldName));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(v.GetString(), type, owner, roots, fieldName);
            // a serializable struct or class
            object o = Activator.CreateInstance(type, true);
            foreach (var p in v.EnumerateObject()) { var boxed = o; SetMember(boxed, p.Name, p.Value, owner, roots); o = boxed; }
            FillDefaults(o, owner);
            return o;
        }

        object Reference(string s, Type type, GameObject owner, List<GameObject> roots, string fieldName)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Asset(s.StartsWith("asset:") ? s.Substring(6) : s);
            if (type == typeof(Sprite)) { Sprite sp; if (!sprites.TryGetValue(s, out sp)) sprites[s] = sp = new Sprite { name = s }; return sp; }
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                var o = (Object)Activator.CreateInstance(type, true); o.name = s; return o;
            }
            GameObject g = s.StartsWith("prefab:") ? Prefab(s.Substring(7)) : Resolve(s, owner, roots);
            if (g == null) { Engine.Error("data: " + fieldName + " = '" + s + "' not found (" + (owner != null ? owner.transform.Path() : "asset") + ")"); return null; }
            if (type == typeof(GameObject)) return g;
            var c = g.GetComponent(type);
            if (c == null) Engine.Error("data: " + s + " has no " + type.Name + " for " + fieldName);
            return c;
        }

        PersistentCall Persistent(string call, GameObject owner, List<GameObject> roots)
        {
            // "PATH>Method" or "PATH>Method(arg)"
            int gt = call.LastIndexOf('>');
            var p = new PersistentCall { method = call.Substring(gt + 1) };
            int par = p.method.IndexOf('(');
            if (par >= 0) { p.arg = p.method.Substring(par + 1, p.method.Length - par - 2); p.method = p.method.Substring(0, par); }
            p.target = Resolve(call.Substring(0, gt), owner, roots);
            if (p.target == null) Engine.Error("data: onClick target " + call + " not found");
            return p;
        }

        internal static void InvokePersistent(PersistentCall p)
        {
            var t = p.target;
            if (t == null) return;
            if (p.method == "SetActive") { t.SetActive(bool.Parse(p.arg)); return; }
            // The call goes to the first MonoBehaviour on the target that has a public method with
            // that name and argument count, where Unity's persistent call names one component.
            foreach (var b in t.components.OfType<MonoBehaviour>().ToArray())
            {
                var mi = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == p.method && m.GetParameters().Length == (p.arg == null ? 0 : 1));
                if (mi == null) continue;
                var r = Engine.Invoke(b, mi, p.arg == null ? null : new[] { ParseArg(p.arg, mi.GetParameters()[0].ParameterType) });
                if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
                return;
            }
            Engine.Error("onClick: no " + p.method + " on " + t.transform.Path());
        }

        public static object ParseArg(string s, Type t)
        {
            var inv = CultureInfo.InvariantCulture;
            if (t == typeof(int)) return int.Parse(s, inv);
            if (t == typeof(float)) return float.Parse(s, inv);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s);
            return s;
        }

        /// <summary>"/Root/a/b" from a root, "a/b" or "../a" from the owner, "." the owner itself.</summary>
        static GameObject Resolve(string path, GameObject owner, List<GameObject> roots)
        {
            if (path == ".") return owner;
            if (path.StartsWith("/"))
            {
                var segs = path.Substring(1).Split('/');
                foreach (var r in roots.Where(r => r.name == segs[0]))
                {
                    var g = Engine.Descend(r, segs, 1, false);
                    if (g != null) return g;
                }
                return null;
            }
            var cur = owner;
            foreach (var seg in path.Split('/'))
            {
                if (cur == null) return null;
                if (seg == "..") { cur = cur.transform.parent != null ? cur.transform.parent.gameObject : null; continue; }
                if (seg == ".") continue;
                cur = Engine.Descend(cur, new[] { "", seg }, 1, false);
            }
            return cur;
        }

        GameObject Prefab(string name)
        {
            GameObject g;
            if (prefabs.TryGetValue(name, out g)) return g;
            var file = Path.Combine(dir, "prefabs", name + ".json");
            if (!File.Exists(file)) { Engine.Error("data: no prefab " + name); return prefabs[name] = null; }
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var roots = new List<GameObject>();
                g = Build(doc.RootElement.Clone(), null, true, roots);
                roots.Add(g);
                prefabs[name] = g;
            }
            return g;
        }

        ScriptableObject Asset(string name)
        {
            ScriptableObject a;
            if (assets.TryGetValue(name, out a)) return a;
            var file = Path.Combine(dir, "assets", name + ".json");
            if (!File.Exists(file)) { Engine.Error("data: no asset " + name); return assets[name] = null; }
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var t = FindType(Str(doc.RootElement, "type"));
                a = (ScriptableObject)Activator.CreateInstance(t, true);
                a.name = name;
                assets[name] = a;
                JsonElement f;
                if (doc.RootElement.TryGetProperty("fields", out f))
                    foreach (var p in f.EnumerateObject()) SetMember(a, p.Name, p.Value.Clone(), null, new List<GameObject>());
                FillDefaults(a, null);
            }
            return a;
        }

        // ---------------------------------------------------------------- blanks and defaults
        /// <summary>An unset serialized field of an engine type gets a blank object, hung under the owner.</summary>
        void FillBlanks(Component c)
        {
            if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(Engine).Assembly) return;
            FillDefaults(c, c.gameObject);
        }

        void FillDefaults(object o, GameObject owner)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                var cur = f.GetValue(o);
                var ft = f.FieldType;
                if (ft == typeof(string)) { if (cur == null) f.SetValue(o, ""); }
                else if (ft.IsArray) { if (cur == null) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0)); }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (cur == null) f.SetValue(o, Activator.CreateInstance(ft)); }
                else if (typeof(Object).IsAssignableFrom(ft))
                {
                    if ((cur == null || (Object)cur == null) && f.GetCustomAttribute<HideInInspector>() == null) f.SetValue(o, Blank(ft, owner, f.Name));
                }
                else if (ft.IsClass && ft.IsSerializable && cur == null && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(o, Activator.CreateInstance(ft));
            }
        }

        static object Blank(Type t, GameObject owner, string name)
        {
            if (!typeof(Object).IsAssignableFrom(t)) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return null;
            if (t == typeof(Sprite)) return new Sprite { name = name };
            if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
                return t.IsAbstract ? null : (Object)Activator.CreateInstance(t, true);
            if (typeof(Component).IsAssignableFrom(t) && t != typeof(Transform) && !Engine.IsBlankable(t)) return null;
            var g = new GameObject(name) { isPrefab = owner == null || owner.isPrefab };
            if (owner != null) { g._transform._parent = owner.transform; owner.transform.extras.Add(g._transform); }
            if (t == typeof(GameObject)) return g;
            if (t == typeof(Transform)) return g.transform;
            return g.AddComponent(t);
        }

        // ---------------------------------------------------------------- reflection helpers
        static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            return AllFields(t).Where(f => !f.IsInitOnly && !f.IsNotSerialized && !f.Name.Contains("<")
                && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                && f.DeclaringType.Assembly != typeof(Engine).Assembly && Serializable(f.FieldType));
        }
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Engine).Assembly) return t.IsValueType || typeof(UnityEventBase).IsAssignableFrom(t);
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }

        /// <summary>Instantiate's copy: serialized fields of scripts, every field of engine parts, references into the copy remapped.</summary>
        internal static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Transform) return;
            bool engine = src.GetType().Assembly == typeof(Engine).Assembly && !(src is MonoBehaviour && src.GetType().Assembly != typeof(Engine).Assembly);
            var fields = engine ? AllFields(src.GetType()).Where(f => f.DeclaringType != typeof(Object) && f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(MonoBehaviour))
                : SerializedFields(src.GetType()).Concat(AllFields(typeof(Behaviour)));
            foreach (var f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            var t = v.GetType();
            if (t.IsPrimitive || v is string || t.IsEnum) return v;
            if (v is Array)
            {
                var a = (Array)v;
                var c = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            if (v is UnityEventBase)
            {
                var e = (UnityEventBase)Activator.CreateInstance(t);
                foreach (var p in ((UnityEventBase)v).persistent)
                    e.persistent.Add(new PersistentCall { target = (GameObject)CopyValue(p.target, map), method = p.method, arg = p.arg });
                return e;
            }
            if (v is IList && t.IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) l.Add(CopyValue(x, map));
                return l;
            }
            if (!t.IsValueType && !t.IsSerializable) return v;
            if (t.Assembly == typeof(Engine).Assembly && t.IsValueType) return v;
            var o = t.IsValueType ? MemberwiseCopy(v) : Activator.CreateInstance(t, true);
            foreach (var f in AllFields(t)) f.SetValue(o, CopyValue(f.GetValue(v), map));
            return o;
        }
        static object MemberwiseCopy(object boxed) { return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(boxed, null); }

        internal static Type FindType(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (var asm in new[] { typeof(Engine).Assembly, Engine.GameAssembly })
                    if (asm != null)
                        foreach (var t in asm.GetTypes())
                        {
                            types[t.FullName.Replace('+', '.')] = t;
                            if (!types.ContainsKey(t.Name) || (asm == Engine.GameAssembly && !t.IsNested)) types[t.Name] = t;
                        }
            }
            Type r;
            return name != null && types.TryGetValue(name, out r) ? r : null;
        }

        static string Str(JsonElement e, string p) { JsonElement v; return e.TryGetProperty(p, out v) ? v.GetString() : null; }
        static Vector3 Vec(JsonElement v)
        {
            var a = v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
            return new Vector3(a.Length > 0 ? a[0] : 0, a.Length > 1 ? a[1] : 0, a.Length > 2 ? a[2] : 0);
        }
    }
}
