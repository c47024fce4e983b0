// Stand-in for the Unity engine's event system: no engine here. The host delivers the pointer
// through these handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta { get; set; }
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData _eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData _eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData _eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData _eventData); }
    public interface ISelectHandler { void OnSelect(BaseEventData _eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }
        public bool alreadySelecting { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        public void SetSelectedGameObject(GameObject _goSelected)
        {
            // A call made while selecting is dropped silently, and the old selection gets no
            // deselect event. Unity instead logs an error and sends OnDeselect.
            if (this.alreadySelecting || _goSelected == this.currentSelectedGameObject)
                return;

            this.alreadySelecting = true;
            this.currentSelectedGameObject = _goSelected;
            foreach (ISelectHandler handler in _goSelected?.GetComponents<ISelectHandler>() ?? new ISelectHandler[0])
                handler.OnSelect(new BaseEventData());
            this.alreadySelecting = false;
        }
    }
}
