using UnityEngine;

/// <summary>
/// Shows the SpriteRenderer's own colour mixed with mixColor by mixColorFactor (0: own colour, 1:
/// mixColor).
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteColored : MonoBehaviour {
    public Color mixColor = Color.white;
    public float mixColorFactor;
    SpriteRenderer spriteRenderer;
    Color baseColor;

    void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        baseColor = spriteRenderer.color;
    }

    void LateUpdate() {
        spriteRenderer.color = Color.Lerp(baseColor, mixColor, mixColorFactor);
    }
}
