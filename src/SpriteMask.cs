using UnityEngine;

/// <summary>
/// The X-ray window: the rectangle (in the mask's local units) inside which the masked sprites show.
/// </summary>
public class SpriteMask : MonoBehaviour
{
    public Rect maskSize;
}
