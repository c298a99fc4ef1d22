// Stand-in for the Unity engine: Resources.Load over the game's Resources folder. A text file gives
// a TextAsset, an image path (under Imgs/ or asked for as a texture) a blank Texture2D, and a prefab
// path a prefab built from the script named like its last segment: no prefab or scene files exist.
// A GameObject field named m_obj<Script>Prefab holds a prefab asset of that script, not a child of the
// object. The few prefabs whose script is named otherwise are listed in s_prefabScripts, and the few
// parts that a prefab holds hidden in s_hiddenParts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    /// A blank image: there is no renderer.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class Resources
    {
        private static string s_root;
        private static readonly Dictionary<string, Type> s_scripts = new Dictionary<string, Type>();
        private static readonly Dictionary<string, string> s_prefabScripts = new Dictionary<string, string>
        {
            { "AccountLogin", "AccountLogin_Login" },
        };

        /// The part (the field of the script) that a prefab of that script holds hidden.
        private static readonly Dictionary<string, string> s_hiddenParts = new Dictionary<string, string>
        {
            { "Menu_Mail", "m_objDetailObj" },
            { "Menu_HelpInterface", "m_objDetailObj" },
        };

        /// The Resources folder: Resources/ beside the program, or the nearest one above it.
        public static string Root
        {
            get
            {
                if (s_root == null)
                {
                    for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Resources", "Config")))
                        {
                            s_root = Path.Combine(d.FullName, "Resources");
                            break;
                        }
                }
                return s_root;
            }
            set { s_root = value; }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            foreach (string ext in new[] { ".txt", ".json", ".bytes" })
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file) && !typeof(Texture).IsAssignableFrom(type))
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(Texture).IsAssignableFrom(type) || path.StartsWith("Imgs/"))
                return new Texture2D(2, 2) { name = last };
            if (type == typeof(TextAsset))
                return null;
            GameObject prefab = new GameObject(last, false);
            prefab.m_buildsComponents = true;
            string named;
            Type script = FindScript(s_prefabScripts.TryGetValue(last, out named) ? named : last);
            if (script != null)
                Build(prefab, script, new HashSet<Type>());
            return prefab;
        }

        public static void UnloadAsset(Object asset)
        {
        }

        /// The game's component type of that name, if any.
        public static Type FindScript(string name)
        {
            lock (s_scripts)
            {
                if (!s_scripts.TryGetValue(name, out Type found))
                {
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type t = a.GetType(name, false);
                        if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract)
                        {
                            found = t;
                            break;
                        }
                    }
                    s_scripts[name] = found;
                }
                return found;
            }
        }

        /// Adds the script to the object, and for each of its serialized fields of a GameObject or
        /// component type (or an array of those) a child named like the field carrying it.
        /// What a built object's GetComponent adds when the component is missing: the script with
        /// its parts, woken if the object is in the scene.
        internal static Component AddBuilt(GameObject go, Type script)
        {
            int children = go.transform.childCount;
            Component c = Build(go, script, new HashSet<Type>());
            if (go.m_inScene)
            {
                for (int i = children; i < go.transform.childCount; i++)
                    go.transform.GetChild(i).gameObject.RegisterTree();
                if (go.activeInHierarchy && c is Behaviour b)
                    b.Wake();
                for (int i = children; i < go.transform.childCount; i++)
                    go.transform.GetChild(i).gameObject.WakeTree();
            }
            return c;
        }

        private static Component Build(GameObject go, Type script, HashSet<Type> building)
        {
            go.m_buildsComponents = true;
            Component c = (Component)Activator.CreateInstance(script, true);
            c.ResetState(go);
            go.m_components.Add(c);
            if (!typeof(MonoBehaviour).IsAssignableFrom(script) || !building.Add(script))
                return c;
            for (Type t = script; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized;
                    if (!serialized)
                        continue;
                    if (f.FieldType.IsArray && IsPart(f.FieldType.GetElementType()))
                    {
                        Type element = f.FieldType.GetElementType();
                        Array old = f.GetValue(c) as Array;
                        int count = old != null && old.Length > 0 ? old.Length : 1;
                        Array parts = Array.CreateInstance(element, count);
                        for (int i = 0; i < count; i++)
                            parts.SetValue(Part(go, f.Name + "_" + i, element, building), i);
                        f.SetValue(c, parts);
                    }
                    else if (IsPart(f.FieldType))
                    {
                        Object part = Part(go, f.Name, f.FieldType, building);
                        f.SetValue(c, part);
                        string hidden;
                        if (s_hiddenParts.TryGetValue(script.Name, out hidden) && hidden == f.Name)
                            (part as GameObject ?? ((Component)part).gameObject).m_activeSelf = false;
                    }
                }
            }
            building.Remove(script);
            return c;
        }

        /// A script of the game's own, not of the engine or NGUI.
        internal static bool IsGameScript(Type type)
        {
            return typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(MonoBehaviour).Assembly;
        }

        private static bool IsPart(Type type)
        {
            return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
        }

        private static Object Part(GameObject parent, string name, Type type, HashSet<Type> building)
        {
            GameObject child = new GameObject(name, false);
            child.m_buildsComponents = true;
            // A prefab field (m_obj<Script>Prefab) holds a prefab asset of that script, outside the tree.
            Match prefab = Regex.Match(name, "^m_p?obj(\\w+)Prefab$");
            if (type == typeof(GameObject) && prefab.Success)
            {
                Type script = FindScript(prefab.Groups[1].Value);
                if (script != null && !building.Contains(script))
                    Build(child, script, building);
                return child;
            }
            child.transform.SetParentRaw(parent.transform);
            if (type == typeof(GameObject))
                return child;
            if (type == typeof(Transform))
                return child.transform;
            return Build(child, type, building);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
