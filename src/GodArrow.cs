using UnityEngine;

/// <summary>
/// Flies to its target and damages it on arrival; it goes away with a target that is gone first.
/// </summary>
public class GodArrow : MonoBehaviour {
    public Unit target;
    public float speed = 30;
    public int damage = 1;

    void Update() {
        if (!target) {
            Destroy(gameObject);
            return;
        }
        var offset = target.transform.position - transform.position;
        var step = speed * Time.deltaTime;
        if (offset.magnitude <= step) {
            target.TakeDamage(damage);
            Destroy(gameObject);
        } else {
            transform.position += offset.normalized * step;
        }
    }
}
