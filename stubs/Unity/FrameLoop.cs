// Stand-in for the Unity engine: the frame loop, which the player and the tests drive. Frame() runs
// one frame: Start, Update, coroutines and Invoke for the active behaviours, then the deferred
// destroys. Run(seconds) runs frames for that long.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static class FrameLoop
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();
        private static double s_lastFrame;
        private static readonly object s_lock = new object();

        /// The lock a thread takes to touch the game between frames (the player's command thread).
        public static object Lock
        {
            get { return s_lock; }
        }

        internal static double RealTime
        {
            get { return s_clock.Elapsed.TotalSeconds; }
        }

        internal static void Register(GameObject go)
        {
            if (go.m_inScene)
                return;
            go.m_inScene = true;
            s_objects.Add(go);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return s_objects.ToArray();
        }

        /// The objects with no parent, in the order they were made.
        public static GameObject[] Roots()
        {
            return s_objects.FindAll(go => go.transform.parent == null && !go.m_destroyed).ToArray();
        }

        internal static void QueueDestroy(Object obj, float delay = 0f)
        {
            if (obj != null)
                s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.ChildList.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToArray())
                    DestroyComponent(c);
                go.transform.SetParentRaw(null);
                go.m_destroyed = true;
                s_objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_destroyed)
                return;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.m_awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy)
                        mb.CallMessage("OnDisable", null, false);
                    mb.CallMessage("OnDestroy", null, false);
                }
            }
            c.m_destroyed = true;
        }

        /// Runs one frame.
        public static void Frame()
        {
            double now = RealTime;
            Time.deltaTime = (float)(now - s_lastFrame);
            if (Time.frameCount == 0)
                Time.deltaTime = 0f;
            s_lastFrame = now;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            // This loop calls no FixedUpdate, LateUpdate or OnGUI, unlike Unity, which calls them
            // as part of its frames.
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.m_started && Runs(mb))
                    mb.RunStart();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.m_started && Runs(mb))
                    mb.RunUpdate();
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.m_destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.RunCoroutines();
                    mb.RunInvokes();
                }
            foreach (KeyValuePair<Object, float> pair in s_destroyQueue.ToArray())
                if (pair.Value <= Time.time)
                {
                    s_destroyQueue.Remove(pair);
                    DestroyNow(pair.Key);
                }
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.m_awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects.ToArray())
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb)
                        list.Add(mb);
            return list;
        }

        /// Runs frames for the given seconds of real time, about 30 a second.
        public static void Run(float seconds)
        {
            double end = RealTime + seconds;
            do
            {
                Frame();
                double left = end - RealTime;
                if (left > 0)
                    System.Threading.Thread.Sleep((int)Math.Min(33, left * 1000) + 1);
            } while (RealTime < end);
        }

        /// Runs frames until the condition holds or the seconds run out; true when it held.
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            double end = RealTime + seconds;
            while (!condition())
            {
                if (RealTime >= end)
                    return false;
                Frame();
                System.Threading.Thread.Sleep(5);
            }
            return true;
        }

        /// Destroys every object (a new start), for tests.
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            s_objects.Clear();
            s_destroyQueue.Clear();
        }

        /// Application.LoadLevel: destroys what DontDestroyOnLoad did not keep, then tells the rest.
        internal static void LoadLevel(string name)
        {
            foreach (GameObject go in Roots())
                if (!go.m_keepOnLoad)
                    DestroyNow(go);
            foreach (GameObject go in Roots())
                go.BroadcastMessage("OnLevelWasLoaded", 0, SendMessageOptions.DontRequireReceiver);
        }
    }
}
