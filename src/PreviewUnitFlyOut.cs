/*
 * Flies the preview upward with a speed that grows by 3000 each second. Once its local height
 * passes 100, it spawns a player unit from its parts at the spawn point, advances the spawn
 * counter and destroys itself.
 */
using UnityEngine;

public class PreviewUnitFlyOut : MonoBehaviour {
    public Transform playerSpawnPos;
    public Unit playerUnitPrefab;
    public HeadPart head;
    public TorsoPart torso;
    public LegsPart legs;

    void Start() {

    }

    float speed;
    void Update() {
        speed += 3000 * Time.deltaTime;
        transform.position += Vector3.up * speed * Time.deltaTime;
        
        if (transform.localPosition.y > 100) {
            var unit = Instantiate(playerUnitPrefab);
            unit.AttachBodyPart(head);
            unit.AttachBodyPart(torso);
            unit.AttachBodyPart(legs);
            unit.transform.position = playerSpawnPos.position;
            Unit.loopingSpawnCounter++;
            Destroy(gameObject);
        }
    }
}
