using UnityEngine;

/// <summary>
/// Test helper: the H, T and L keys swap prefab parts onto the unit.
/// </summary>
public class UnitBuilder : MonoBehaviour
{
    public Unit unit;

    public HeadPart head;
    public TorsoPart torso;
    public LegsPart legs;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            unit.AttachBodyPart(head);
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            unit.AttachBodyPart(torso);
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            unit.AttachBodyPart(legs);
        }
    }
}
