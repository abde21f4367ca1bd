/*
 * Drives a unit part's attacks: while attacking is requested, it triggers the Attack animation
 * once every attackInterval seconds. Attack then deals the blow. Without a projectile prefab it
 * damages a colliding unit of another faction; with one, it fires a projectile that carries the
 * unit's direction and faction.
 */
using UnityEngine;

public class OffensiveBodyPart : MonoBehaviour {
    public int damage = 1;
    public float attackInterval = 1;
    /// <summary>
    /// -1: No Cooldown
    /// </summary>
    float timer = -1;
    public Projectile projectilePrefab;
    public Transform projectileSpawn;
    public AudioClip attackSound;

    Animator animator;
    Unit unit;

    bool shouldAttack;
    public bool inAttack {
        get {
            // Because && binds before ||, this is true while attacking is requested, or while the
            // interval is running and the animator's current state is tagged Attack.
            return timer > 0 && InAttackAnimation() || shouldAttack;
        }
    }

    void Start() {
        animator = GetComponent<Animator>();
        unit = GetComponentInParent<Unit>();
    }

    public void StartAttacking() {
        shouldAttack = true;
        PlayAttackAnimation();
    }

    public void StopAttacking() {
        shouldAttack = false;
    }

    public bool InAttackAnimation() {
        return animator.GetCurrentAnimatorStateInfo(0).IsTag("Attack");
    }

    void Update() {
        timer -= Time.deltaTime;
        if (timer <= 0) {
            if (shouldAttack) {
                PlayAttackAnimation();
            }
        }
    }

    public void PlayAttackAnimation() {
        timer = attackInterval;
        if (projectilePrefab != null) {
            animator.SetTrigger("Attack");
        } else {
            // A melee part only triggers its animation while the unit is colliding with a unit of
            // another faction. The timer restarts either way, so the check repeats one interval
            // later.
            if (unit.CheckCollision(out var _, out var tester) && tester.faction != unit.faction) {
                animator.SetTrigger("Attack");
            }
        }
    }

    public void Attack() {
        if (projectilePrefab == null) {
            if (unit.CheckCollision(out var _, out var tester) && tester.faction != unit.faction) {
                tester.TakeDamage(damage);
            }
        } else {
            var proj = Instantiate(projectilePrefab);
            proj.transform.position = projectileSpawn.position;
            proj.direction = unit.direction;
            proj.faction = unit.faction;
        }

        if (attackSound != null) {
            GetComponent<AudioSource>().PlayOneShot(attackSound);
        }
    }
}
