// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: what is attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        // The engine loop's record of the Awake and Start messages already sent.
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// The name of the object this is attached to.
        /// </summary>
        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }
}
