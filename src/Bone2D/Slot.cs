using UnityEngine;

namespace Bone2D
{
    /// <summary>
    /// A 2D skeleton slot; its color tints the slot's sprite.
    /// </summary>
    public class Slot : MonoBehaviour
    {
        [SerializeField]
        private Color m_color = Color.white;

        public Color color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
                SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
                if (sr != null)
                    sr.color = value;
            }
        }
    }
}
