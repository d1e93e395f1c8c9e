// Stand-in for UnityEngine.UI's ScrollRect (the engine is not on this machine): keeps the scroll
// position (1 = top). Awake is virtual because subclasses extend it.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition = 1;

        protected virtual void Awake()
        {
        }
    }
}
