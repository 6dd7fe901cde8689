// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem and the event data classes.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    // No UI raycasting is done: the pointer is never reported over a UI object.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used
        {
            get { return m_Used; }
        }

        public virtual void Use()
        {
            m_Used = true;
        }

        public virtual void Reset()
        {
            m_Used = false;
        }
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
        public Vector2 screenPosition;

        public bool isValid
        {
            get { return gameObject != null; }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            clickCount = 0;
        }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public Camera enterEventCamera { get; set; }
        public Camera pressEventCamera { get; set; }
    }
}
