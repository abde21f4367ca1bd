/*
 * Moves sideways at speed, with the sign of direction, which must be set before Start runs. It
 * hits the first BasicUnit of another faction it touches, then bounces back spinning under heavy
 * gravity and is destroyed below y = -10.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
    public Faction faction;
    public float speed = 5;
    public int damage = 1;
    public int direction;

    Rigidbody2D rb2d;
    void Awake() {
        rb2d = GetComponent<Rigidbody2D>();
    }

    // Use this for initialization
    void Start() {
        rb2d.velocity = Vector2.right * direction * speed;
        GetComponent<SpriteRenderer>().flipX = direction < 0;
    }
    private void Update() {
        if (rb2d.position.y < -10) {
            Destroy(gameObject);
        }
    }
    bool hit;
    private void OnTriggerEnter2D(Collider2D collision) {
        // The hit flag stops a projectile that is already falling from dealing damage again.
        if (!hit && collision.TryGetComponent(out BasicUnit basic) && basic.faction != this.faction) {
            hit = true;
            basic.TakeDamage(damage);
            rb2d.gravityScale = 7;
            var vel = rb2d.velocity;
            vel.x *= -0.6f;
            vel.y = 7;
            rb2d.velocity = vel;
            rb2d.angularVelocity = 200;
        }
    }
}
