/*
 * Head body part; its type picks the resource stack it counts toward.
 */
using UnityEngine;

public class HeadPart : BodyPart {
    public override BodyPartType GetPartType() {
        return BodyPartType.Head;
    }

}
