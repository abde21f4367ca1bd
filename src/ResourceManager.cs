using UnityEngine;

/// <summary>
/// Holds the stacks of collected parts and the parts picked for the next minion. Once a head, a
/// torso and legs are picked, it takes them from the stacks and sends the minion off through a
/// PreviewUnitFlyOut from the preview.
/// </summary>
public class ResourceManager : MonoBehaviour {
    public static ResourceManager get;

    public BodyPartStack heads = new BodyPartStack();
    public BodyPartStack torsos = new BodyPartStack();
    public BodyPartStack legs = new BodyPartStack();

    public Creature? pendingHead;
    public Creature? pendingTorso;
    public Creature? pendingLegs;

    public HeadPart[] headPrefabs;
    public TorsoPart[] torsoPrefabs;
    public LegsPart[] legsPrefabs;
    public PreviewUnitFlyOut flyOutPrefab;
    public Transform preview;
    public AudioClip[] collectVoices;

    void Awake() {
        get = this;
    }

    public BodyPartStack GetStack(BodyPartType type) {
        switch (type) {
            case BodyPartType.Legs:
                return legs;
            case BodyPartType.Torso:
                return torsos;
            case BodyPartType.Head:
                return heads;
            default:
                return null;
        }
    }

    public void CollectSoundEffect() {
        CallDialog.get.Dialog(collectVoices[Random.Range(0, collectVoices.Length)]);
    }

    void Update() {
        if (pendingHead.HasValue && pendingTorso.HasValue && pendingLegs.HasValue) {
            heads.Take(pendingHead.Value);
            torsos.Take(pendingTorso.Value);
            legs.Take(pendingLegs.Value);

            var flyOut = Instantiate(flyOutPrefab);
            flyOut.transform.SetParent(preview.parent, false);
            flyOut.transform.position = preview.position;
            flyOut.head = FindPrefab(headPrefabs, pendingHead.Value);
            flyOut.torso = FindPrefab(torsoPrefabs, pendingTorso.Value);
            flyOut.legs = FindPrefab(legsPrefabs, pendingLegs.Value);

            // Clearing the pending parts also clears the buttons' preview.
            pendingHead = null;
            pendingTorso = null;
            pendingLegs = null;
        }
    }

    static T FindPrefab<T>(T[] prefabs, Creature creature) where T : BodyPart {
        return System.Array.Find(prefabs, part => part.creature == creature);
    }
}
