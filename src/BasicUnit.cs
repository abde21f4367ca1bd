/*
 * Abstract base for anything with a faction that can take damage.
 */
using UnityEngine;

public abstract class BasicUnit : MonoBehaviour {
    public Faction faction;
    public abstract void TakeDamage(int damage);
}
