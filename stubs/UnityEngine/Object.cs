// Stand-in for Unity's UnityEngine.Object: names, copies (Instantiate) and removal (Destroy) of scene objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            Transform source = SourceObject(original).transform;
            return Instantiate(original, source.position, source.rotation);
        }

        /// <summary>
        /// Copies the original's whole hierarchy; fields that pointed inside the original point to the copy's
        /// matching objects. The copy is a new root object, woken and started like any new object.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            // Unlike Unity, which calls Awake on an active copy during Instantiate, the copy's
            // Awake waits for the next Step.
            GameObject copy = CloneTree(SourceObject(original), null, map);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            // Anything but a GameObject is ignored here, though Unity's Destroy also removes a
            // single component; and the object goes at once, not at the end of the frame as in
            // Unity.
            GameObject go = obj as GameObject;
            if (go == null || go.destroyed)
            {
                return;
            }
            go.transform.parent = null;
            EngineLoop.Remove(go);
        }

        /// <summary>
        /// The active objects, or components on active objects, of type T, in the order they were made.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineLoop.Objects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    found.Add(go as T);
                }
                foreach (Component c in go.components)
                {
                    if (c is T)
                    {
                        found.Add(c as T);
                    }
                }
            }
            return found.ToArray();
        }

        private static GameObject SourceObject(Object original)
        {
            return original as GameObject ?? ((Component)original).gameObject;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            copy.transform.parent = parent;
            copy.transform.CopyLocal(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.AddComponent(c.GetType());
                }
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneTree(source.transform.GetChild(i).gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            // Fields of the engine's own bases (owner, lifecycle, coroutines) belong to the new object.
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied here, while Unity's Instantiate copies only
                    // serialized fields and leaves the others at their defaults.
                    field.SetValue(copy, Remap(field.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (obj != null)
            {
                return map.ContainsKey(obj) ? map[obj] : obj;
            }
            Array array = value as Array;
            if (array == null)
            {
                return value;
            }
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++)
            {
                copy.SetValue(Remap(copy.GetValue(i), map), i);
            }
            return copy;
        }
    }
}
