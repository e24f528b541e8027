// Stand-in for Unity's assets (UnityEngine): Resources from the folder Resources beside the
// program, prefabs and ScriptableObjects as JSON (.prefab, .asset), placeholder Sprite (.png),
// AudioClip (.wav) and AnimationClip (.anim, JSON with its length), TextAsset (any other file),
// AssetBundle files (JSON), and Object.Instantiate's copy of serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Texture2D and Sprite are empty in this stub, with no size or pixels, unlike Unity's, which
    /// hold the image.
    /// </summary>
    public class Texture2D : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset => loaded;
    }

    /// <summary>The serialized state of an object as Unity keeps it: public and [SerializeField] fields.</summary>
    internal static class Serialized
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Storable(f.FieldType)));
            return cache[type] = list.ToArray();
        }

        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) &&
            !typeof(Delegate).IsAssignableFrom(t);

        static bool Storable(Type t)
        {
            // Nested arrays and lists pass here, though Unity does not serialize them, and so does
            // any struct, where Unity needs [Serializable] on a custom one.
            if (t.IsArray) return Storable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) ||
                   typeof(Events.UnityEventBase).IsAssignableFrom(t) || IsSerializableClass(t);
        }

        internal static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        internal static object MakeList(Type t, IList items)
        {
            Type element = ElementType(t);
            if (t.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            var list = (IList)Activator.CreateInstance(t);
            foreach (object item in items) list.Add(item);
            return list;
        }

        internal static void FillDefaults(object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (f.GetValue(target) == null) f.SetValue(target, DefaultFor(f.FieldType));
        }

        /// <summary>Unity never leaves a serialized string, list or nested class null.</summary>
        internal static object DefaultFor(Type t)
        {
            if (t == typeof(string)) return "";
            if (ElementType(t) != null) return MakeList(t, new object[0]);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t) || IsSerializableClass(t)) return Activator.CreateInstance(t, true);
            return null;
        }
    }

    /// <summary>Object.Instantiate: a fresh copy of a hierarchy, its components and their serialized fields.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? place)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            // Any other Object, such as a Sprite or AudioClip, comes back as itself, not a copy,
            // unlike Unity, whose Instantiate copies it.
            if (!(original is GameObject) && !(original is Component)) return original;
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>();
            PlayerLoop.suspendLifecycle = true;
            GameObject clone;
            try
            {
                clone = CopyTree(source, map);
            }
            finally
            {
                PlayerLoop.suspendLifecycle = false;
            }
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            clone.name = source.name + "(Clone)";
            foreach (GameObject go in map.Values.OfType<GameObject>()) PlayerLoop.Register(go);
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            if (place.HasValue)
            {
                clone.transform.position = place.Value.Item1;
                clone.transform.rotation = place.Value.Item2;
            }
            PlayerLoop.Refresh(clone);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            Transform from = source.transform, to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform a && to is RectTransform b)
            {
                b.anchorMin = a.anchorMin;
                b.anchorMax = a.anchorMax;
                b.pivot = a.pivot;
                b.sizeDelta = a.sizeDelta;
            }
            map[from] = to;
            foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children.ToList())
                CopyTree(child.gameObject, map).transform.SetParent(to, false);
            return go;
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serialized.Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            // A UnityEvent comes out new and empty and loses its persistent listeners, which
            // Unity's Instantiate copies.
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type)) return Activator.CreateInstance(value?.GetType() ?? type, true);
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type element = Serialized.ElementType(type);
            if (element != null)
                return Serialized.MakeList(type, ((IEnumerable)value).Cast<object>().Select(v => CopyValue(v, element, map)).ToList());
            if (Serialized.IsSerializableClass(value.GetType()))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    /// <summary>Reads the JSON form of prefabs and ScriptableObjects.</summary>
    internal static class AssetReader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type ComponentType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try { return a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
                })
                .FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
            if (found == null) throw new InvalidDataException("No component type named " + name);
            return types[name] = found;
        }

        /// <summary>A prefab: name, active, tag, components (type and members), children.</summary>
        internal static GameObject ReadPrefab(JObject json)
        {
            var members = new List<(object target, JObject values)>();
            bool was = PlayerLoop.buildingAsset;
            PlayerLoop.buildingAsset = true;
            try
            {
                GameObject root = Build(json, null, members);
                foreach (var (target, values) in members) Populate(target, values, root);
                return root;
            }
            finally
            {
                PlayerLoop.buildingAsset = was;
            }
        }

        static GameObject Build(JObject json, Transform parent, List<(object, JObject)> members)
        {
            var go = new GameObject((string)json["name"] ?? "GameObject");
            go.activeSelfFlag = (bool?)json["active"] ?? true;
            go.tag = (string)json["tag"] ?? "Untagged";
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (JObject c in json["components"] ?? new JArray())
            {
                Type type = ComponentType((string)c["type"]);
                Component component = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
                var values = (JObject)c.DeepClone();
                values.Remove("type");
                members.Add((component, values));
            }
            foreach (JObject child in json["children"] ?? new JArray()) Build(child, go.transform, members);
            return go;
        }

        /// <summary>Sets members from JSON (a settable property first, else a serialized field), then Unity's defaults.</summary>
        internal static void Populate(object target, JObject values, GameObject root)
        {
            Type type = target.GetType();
            foreach (var pair in values)
            {
                // A writable public property is set through its setter before any field is looked
                // up; Unity's deserializer sets serialized fields only and never calls setters.
                PropertyInfo p = type.GetProperty(pair.Key, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(pair.Value, p.PropertyType, root));
                    continue;
                }
                FieldInfo f = Serialized.Fields(type).FirstOrDefault(x => x.Name == pair.Key) ??
                              throw new InvalidDataException(type.Name + " has no member " + pair.Key);
                f.SetValue(target, Convert(pair.Value, f.FieldType, root));
            }
            Serialized.FillDefaults(target);
        }

        static object Convert(JToken token, Type type, GameObject root)
        {
            if (token == null || token.Type == JTokenType.Null) return Serialized.DefaultFor(type);
            if (typeof(Object).IsAssignableFrom(type)) return Reference((string)token, type, root);
            Type element = Serialized.ElementType(type);
            if (element != null) return Serialized.MakeList(type, token.Select(t => Convert(t, element, root)).ToList());
            if (Serialized.IsSerializableClass(type))
            {
                object value = Activator.CreateInstance(type, true);
                Populate(value, (JObject)token, root);
                return value;
            }
            return token.ToObject(type);
        }

        /// <summary>A path inside the prefab for its own objects, else the path of an asset in Resources.</summary>
        static Object Reference(string path, Type type, GameObject root)
        {
            if (root != null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                Transform t = path == "" || path == "." ? root.transform : root.transform.Find(path);
                if (t != null) return type == typeof(GameObject) ? t.gameObject : t.GetComponent(type);
            }
            return Resources.Load(path, type);
        }

        internal static ScriptableObject ReadScriptable(JObject json, Type type)
        {
            if (json["type"] != null)
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)json["type"])).First(t => t != null);
            var so = ScriptableObject.CreateInstance(type);
            var values = (JObject)json.DeepClone();
            values.Remove("type");
            Populate(so, values, null);
            PlayerLoop.Send(so, "OnEnable");
            return so;
        }

        internal static Object ReadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            switch (ext)
            {
                case ".prefab": asset = ReadPrefab(JObject.Parse(File.ReadAllText(file))); break;
                case ".asset": asset = ReadScriptable(JObject.Parse(File.ReadAllText(file)), type); break;
                case ".png": asset = type == typeof(Texture2D) ? new Texture2D() : new Sprite(); break;
                case ".wav": asset = new AudioClip { length = WavLength(file) }; break;
                case ".anim": asset = new AnimationClip { length = (float)JObject.Parse(File.ReadAllText(file))["length"] }; break;
                default: asset = new TextAsset { bytes = File.ReadAllBytes(file) }; break;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static float WavLength(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            int byteRate = BitConverter.ToInt32(data, 28);
            for (int i = 12; i + 8 <= data.Length; i += 8 + BitConverter.ToInt32(data, i + 4))
                if (data[i] == 'd' && data[i + 1] == 'a' && data[i + 2] == 't' && data[i + 3] == 'a')
                    return byteRate == 0 ? 0f : (float)BitConverter.ToInt32(data, i + 4) / byteRate;
            return 0f;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        static Resources() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out Object found) && found) return found;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string candidate in Directory.GetFiles(dir, file + ".*").OrderBy(f => f))
            {
                if (Path.GetFileNameWithoutExtension(candidate) != file) continue;
                Object asset = AssetReader.ReadFile(candidate, type);
                if (asset) return cache[(path, type)] = asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(f => Path.GetRelativePath(Root, f)).Select(f => Path.Combine(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f)))
                .Distinct().Select(p => Load<T>(p.Replace('\\', '/'))).Where(a => a).ToArray();
        }

        /// <summary>
        /// The asset is loaded at once, before the request is returned, where Unity's LoadAsync
        /// loads in the background.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { loaded = Load<T>(path) };

        public static void UnloadAsset(Object asset)
        {
            if (asset is GameObject || asset is Component) throw new ArgumentException("UnloadAsset may only be used on individual assets");
            foreach (var key in cache.Where(p => p.Value == asset).Select(p => p.Key).ToList()) cache.Remove(key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Every cached asset is dropped, in use or not, so a later Load reads the file again
            // and gives a new object; Unity unloads only unreferenced assets.
            cache.Clear();
            return new AsyncOperation();
        }
    }

    public class AssetBundleManifest : Object
    {
        internal Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();
        public string[] GetAllDependencies(string bundle) => dependencies.TryGetValue(bundle, out string[] d) ? d : new string[0];
    }

    /// <summary>A bundle file is JSON: "assets" maps names to prefabs, "dependencies" makes it a manifest.</summary>
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loadedFiles = new Dictionary<string, AssetBundle>();
        string file;
        JObject json;
        readonly List<Object> loaded = new List<Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            if (!File.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (loadedFiles.ContainsKey(full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            return loadedFiles[full] = new AssetBundle { file = full, json = JObject.Parse(File.ReadAllText(full)), name = Path.GetFileName(path) };
        }

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        public Object LoadAsset(string name, Type type)
        {
            Object asset = null;
            if (type == typeof(AssetBundleManifest) && json["dependencies"] is JObject deps)
                asset = new AssetBundleManifest { dependencies = deps.Properties().ToDictionary(p => p.Name, p => p.Value.ToObject<string[]>()) };
            else if (json["assets"]?[name] is JObject prefab)
                asset = AssetReader.ReadPrefab(prefab);
            if (asset == null) return null;
            asset.name = name;
            loaded.Add(asset);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public Object[] LoadAllAssets() =>
            (json["assets"] as JObject)?.Properties().Select(p => LoadAsset(p.Name, typeof(Object))).ToArray() ?? new Object[0];

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded) PlayerLoop.DestroyNow(o);
            loadedFiles.Remove(file);
            destroyed = true;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in loadedFiles.Values.ToList()) bundle.Unload(unloadAllObjects);
        }
    }
}
