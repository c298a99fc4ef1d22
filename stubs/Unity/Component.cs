// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (lifecycle, coroutines,
// Invoke and messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject m_gameObject;

        internal virtual void ResetState(GameObject owner)
        {
            m_gameObject = owner;
            m_destroyed = false;
        }

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public new string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public Collider collider
        {
            get { return m_gameObject.GetComponent<Collider>(); }
        }

        public Camera camera
        {
            get { return m_gameObject.GetComponent<Camera>(); }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            m_gameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_gameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_gameObject.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName)
        {
            m_gameObject.BroadcastMessage(methodName);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            m_gameObject.BroadcastMessage(methodName, parameter);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            m_gameObject.BroadcastMessage(methodName, parameter, options);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            m_gameObject.SendMessageUpwards(methodName, value);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            m_gameObject.SendMessageUpwards(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_started;

        internal override void ResetState(GameObject owner)
        {
            base.ResetState(owner);
            m_awoken = false;
            m_started = false;
        }

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                // OnEnable and OnDisable fire here whenever the behaviour has been awoken, even on
                // an inactive object, unlike Unity, which calls them only while the object is
                // active in the hierarchy.
                if (m_awoken && this is MonoBehaviour mb)
                    mb.CallMessage(value ? "OnEnable" : "OnDisable", null, false);
            }
        }

        internal virtual void Wake()
        {
            m_awoken = true;
        }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal bool m_done;
        internal int m_frame = -1;
        internal string m_methodName;
    }

    public class MonoBehaviour : Behaviour
    {
        private List<Coroutine> m_coroutines = new List<Coroutine>();
        private List<KeyValuePair<string, float>> m_invokes = new List<KeyValuePair<string, float>>();

        internal override void ResetState(GameObject owner)
        {
            base.ResetState(owner);
            m_coroutines = new List<Coroutine>();
            m_invokes = new List<KeyValuePair<string, float>>();
        }

        /// <summary>
        /// The flag is kept but nothing reads it, unlike Unity, where false skips the GUI layout
        /// pass for OnGUI.
        /// </summary>
        public bool useGUILayout { get; set; }

        internal override void Wake()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                CallMessage("Awake", null, false);
            }
            if (enabled && !m_destroyed)
                CallMessage("OnEnable", null, false);
        }

        /// Calls the named method (private ones too) with no argument or with value; true when found.
        internal bool CallMessage(string methodName, object value, bool withArgument)
        {
            MethodInfo method = FindMethod(GetType(), methodName, withArgument && value != null ? value.GetType() : null);
            if (method == null)
                return false;
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
            object ret;
            try
            {
                ret = method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            if (ret is IEnumerator routine)
                StartCoroutine(routine);
            return true;
        }

        private static MethodInfo FindMethod(Type type, string methodName, Type argType)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo zero = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType)))
                        return m;
                    if (ps.Length == 0)
                        zero = m;
                }
                if (zero != null)
                    return zero;
            }
            return null;
        }

        internal void RunStart()
        {
            m_started = true;
            CallMessage("Start", null, false);
        }

        internal void RunUpdate()
        {
            CallMessage("Update", null, false);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.m_stack.Push(routine);
            m_coroutines.Add(co);
            Step(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            // A name with no matching method leaves m null and the call throws here, unlike Unity,
            // which logs an error that the coroutine could not be started.
            MethodInfo m = FindMethod(GetType(), methodName, value?.GetType());
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
            Coroutine co = StartCoroutine(routine);
            co.m_methodName = methodName;
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in m_coroutines)
                if (co.m_methodName == methodName)
                    co.m_done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.m_done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_coroutines)
                co.m_done = true;
            m_coroutines.Clear();
        }

        private static bool Waiting(object wait)
        {
            switch (wait)
            {
                case WaitForSeconds w:
                    return Time.time < w.m_until;
                case WWW www:
                    return !www.isDone;
                case Coroutine co:
                    return !co.m_done;
                default:
                    return false;
            }
        }

        /// Moves the coroutine on until its next wait; a nested IEnumerator runs inside it.
        private void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_wait != null && Waiting(co.m_wait))
                    return;
                bool firstPass = co.m_wait == null;
                co.m_wait = null;
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_done = true;
                    return;
                }
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                        co.m_done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds w)
                    w.m_until = Time.time + w.m_seconds;
                co.m_frame = Time.frameCount;
                co.m_wait = current ?? FrameWait;
                if (co.m_wait is Coroutine || co.m_wait is WWW || co.m_wait is WaitForSeconds)
                {
                    if (!Waiting(co.m_wait))
                        co.m_wait = FrameWait;
                }
                return;
            }
        }

        private static readonly object FrameWait = new object();

        internal void RunCoroutines()
        {
            foreach (Coroutine co in m_coroutines.ToArray())
            {
                if (m_destroyed || !gameObject.activeInHierarchy)
                    return;
                if (co.m_frame != Time.frameCount)
                    Step(co);
            }
            m_coroutines.RemoveAll(c => c.m_done);
        }

        public void Invoke(string methodName, float time)
        {
            m_invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        }

        public void CancelInvoke()
        {
            m_invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            m_invokes.RemoveAll(p => p.Key == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return m_invokes.Exists(p => p.Key == methodName);
        }

        internal void RunInvokes()
        {
            foreach (KeyValuePair<string, float> call in m_invokes.ToArray())
            {
                if (call.Value > Time.time || !m_invokes.Remove(call))
                    continue;
                CallMessage(call.Key, null, false);
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float m_seconds;
        internal float m_until;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }
}
