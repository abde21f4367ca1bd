/*
 * Holds the dialog controller and both health bars, and warns in the editor when any of them is
 * unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public DialogController dialogController;
    public UIHealthBar playerHealthBar;
    public UIHealthBar EnemyHealthBar;

    private void OnValidate()
    {
        if (!dialogController || !playerHealthBar || !EnemyHealthBar)
        {
            Debug.LogWarning("UI Controller is missing refrences!");
        }
    }

}
