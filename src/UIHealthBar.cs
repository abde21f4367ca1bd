/*
 * Stores health as a fraction clamped to the range 0 to 1 and pushes it to the Slider on the same
 * object; a value of 1.3 is stored and shown as 1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class UIHealthBar : MonoBehaviour
{
    private float health = 1;

    public float Health {
        get {
            return health;
        }set {
            if (value > 1.0f)
            {
                value = 1.0f;
            }
            if (value < 0f)
            {
                value = 0;
            }
            health = value;

            GetComponent<Slider>().value = value;
        }
    }
}
