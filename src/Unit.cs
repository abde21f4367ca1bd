/*
 * Drives a side-scrolling unit built from up to three body parts, whose hp values add up to its
 * maximum health. A state machine switches between walking, attacking and waiting. Each frame, the
 * walk state casts the collider ahead by one frame of leg movement, then either advances, attacks,
 * or waits behind a stalled ally. Attacks are handed to OffensiveBodyPart components, and the unit
 * walks again once none of them is mid-attack. When health reaches zero, attacks stop; LateUpdate
 * then plays death animations, leaves one part behind and destroys the unit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Unit : BasicUnit
{
    /// <summary>
    /// Used as a sign: it scales x to mirror the sprite, sets the cast and move direction, and is
    /// compared with Mathf.Sign in CheckCollision, so it must be 1 or -1.
    /// </summary>
    public int direction = 1;
    public HeadPart head;
    public TorsoPart torso;
    public LegsPart legs;

    public GameObject hitEffectPrefab;

    public AudioClip[] hitSound;
    public AudioClip charlieVoice;

    static int _loopingSpawnCounter = 0;
    public static int loopingSpawnCounter
    {
        // Wraps the stored value modulo 200; for example, setting 205 stores 5.
        get => _loopingSpawnCounter; set => _loopingSpawnCounter = value % 200;
    }

    /// <summary>
    /// Recomputed on every read from the parts currently present, so a unit with no parts has a
    /// maximum of 0.
    /// </summary>
    public int maxHp
    {
        get
        {
            int hpSum = 0;
            foreach (var part in IterateBodyParts())
            {
                hpSum += part.hp;
            }
            return hpSum;
        }
    }

    [SerializeField] int _currentHp;
    public int currentHp
    {
        get => _currentHp;
        set
        {
            // Clamped at zero. Reaching zero stops every attack, and LateUpdate waits for
            // in-progress attacks to end before the unit dies.
            _currentHp = Mathf.Max(0, value);
            if (_currentHp <= 0)
            { // dying
                StopAttacking();
            }
        }
    }

    public bool hasRangedAttack;


    public StateMachine stateMachine = new StateMachine();


    const int state_walk = 0;
    const int state_attack = 1;
    const int state_waiting = 2;

    Rigidbody2D rb2d;
    new Collider2D collider;

    void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
        collider = GetComponent<Collider2D>();

        stateMachine.AddState(state_walk, state_walk_Update);
        stateMachine.AddState(state_attack, state_attack_Update, state_attack_Enter, state_attack_Exit);
        stateMachine.AddState(state_waiting, state_waiting_Update, state_waiting_Enter, state_waiting_Exit);

        // States must be registered before the first transition, which makes walking the starting
        // state.
        stateMachine.Transition(state_walk);
    }

    void Start()
    {
        currentHp = maxHp;
        DetectRangedAttack();
    }

    void Update()
    {
        stateMachine.Update();

        foreach (var part in IterateBodyParts())
        {
            if (part.TryGetComponent(out Animator animator))
            {
                // Each part's animator plays its walk animation only while the unit is in the walk
                // state.
                animator.SetBool("Walk", stateMachine.currentState == state_walk);
            }
        }
        transform.localScale = new Vector3(direction, 1, 1);
    }

    void LateUpdate()
    {
        // The maxHp guard keeps a unit with no parts from being treated as dead.
        if (currentHp <= 0 && maxHp > 0 && !IsAttacking())
        {

            int i = 0;
            // The integer Random.Range excludes its upper bound, so this gives 0, 1 or 2. These
            // match the positions legs, torso, head in IterateBodyParts, and the chosen part is
            // the one left behind. If a part is missing, the later parts shift down one position.
            int random = Random.Range(0, 3);

            if(ResourceManager.get.legs.total == 0)
            {
                random = 0;
            }   
            if (ResourceManager.get.torsos.total == 0)
            {
                random = 1;
            }
            // Later checks override earlier ones. For example, if both the legs and heads totals
            // are zero, random ends as 2, and the head is the part that stays.
            if (ResourceManager.get.heads.total == 0)
            {
                random = 2;
            }


            foreach (var part in IterateBodyParts())
            {
                part.stateMachine.Transition(i == random ? BodyPart.state_deathAnimRemain : BodyPart.state_deathAnim);
                i++;
            }

            // Only player-side deaths are counted. The dialog plays only for this exact mix of
            // head, torso and leg creatures.
            if(MinionDeathTracker.get && faction == Faction.Player)
            {
                MinionDeathTracker.get.RegisterDeath();
                if(head && torso && legs && head.creature == Creature.Snakewoman && torso.creature == Creature.Werewolf && legs.creature == Creature.Skeleton)
                {
                    print("Nooo! charlie"); 
                    CallDialog.get.Dialog(charlieVoice, "Charlie! Nooooooo!!",1,0.05f);

                }
            }
            // The unit is removed at the end of the frame, after its parts have been told to play
            // their death animations.
            Destroy(gameObject);
        }
    }

    public bool CheckCollision(out RaycastHit2D collisionResult, out BasicUnit otherUnit)
    {
        // Only the first five hits are kept. The cast reaches as far as the legs move in one
        // frame, so contacts are found before the unit steps into them.
        RaycastHit2D[] results = new RaycastHit2D[5];
        int hits = collider.Cast(direction * Vector2.right, results, legs.speed * Time.deltaTime);

        if (hits > 0)
        {
            for (int i = 0; i < hits; i++)
            {
                RaycastHit2D result = results[i];
                // Hits behind the unit are skipped. Unity's Mathf.Sign returns 1 for zero, so a
                // collider at the same x counts as ahead when direction is 1. The first qualifying
                // hit is returned.
                if (Mathf.Sign(result.collider.transform.position.x - transform.position.x) == direction && // same direction
                result.collider.TryGetComponent(out BasicUnit otherunit)) // is a unit
                {
                    collisionResult = result;
                    otherUnit = otherunit;
                    return true;
                }
            }
        }
        collisionResult = default;
        otherUnit = default;
        return false;
    }

    void state_walk_Update()
    {
        if (legs)
        {
            bool hasMoved = true;
            if (CheckCollision(out RaycastHit2D collisionResult, out BasicUnit otherUnit))
            {
                Unit unitCast = otherUnit as Unit;

                // The unit attacks an enemy. It also attacks when it has a ranged torso and the
                // ally in front is fighting or is not a Unit, letting it shoot from behind.
                if (otherUnit.faction != faction || (hasRangedAttack && (unitCast == null || unitCast.stateMachine.currentState != state_walk)))
                // is enemy or (it has ranged attack and is fighting already)
                {
                    // The unit moves up to the contact point minus 0.01 so the colliders do not
                    // overlap.
                    rb2d.position += direction * (collisionResult.distance - 0.01f) * Vector2.right;
                    stateMachine.Transition(state_attack);
                    hasMoved = false;
                }
                else if (unitCast == null || unitCast.stateMachine.currentState != state_walk) // is friend and it's not walking
                {
                    rb2d.position += direction * (collisionResult.distance - 0.01f) * Vector2.right;
                    stateMachine.Transition(state_waiting);
                    hasMoved = false;
                }
            }

            if (hasMoved)
            {
                rb2d.position += direction * Vector2.right * legs.speed * Time.deltaTime;
            }

        }
    }


    void state_attack_Enter()
    {
        foreach (var part in IterateBodyParts())
        {
            if (part.TryGetComponent(out OffensiveBodyPart offensiveBodyPart))
            {
                offensiveBodyPart.StartAttacking();
            }
        }
    }

    void state_attack_Update()
    {

        // Losing the target stops new attacks, but the state changes only after any swing in
        // progress has finished.
        if(!CheckCollision(out RaycastHit2D collisionResult, out BasicUnit otherUnit))
        {
            StopAttacking();
        }

        if (!IsAttacking())
        {
            stateMachine.Transition(state_walk);
        }
    }

    void StopAttacking()
    {
        foreach (var part in IterateBodyParts())
        {
            if (part.TryGetComponent(out OffensiveBodyPart offensiveBodyPart))
            {
                offensiveBodyPart.StopAttacking();
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any offensive part reports inAttack.
    /// </summary>
    bool IsAttacking()
    {
        bool isAttacking = false;
        foreach (var part in IterateBodyParts())
        {
            if (part.TryGetComponent(out OffensiveBodyPart offensiveBodyPart) && offensiveBodyPart.inAttack)
            {
                isAttacking = true;
                break;
            }
        }

        return isAttacking;
    }

    void state_attack_Exit()
    {
    }

    void state_waiting_Enter()
    {
    }

    void state_waiting_Update()
    {
        if (CheckCollision(out RaycastHit2D collisionResult, out BasicUnit otherUnit))
        {
            Unit unitCast = otherUnit as Unit;
            // The unit resumes walking when the blocker is an enemy, since the walk state then
            // switches to attacking, or when the ally ahead starts walking, or when nothing is
            // ahead.
            if (otherUnit.faction != faction || (unitCast != null && unitCast.stateMachine.currentState == state_walk))
            { // is walking
                stateMachine.Transition(state_walk);
                return;
            }
        }
        else
        {
            stateMachine.Transition(state_walk);
        }
    }

    void state_waiting_Exit()
    {
    }

    public IEnumerable<BodyPart> IterateBodyParts()
    {
        // The order legs, torso, head decides which part the death index in LateUpdate picks.
        if (legs) yield return legs;
        if (torso) yield return torso;
        if (head) yield return head;
    }

    public void AttachBodyPart(BodyPart prefab)
    {
        var obj = Instantiate(prefab);
        // Passing false keeps the prefab's local position and scale under the unit.
        obj.transform.SetParent(transform, false);

        // The new part replaces any existing part of the same type, which is destroyed.
        // Afterwards, ranged ability and full health are recomputed for the new set of parts.
        switch (obj.GetPartType())
        {
            case BodyPartType.Legs:
                DiscardBodyPart(legs);
                legs = obj as LegsPart;
                break;
            case BodyPartType.Torso:
                DiscardBodyPart(torso);
                torso = obj as TorsoPart;
                break;
            case BodyPartType.Head:
                DiscardBodyPart(head);
                head = obj as HeadPart;
                break;
        }

        DetectRangedAttack();
        currentHp = maxHp;
    }

    void DetectRangedAttack()
    {
        hasRangedAttack = false;
        // Only a torso with an OffensiveBodyPart that has a projectile prefab gives a ranged
        // attack.
        if (torso && torso.TryGetComponent(out OffensiveBodyPart torsoAttack) && torsoAttack.projectilePrefab != null)
        {
            hasRangedAttack = true;
        }
    }

    public void DiscardBodyPart(BodyPart part)
    {
        if (part == null) return;
        Destroy(part.gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        int state = stateMachine.currentState;

        if (state != state_walk) return;

        collision.TryGetComponent(out Unit unit);
    }

    public override void TakeDamage(int damage)
    {
        // Hits on a unit already at zero health are ignored, so a dying unit doesn't flash or
        // sound again. The integer Random.Range makes every index from 0 to Length-1 a possible
        // clip.
        if(currentHp > 0)
        {
            GetComponent<Flash>().DoFlash();
            currentHp -= damage;
            if(hitEffectPrefab != null)
                Instantiate(hitEffectPrefab).transform.position = transform.position;

            CallDialog.get.Dialog(hitSound[Random.Range(0,hitSound.Length)], "", 0, 0);
        }
    }

    /// <summary>
    /// GetComponentInChildren also checks this object and returns the first match, so only one part
    /// of each type is referenced.
    /// </summary>
    private void OnValidate()
    {
        ///For convenience to editor independently of the enemy or minion/player
        legs = GetComponentInChildren<LegsPart>();
        torso = GetComponentInChildren<TorsoPart>();
        head = GetComponentInChildren<HeadPart>();
    }
}
