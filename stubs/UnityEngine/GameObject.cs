// Stand-in for Unity's UnityEngine.GameObject: an object of the one scene, with its components and active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            EngineLoop.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes in this stub, unlike Unity, where SetActive also sends
            // OnEnable or OnDisable to the components.
            active = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Calls the method of that name, whatever its access, on every component of this object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                EngineLoop.Send(c, methodName, value);
            }
        }

        /// <summary>
        /// The active object at this path of names from its root, such as "Pieces/Piece2".
        /// </summary>
        public static GameObject Find(string path)
        {
            foreach (GameObject go in EngineLoop.Objects())
            {
                // A bare name here matches only a root object, unlike Unity, whose Find looks for
                // a name without a slash at any depth.
                if (go.activeInHierarchy && IsAt(go.transform, path))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool IsAt(Transform t, string path)
        {
            if (t.parent == null)
            {
                return path == t.name;
            }
            return path.EndsWith("/" + t.name) && IsAt(t.parent, path.Substring(0, path.Length - t.name.Length - 1));
        }
    }
}
