// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object. A destroyed
// object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = string.Empty;
        internal bool m_destroyed;

        public string name
        {
            get { return m_name; }
            set { m_name = value ?? string.Empty; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && this == null);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // This stub shows only the short type name, unlike Unity, which shows the full name
            // with its namespace, as in "Cube (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Cloner.Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original);
        }

        public static void Destroy(Object obj)
        {
            FrameLoop.QueueDestroy(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            FrameLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            FrameLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.m_keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in FrameLoop.AllObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type == typeof(GameObject))
                    return go;
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c))
                        return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in FrameLoop.AllObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                // This stub collects components only, so asking for typeof(GameObject) gives an
                // empty array, unlike Unity, which returns the active GameObjects.
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }
    }

    /// Deep copy of a GameObject tree: fields of the copied components that point inside the tree
    /// point into the copy.
    internal static class Cloner
    {
        public static Object Instantiate(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return original.ShallowCopy();

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is Component c && !(c is Transform))
                    Remap(c, map);
            copy.RegisterTree();
            copy.WakeTree();
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, false);
            go.m_activeSelf = source.m_activeSelf;
            go.layer = source.layer;
            go.m_buildsComponents = source.m_buildsComponents;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyLocal(source.transform);
            if (parent != null)
                go.transform.SetParentRaw(parent);
            foreach (Component c in source.m_components)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)c.ShallowCopy();
                cc.ResetState(go);
                go.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.ChildList)
                CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        private static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o)
                    {
                        if (map.TryGetValue(o, out Object m))
                            f.SetValue(c, m);
                    }
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array na = (Array)arr.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
                                na.SetValue(m, i);
                        f.SetValue(c, na);
                    }
                    else if (v is IList list && f.FieldType.IsGenericType && !f.FieldType.IsArray)
                    {
                        IList nl = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object e in list)
                            nl.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                        f.SetValue(c, nl);
                    }
                }
            }
        }
    }
}
