using UnityEngine;

/// <summary>
/// Torso slot; only the part type differs from BodyPart.
/// </summary>
public class TorsoPart : BodyPart {
    public override BodyPartType GetPartType() {
        return BodyPartType.Torso;
    }
}
