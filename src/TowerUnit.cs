/*
 * A tower with hit points: each hit while it is alive flashes it, shakes the camera, spawns a hit
 * effect, updates the health bar and plays a random hit sound. A player tower also calls out one
 * time in ten. At zero it runs an explosion sequence, sinks away, and loads the Lose scene for the
 * player's tower or Win otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TowerUnit : BasicUnit {
    public int maxHp = 10;
    public int currentHp;

    public UIHealthBar healthbar;

    public GameObject hitEffectPrefab;

    public Transform hitEffectPosition;
    public Transform[] explosionPoints;
    public AudioClip[] hitSound;
    public AudioClip hitVoice;
    Flash flash;

    // Use this for initialization
    void Start() {
        currentHp = maxHp;
        flash = GetComponent<Flash>();
        if (healthbar) {
            healthbar.Health = 1.0f;
        }
    }

    public override void TakeDamage(int damage) {
        // Hits after hp reaches 0 are ignored, so GoBoom starts only once.
        if (currentHp > 0) {
            currentHp -= damage;

            flash.DoFlash();

            ScreenShake.get.ShakeCamera(0.1f, 0.3f);
            if (faction == Faction.Player) {
                if (Random.value <= 0.1f) {
                    CallDialog.get.Dialog(hitVoice, "Minions! What are you doing!!", 3, 0.05f);
                }
            }

            if (hitEffectPrefab != null && hitEffectPosition != null) {
                Instantiate(hitEffectPrefab).transform.position = hitEffectPosition.position;
            }

            if (healthbar) {
                // For example, 7 of 10 hp sets the bar to 0.7, and the bar's setter clamps any
                // overshoot below zero.
                healthbar.Health = (float)currentHp / maxHp;
            }

            if (currentHp <= 0) {
                currentHp = 0;
                print($"{gameObject.name} DESTROYED. somebody probably won now.");
                StartCoroutine(GoBoom());
            }

            CallDialog.get.Dialog(hitSound[Random.Range(0, hitSound.Length)]);
        }
    }

    IEnumerator GoBoom() {
        // Three rounds over every explosion point, 0.1 seconds apart, take 0.3 seconds per point.
        ScreenShake.get.ShakeCamera(0.3f * explosionPoints.Length, 0.7f);
        for (int i = 0; i < 3; i++) {
            foreach (var point in explosionPoints) {
                Instantiate(hitEffectPrefab).transform.position = point.position;
                flash.DoFlash();
                CallDialog.get.Dialog(hitSound[Random.Range(0, hitSound.Length)]);
                yield return new WaitForSeconds(0.1f);
            }
        }
        GetComponent<SpriteRenderer>().sortingOrder = 9;
        var speed = 30f;
        // The tower rises at 30 units per second and decelerates by 100 per second each second
        // until it falls. Meanwhile it drifts away from x = 0 at 10 units per second until it
        // drops below y = -50.
        while (transform.position.y > -50) {
            speed -= 100 * Time.deltaTime;
            transform.position += Vector3.up * speed * Time.deltaTime;
            transform.position += Vector3.right * Mathf.Sign(transform.position.x) * 10 * Time.deltaTime;
            yield return null;
        }
        this.gameObject.SetActive(false);
        SceneManager.LoadScene(faction == Faction.Player ? "Lose" : "Win");
    }
}
