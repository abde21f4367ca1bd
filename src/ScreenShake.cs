using System.Collections;
using UnityEngine;

/// <summary>
/// On the camera: shakes it around its rest position.
/// </summary>
public class ScreenShake : MonoBehaviour {
    public static ScreenShake get;
    Vector3 restPosition;

    void Awake() {
        get = this;
        restPosition = transform.position;
    }

    public void ShakeCamera(float duration, float magnitude) {
        StartCoroutine(Shake(duration, magnitude));
    }

    IEnumerator Shake(float duration, float magnitude) {
        for (float time = 0; time < duration; time += Time.deltaTime) {
            transform.position = restPosition + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude));
            yield return null;
        }
        transform.position = restPosition;
    }
}
