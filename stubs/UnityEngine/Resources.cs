// Stand-in for Unity's Resources, assets and prefabs: text assets are read from Resources/ beside
// the program, sprites are blank placeholders, and a prefab is built from its description
// (Resources/Prefabs/NAME.txt) and the serialized fields of its components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }

        internal TextAsset(string text)
        {
            this.text = text;
        }
    }

    /// <summary>A blank placeholder named after the sprite asked for.</summary>
    public class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            if (typeof(T) == typeof(GameObject))
            {
                if (!s_Prefabs.TryGetValue(file, out var asset)) s_Prefabs[file] = asset = Prefabs.Asset(file);
                return asset as T;
            }
            // Every type other than GameObject is read as a TextAsset, so Load<Sprite> or any
            // other asset type gives null here, whereas Unity would return the asset.
            return new TextAsset(File.ReadAllText(file)) as T;
        }
    }

    internal static class Prefabs
    {
        private static Dictionary<string, Type> s_Types;

        /// <summary>The prefab as an asset: its root components only, never in the scene.</summary>
        internal static GameObject Asset(string file)
        {
            var go = new GameObject(Path.GetFileNameWithoutExtension(file), true);
            go.m_Prefab = File.ReadAllLines(file);
            foreach (var type in RootTypes(go.m_Prefab)) go.AddComponent(type);
            return go;
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var go = new GameObject(original.name);
            go.m_ActiveSelf = false;
            go.transform.SetParent(parent, false);
            go.m_Prefab = original.m_Prefab;
            // Only component types are copied from the asset, not their field values: references
            // come from the description lines and Wire, and other serialized values start at their
            // defaults, whereas Unity's Instantiate copies every serialized value.
            foreach (var c in original.m_Components.Skip(1)) go.AddComponent(c.GetType());
            foreach (var line in go.m_Prefab.Skip(1).Where(l => l.Contains('='))) Describe(go, line);
            foreach (var c in go.SelfAndDescendants().SelectMany(g => g.m_Components).ToList()) Wire(c);
            go.SetActive(true);
            return go;
        }

        private static IEnumerable<Type> RootTypes(string[] lines)
        {
            return lines.Length == 0 ? new Type[0] : lines[0].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(FindType);
        }

        private static Type FindType(string name)
        {
            s_Types ??= typeof(Prefabs).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t))
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            return s_Types[name];
        }

        /// <summary>"field = child [child ...] [: Component ...]"</summary>
        private static void Describe(GameObject root, string line)
        {
            var sides = line.Split('=', 2);
            var right = sides[1].Split(':', 2);
            var children = right[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var extra = right.Length > 1 ? right[1].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(FindType).ToList() : new List<Type>();
            string fieldName = sides[0].Trim();
            foreach (var c in root.m_Components)
            {
                var field = Fields(c.GetType()).FirstOrDefault(f => f.Name == fieldName);
                if (field == null) continue;
                var elementType = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
                var values = children.Select(path =>
                {
                    if (path.StartsWith("@")) return Value(Resources.Load<GameObject>("Prefabs/" + path.Substring(1)), elementType);
                    var child = Child(root.transform, path);
                    foreach (var t in extra.Where(t => child.GetComponent(t) == null)) child.AddComponent(t);
                    return Value(child, elementType);
                }).ToArray();
                field.SetValue(c, field.FieldType.IsArray ? ToArray(values, elementType) : values[0]);
            }
        }

        private static GameObject Child(Transform root, string path)
        {
            var t = root;
            foreach (var part in path.Split('/'))
            {
                var next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t.gameObject;
        }

        private static object Value(GameObject go, Type type)
        {
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Sprite)) return new Sprite(go.name);
            return go.GetComponent(type) ?? go.AddComponent(type);
        }

        private static Array ToArray(object[] values, Type elementType)
        {
            var array = Array.CreateInstance(elementType, values.Length);
            Array.Copy(values, array, values.Length);
            return array;
        }

        /// <summary>Serialized fields: [SerializeField] or public, on the class and its bases.</summary>
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
            }
        }

        private static bool IsReference(Type type)
        {
            return type == typeof(GameObject) || type == typeof(Sprite) || typeof(Component).IsAssignableFrom(type);
        }

        /// <summary>Each reference still null gets a new child named after the field; a sprite a placeholder.</summary>
        private static void Wire(Component c)
        {
            foreach (var f in Fields(c.GetType()))
            {
                if (IsReference(f.FieldType))
                {
                    // A reference left unset gets a new child object here, whereas Unity would
                    // leave the field null.
                    if (f.GetValue(c) == null) f.SetValue(c, NewValue(c, f.FieldType, f.Name));
                }
                else if (f.FieldType.IsArray && IsReference(f.FieldType.GetElementType()))
                {
                    var type = f.FieldType.GetElementType();
                    var array = (Array)f.GetValue(c) ?? Array.CreateInstance(type, 0);
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (array.GetValue(i) == null) array.SetValue(NewValue(c, type, f.Name + i), i);
                    }
                    f.SetValue(c, array);
                }
            }
        }

        private static object NewValue(Component owner, Type type, string name)
        {
            if (type == typeof(Sprite)) return new Sprite(name);
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type)) return type == typeof(GameObject) ? child : child.transform;
            var value = child.AddComponent(type);
            Wire(value);
            return value;
        }
    }
}
