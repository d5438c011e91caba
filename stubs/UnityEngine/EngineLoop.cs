// The stand-in's own engine loop, which Unity runs out of sight and has no public API for: it holds the one
// scene, steps it frame by frame at a fixed 1/60 s and unloads it so that another scene can be built.
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        internal static int frameCount;

        /// <summary>
        /// One frame: time, Awake and Start, Update, due Invokes and coroutines, tweens, the trigger check.
        /// </summary>
        public static void Step()
        {
            frameCount++;
            Time.time = frameCount * FrameTime;
            // deltaTime is always FrameTime here, whereas in Unity it is the measured length of
            // the last frame.
            Time.deltaTime = FrameTime;
            // Components added during the frame get their first messages on the next one.
            List<Component> all = Components();
            foreach (Component c in all)
            {
                if (!c.awoken && c.gameObject.activeInHierarchy)
                {
                    c.awoken = true;
                    Send(c, "Awake", null);
                }
            }
            foreach (Component c in all)
            {
                if (c.awoken && !c.started && IsRunning(c))
                {
                    c.started = true;
                    Send(c, "Start", null);
                }
            }
            foreach (Component c in all)
            {
                if (c.started && IsRunning(c))
                {
                    Send(c, "Update", null);
                }
            }
            // Invokes and coroutines run here for every MonoBehaviour, even on an inactive object,
            // whereas Unity stops a coroutine when its object is deactivated.
            foreach (Component c in all)
            {
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).RunDue();
                }
            }
            DOTween.Step(FrameTime);
            CheckTriggers(all);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < (int)Math.Round(seconds / FrameTime); i++)
            {
                Step();
            }
        }

        /// <summary>
        /// Destroys every object, kills every tween and puts time back to 0.
        /// </summary>
        public static void Unload()
        {
            foreach (GameObject go in Objects())
            {
                go.destroyed = true;
            }
            objects.Clear();
            DOTween.KillAll();
            touching.Clear();
            frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
        }

        internal static void Add(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Remove(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            for (int i = 0; i < go.transform.childCount; i++)
            {
                Remove(go.transform.GetChild(i).gameObject);
            }
        }

        internal static GameObject[] Objects()
        {
            return objects.ToArray();
        }

        /// <summary>
        /// Calls a message by name, whatever its access, private ones declared in base classes included.
        /// </summary>
        internal static void Send(Component c, string methodName, object value)
        {
            MethodInfo method = Find(c.GetType(), methodName);
            if (method != null && !c.gameObject.destroyed)
            {
                method.Invoke(c, method.GetParameters().Length == 0 ? null : new object[] { value });
            }
        }

        private static MethodInfo Find(Type type, string methodName)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, methodName);
            if (!methods.ContainsKey(key))
            {
                MethodInfo found = null;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == methodName && m.GetParameters().Length <= 1)
                        {
                            found = m;
                        }
                    }
                }
                methods[key] = found;
            }
            return methods[key];
        }

        private static List<Component> Components()
        {
            List<Component> all = new List<Component>();
            foreach (GameObject go in Objects())
            {
                all.AddRange(go.components);
            }
            return all;
        }

        private static bool IsRunning(Component c)
        {
            Behaviour b = c as Behaviour;
            return c.gameObject.activeInHierarchy && (b == null || b.enabled);
        }

        private static void CheckTriggers(List<Component> all)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Component c in all)
            {
                if (c is Collider2D && IsRunning(c))
                {
                    colliders.Add((Collider2D)c);
                }
            }
            HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    // Circles are measured in all three axes here, while Unity's 2D physics
                    // ignores z; only OnTriggerEnter2D is sent, where Unity also sends
                    // OnTriggerStay2D and OnTriggerExit2D, and no Rigidbody2D is needed, though
                    // Unity sends trigger messages only when one of the pair has one.
                    if ((a.isTrigger || b.isTrigger) && Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius)
                    {
                        KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
                        now.Add(pair);
                        if (!touching.Contains(pair))
                        {
                            a.gameObject.SendMessage("OnTriggerEnter2D", b);
                            b.gameObject.SendMessage("OnTriggerEnter2D", a);
                        }
                    }
                }
            }
            touching = now;
        }
    }
}
