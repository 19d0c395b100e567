// Stand-in for the Unity engine's UI event system: the current EventSystem, the selected object and the drag/drop handler interfaces; the host calls the handlers.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// This stub only stores the object; Unity also sends deselect and select events to the old
        /// and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}
