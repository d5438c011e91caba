using UnityEngine;

namespace EduUtils.Events
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The object's T, adding one where it has none.
        /// </summary>
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }
    }
}
