using System.Collections;
using UnityEngine;

/// <summary>
/// Briefly turns every SpriteColored of the object and its children to its mix colour.
/// </summary>
public class Flash : MonoBehaviour {
    public float duration = 0.1f;

    public void DoFlash() {
        StartCoroutine(FlashRoutine());
    }

    IEnumerator FlashRoutine() {
        var sprites = GetComponentsInChildren<SpriteColored>();
        foreach (var sprite in sprites) {
            sprite.mixColorFactor = 1;
        }
        yield return new WaitForSeconds(duration);
        foreach (var sprite in sprites) {
            if (sprite) {
                sprite.mixColorFactor = 0;
            }
        }
    }
}
