// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem and the event data classes.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    // No UI raycasting is done: the pointer is never reported over a UI object.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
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
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }
}
