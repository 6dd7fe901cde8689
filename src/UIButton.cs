using UnityEngine;

/// <summary>
/// Marks a screen button that enters with the Effect on its object; ShowUIButton brings in every
/// such button of the scene.
/// </summary>
public class UIButton : MonoBehaviour
{
    public static void ShowUIButton()
    {
        foreach (UIButton button in FindObjectsOfType<UIButton>())
        {
            Effect effect = button.GetComponent<Effect>();
            if (effect != null)
            {
                effect.show();
            }
        }
    }
}
