/*
 * Spawns an enemy at this object's position, first after 0.5 seconds and then at random intervals
 * (2 to 4 seconds by default). Each enemy is assembled from a random legs, torso and head part,
 * and each spawn advances the shared spawn counter.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour {
    public Unit unitPrefab;

    public LegsPart[] legs;
    public TorsoPart[] torsos;
    public HeadPart[] heads;

    public float minSpawnInterval = 2;
    public float maxSpawnInterval = 4;
    float timer;

    void Awake() {
        timer = 0.5f;
    }

    public void Spawn() {
        var unit = Instantiate(unitPrefab);
        unit.transform.position = transform.position;
        unit.AttachBodyPart(GetRandomBodyPart(legs));
        unit.AttachBodyPart(GetRandomBodyPart(torsos));
        unit.AttachBodyPart(GetRandomBodyPart(heads));
        Unit.loopingSpawnCounter++;
    }

    BodyPart GetRandomBodyPart(BodyPart[] array) {
        // The int Random.Range excludes the max, so every index is valid; an empty array
        // throws.
        return array[Random.Range(0, array.Length)];
    }

    void Update() {
        timer -= Time.deltaTime;
        if (timer <= 0) {
            // A new interval is drawn from the float range for every spawn.
            timer = Random.Range(minSpawnInterval, maxSpawnInterval);
            Spawn();
        }
    }
}
