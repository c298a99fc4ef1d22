// Stand-in for the Unity engine: GameObject, its components, activation and the SendMessage family.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        internal bool m_inScene;
        // Set on objects that Resources.Load builds from a script: GetComponent adds what is missing,
        // as the prefab would have held it.
        internal bool m_buildsComponents;
        private readonly Transform m_transform;

        public int layer;
        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when a tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.ResetState(this);
            m_components.Add(m_transform);
            if (inScene)
                FrameLoop.Register(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.parent)
                    if (!t.gameObject.m_activeSelf)
                        return false;
                return !m_destroyed;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (!wasActive && activeInHierarchy)
                WakeTree();
            else if (wasActive && !activeInHierarchy)
                SleepTree();
        }

        internal void RegisterTree()
        {
            FrameLoop.Register(this);
            foreach (Transform child in m_transform.ChildList)
                child.gameObject.RegisterTree();
        }

        /// Awake and OnEnable for the components of the active objects of this tree.
        internal void WakeTree()
        {
            if (!m_inScene || !activeInHierarchy)
                return;
            foreach (Component c in m_components.ToArray())
                if (c is Behaviour b)
                    b.Wake();
            foreach (Transform child in m_transform.ChildList.ToArray())
                child.gameObject.WakeTree();
        }

        private void SleepTree()
        {
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.m_awoken && mb.enabled)
                        mb.CallMessage("OnDisable", null, false);
                }
            foreach (Transform child in m_transform.ChildList.ToArray())
                if (child.gameObject.m_activeSelf)
                    child.gameObject.SleepTree();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.ResetState(this);
            m_components.Add(c);
            if (m_inScene && activeInHierarchy && c is Behaviour b)
                b.Wake();
            return c;
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                    return c;
            if (m_buildsComponents && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !HoldsOtherScript(type))
                return Resources.AddBuilt(this, type);
            return null;
        }

        /// An object built from one of the game's scripts holds no other one: asking for another
        /// answers null, as on a prefab that does not hold it.
        private bool HoldsOtherScript(Type type)
        {
            return Resources.IsGameScript(type) && m_components.Exists(c => Resources.IsGameScript(c.GetType()) && !c.m_destroyed);
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (c.GetType().Name == type && !c.m_destroyed)
                    return c;
            Type script = m_buildsComponents ? Resources.FindScript(type) : null;
            return script != null && !HoldsOtherScript(script) ? Resources.AddBuilt(this, script) : null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
                if (c is T t && !c.m_destroyed)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T found = FindInChildren<T>();
            // A built object holds what is asked, as the prefab would have.
            if (found == null && m_buildsComponents && activeInHierarchy)
                return GetComponent<T>();
            return found;
        }

        private T FindInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            foreach (Component c in m_components)
                if (c is T t && !c.m_destroyed)
                    return t;
            foreach (Transform child in m_transform.ChildList)
            {
                T found = child.gameObject.FindInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            // Only activeSelf is checked, so an active object under an inactive parent still gives
            // its components when includeInactive is false, unlike Unity, which skips objects that
            // are not active in the hierarchy.
            if (!includeInactive && !m_activeSelf)
                return;
            foreach (Component c in m_components)
                if (c is T t && !c.m_destroyed)
                    list.Add(t);
            foreach (Transform child in m_transform.ChildList)
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        private bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy)
                return false;
            bool received = Deliver(methodName, parameter);
            foreach (Transform child in m_transform.ChildList.ToArray())
                received |= child.gameObject.Broadcast(methodName, parameter);
            return received;
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    received |= t.gameObject.Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        private bool Deliver(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                    received |= mb.CallMessage(methodName, value, true);
            return received;
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only, unlike Unity, where a name containing slashes is read
            // as a path through the hierarchy.
            foreach (GameObject go in FrameLoop.AllObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }
    }
}
