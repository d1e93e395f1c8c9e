// Stand-in for UnityEngine.EventSystems (the engine is not on this machine): the start program
// says whether the pointer is over UI and calls the pointer and drag handlers itself.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// This is always an instance here, whereas Unity's current is null until an EventSystem
        /// component is enabled in the scene.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();

        // Set by the start program.
        public bool PointerOverUI { get; set; }

        public bool IsPointerOverGameObject()
        {
            return PointerOverUI;
        }

        /// <summary>
        /// The pointer id is ignored here, while Unity checks that particular pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return PointerOverUI;
        }

        internal static void ResetState()
        {
            current.PointerOverUI = false;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
