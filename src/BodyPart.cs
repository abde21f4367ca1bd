/*
 * A body part runs a state machine built in Awake, with states for being attached, two death
 * animations, being collectable and being collected. The plain death animation ends when the part
 * falls below y = -10. The remaining variant keeps its collider, and once it rests on something it
 * becomes collectable. A collectable part bobs in place until the mouse pointer overlaps its
 * collider. Collecting it adds one to the matching creature count in the ResourceManager stack for
 * its part type, plays effects and destroys the object three seconds later. Update has to keep
 * running so the state machine's update callbacks fire.
 */
using UnityEngine;

public abstract class BodyPart : MonoBehaviour {
    #region State Machine Functions

    public const int state_attached = 0;
    public const int state_deathAnim = 1;
    public const int state_deathAnimRemain = 2;
    public const int state_collectable = 3;
    public const int state_collecting = 4;

    /// <summary>
    /// Leaving the attached state unparents the part but keeps its current world position.
    /// </summary>
    void state_attached_Exit() {
        transform.SetParent(null, true);
        GetComponent<SpriteColored>().mixColorFactor = 0;
    }
    void state_deathAnim_Enter() {
        StartDeathAnimation();
        var sr = GetComponent<SpriteRenderer>();
        sr.sortingLayerName = "CoolstuffFront";

        var pos = transform.position;
        pos.z = 0;
        transform.position = pos;
    }
    void state_deathAnimRemain_Enter() {
        StartDeathAnimation(true);
        var sr = GetComponent<SpriteRenderer>();
        sr.sortingLayerName = "CoolstuffFront";

        var pos = transform.position;
        pos.z = 0;
        transform.position = pos;
    }
    /// <summary>
    /// The part counts as landed once its speed drops below 0.05 and a 0.02-unit ray cast down from
    /// the bottom centre of its collider hits something.
    /// </summary>
    void state_deathAnimRemain_Update() {
        var posA = new Vector2(collider.bounds.center.x, collider.bounds.min.y);
        if (rb2d.velocity.magnitude  < 0.05f && Physics2D.Raycast(posA, Vector2.down, 0.02f)) {
            stateMachine.Transition(state_collectable);
        }
    }
    /// <summary>
    /// Launches the part upward at 90° ± 60° with a speed of 10 to 15; for example, 120° gives the
    /// direction (-0.5, 0.87). Only the remaining variant keeps its collider enabled, so only that
    /// variant can land.
    /// </summary>
    void StartDeathAnimation(bool remain = false) {
        dead = true;
        rb2d.simulated = true;
        collider.enabled = remain;
        const float degToRad = Mathf.PI / 180;
        var angle = (90 + Random.Range(-60f, 60f)) * degToRad;
        var force = Random.Range(10f, 15f);
        rb2d.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * force;
    }

    public virtual void Update() {
        stateMachine.Update();
    }

    /// <summary>
    /// Parts that do not remain are destroyed once they fall below y = -10.
    /// </summary>
    public void state_deathAnim_Update() {
        if (dead && rb2d.position.y < -10) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The rest position is captured on entering the collectable state, and every bounce is an
    /// offset from it.
    /// </summary>
    Vector2 bounceBasePos;
    /// <summary>
    /// A kinematic body with a trigger collider holds the part where it landed, while the collider
    /// can still be tested against the pointer.
    /// </summary>
    void state_collectable_Enter() {
        rb2d.isKinematic = true;
        rb2d.velocity = Vector2.zero;
        collider.isTrigger = true;
        GetComponent<Animator>().SetBool("Walk", false);
        bounceBasePos = rb2d.position;
    }

    void state_collectable_Update() {
        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;
        if (collider.OverlapPoint(mousePos)) {
            stateMachine.Transition(state_collecting);
        }

        // Scaling x by a large factor gives parts at different positions different bounce phases.
        // The sine has a 0.5-second period and its negative half is clamped to zero, so the part
        // hops up to 0.2 units and then rests between hops.
        var time = Time.time + transform.position.x * 7582.8f;
        rb2d.position = bounceBasePos + Vector2.up * Mathf.Max(0, Mathf.Sin(2 * Mathf.PI * time / 0.5f)) * 0.2f;
    }

    void state_collecting_Enter() {
        // With a null stack nothing is counted, and a creature value outside the four cases
        // changes nothing.
        var stack = ResourceManager.get.GetStack(GetPartType());
        if (stack != null) {
            switch (creature) {
                case Creature.Skeleton:
                    stack.skeleton++;
                    break;
                case Creature.Werewolf:
                    stack.werewolf++;
                    break;
                case Creature.Cyclops:
                    stack.cyclops++;
                    break;
                case Creature.Snakewoman:
                    stack.snakewoman++;
                    break;
                default:
                    break;
            }
        }

        Instantiate(collectEffectPrefab).transform.position = transform.position;
        CallDialog.get.Dialog(collectSound);
        if (Random.value <= collectVoiceChance) {
            ResourceManager.get.CollectSoundEffect();
        }
        GetComponent<SpriteRenderer>().enabled = false;
        Destroy(gameObject, 3);
    }

    void state_collecting_Update() {

    }

    #endregion

    #region Body Part Variables

    public bool dead;
    public int hp = 1;
    public Creature creature;
    public GameObject collectEffectPrefab;
    public AudioClip collectSound;
    public float collectVoiceChance = 0.2f;
    Rigidbody2D rb2d;
    Collider2D collider;

    #endregion

    public StateMachine stateMachine;
    public abstract BodyPartType GetPartType();

    /// <summary>
    /// Physics and the collider start switched off, so physics does not move an attached part;
    /// StartDeathAnimation switches them back on.
    /// </summary>
    public virtual void Awake() {
        rb2d = GetComponent<Rigidbody2D>();
        collider = GetComponent<Collider2D>();
        rb2d.simulated = false;
        collider.enabled = false;

        stateMachine = new StateMachine();
        stateMachine.AddState(state_attached, exit: state_attached_Exit);
        stateMachine.AddState(state_deathAnim, update: state_deathAnim_Update, enter: state_deathAnim_Enter);
        stateMachine.AddState(state_deathAnimRemain, update: state_deathAnimRemain_Update, enter: state_deathAnimRemain_Enter);
        stateMachine.AddState(state_collectable, update: state_collectable_Update, enter: state_collectable_Enter);
        stateMachine.AddState(state_collecting, update: state_collecting_Update, enter: state_collecting_Enter);

        GetComponent<Animator>().logWarnings = false;

        var sr = GetComponent<SpriteRenderer>();
        // Adds five to the sorting order for each step of Unit.loopingSpawnCounter as it stands
        // when the part wakes; a counter of 3 adds 15.
        sr.sortingOrder += Unit.loopingSpawnCounter * 5; 
    }
}

public enum BodyPartType
{
    Legs,
    Torso,
    Head
}

public enum Creature
{
    Skeleton,
    Werewolf,
    Cyclops,
    Snakewoman
}
