using UnityEngine;

/// <summary>
/// Legs slot; speed is how many units per second its Unit walks.
/// </summary>
public class LegsPart : BodyPart {
    public float speed = 1;

    public override BodyPartType GetPartType() {
        return BodyPartType.Legs;
    }
}
