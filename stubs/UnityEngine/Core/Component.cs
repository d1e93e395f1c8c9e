// Stand-in for UnityEngine's Component and Behaviour (the engine is not on this machine): the link
// to the GameObject, tag, GetComponent lookups and the enabled flag.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string t)
        {
            return go.CompareTag(t);
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                // Unity fires OnEnable or OnDisable at once when the flag changes on an active
                // object; here they come only through Refresh, and only while go.CanRun is true.
                if (this is MonoBehaviour b && go.CanRun)
                {
                    b.Refresh();
                }
            }
        }
    }
}
