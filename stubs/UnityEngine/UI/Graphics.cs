// Stand-in for UnityEngine.UI: Graphic, Image and Text as plain data (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        // The sprite's size in pixels, at the canvas's 100 reference pixels per unit.
        public void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null)
            {
                return;
            }
            rectTransform.sizeDelta = m_Sprite.rect.size * (100f / m_Sprite.pixelsPerUnit);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
