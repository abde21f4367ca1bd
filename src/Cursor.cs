/*
 * Replaces the system pointer with an object that follows the mouse in world space and mirrors its
 * sprite onto a canvas image. Each frame it picks the nearest enemy Unit among the colliders it
 * overlaps and shows the deadly sprite. When the cooldown has run out, the sprite wiggles and a
 * left click spawns an arrow aimed at that unit, then restarts the cooldown. During the cooldown
 * the sprite is drawn half transparent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cursor : MonoBehaviour {
	public float cooldown = 0.5f;
	/// <summary>
	/// Starts at -1 so the first click is allowed, and it only counts down while positive.
	/// </summary>
	float cooldownTimer = -1;

	public Sprite normalSprite;
	public Sprite deadlySprite;
	public GodArrow arrowPrefab;
	public Image canvasCursor;
	Collider2D collider;
	SpriteRenderer spriteRenderer;
	Vector3 baseSpritePos;

	void Start () {
		collider = GetComponent<Collider2D>();
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		UnityEngine.Cursor.visible = false;
		baseSpritePos = spriteRenderer.transform.localPosition;
	}

	List<Collider2D> results = new List<Collider2D>(2);
	void Update () {
		if (cooldownTimer > 0) {
			cooldownTimer -= Time.deltaTime;
		}

        // move cursor
        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;
        transform.position = mousePos;

		// check for overlaps
		ContactFilter2D filter = new ContactFilter2D();
		filter.NoFilter();
		// OverlapCollider only fills the list it is given; hitCount is the number of hits stored, and
		// the loop reads only that many.
		var hitCount = collider.OverlapCollider(filter, results);

		// The idle look is reset every frame; the branches below change it only while an enemy is
		// under the cursor.
		spriteRenderer.sprite = normalSprite;
		spriteRenderer.transform.localPosition = baseSpritePos;
		spriteRenderer.color = Color.white;
		if (hitCount > 0) {
			Unit target = null;
			for (int i = 0; i < hitCount; i++) {
				var unit = results[i].GetComponent<Unit>();
				if (unit != null && unit.faction == Faction.Enemy) {
					if (target == null || Vector2.Distance(transform.position, unit.transform.position) < Vector2.Distance(transform.position, target.transform.position))
						target = unit;
				}
			}
			if (target != null) {
				spriteRenderer.sprite = deadlySprite;
				if (cooldownTimer <= 0) {
                    // The sprite wiggles ±0.2 units along a 135° diagonal with a 0.5-second
                    // period.
                    const float angle = 3 * Mathf.PI / 4;
                    var animOffset = Mathf.Sin(2 * Mathf.PI * Time.time / 0.5f) * 0.2f;
                    spriteRenderer.transform.localPosition = baseSpritePos + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * animOffset;

					if (Input.GetMouseButtonDown(0)) {
						var arrow = Instantiate(arrowPrefab);
						arrow.target = target;
						// The arrow starts 12 units left of the target, at height 7.
						arrow.transform.position = new Vector3(target.transform.position.x - 12, 7, 0);
						cooldownTimer = cooldown;
					}
				} else {
					spriteRenderer.color = new Color(1, 1, 1, 0.5f);
				}
			}
		}

		canvasCursor.sprite = spriteRenderer.sprite;
		canvasCursor.transform.position = Camera.main.WorldToScreenPoint(spriteRenderer.transform.position);
	}
}
