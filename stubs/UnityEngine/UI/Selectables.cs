// Stand-in for UnityEngine.UI: Selectable, Button, Toggle, ToggleGroup and ScrollRect.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // Interactable unless a CanvasGroup on the way up forbids it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button clicks, unlike Unity, which reacts only
            // to the left button.
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            // Setting isOn raises no onValueChanged event and updates no group, unlike Unity's
            // Toggle, which raises the event and lets its ToggleGroup switch the others off.
            set { m_IsOn = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    // The group's toggles are the ones under it, as the game's icon bars hold them.
    public class ToggleGroup : UIBehaviour
    {
        public void SetAllTogglesOff()
        {
            foreach (Toggle toggle in GetComponentsInChildren<Toggle>(true))
            {
                toggle.isOn = false;
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private bool m_Inertia = true;

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }
    }
}
