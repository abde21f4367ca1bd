using UnityEngine;

/// <summary>
/// Counts the player's minions lost.
/// </summary>
public class MinionDeathTracker : MonoBehaviour {
    public static MinionDeathTracker get;
    public int deaths;

    void Awake() {
        get = this;
    }

    public void RegisterDeath() {
        deaths++;
    }
}
