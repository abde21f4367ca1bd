using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as the Unity scene and its prefabs would be, and runs it as the
/// host does. Art is blank placeholders: sprites and sounds with a name and nothing else.
/// </summary>
public static class GameScene {
    public const float frameTime = 1 / 60f;
    static readonly Creature[] creatures = { Creature.Skeleton, Creature.Werewolf, Creature.Cyclops, Creature.Snakewoman };
    static readonly float[] legSpeeds = { 1.5f, 2.5f, 1, 2 };
    static Transform prefabs;
    static GameObject hitEffect, collectEffect;

    /// <summary>Runs the frame loop for the given seconds, or until another scene is loaded.</summary>
    public static void Run(float seconds) {
        for (int i = 0; i < Mathf.Max(1, (int)(seconds / frameTime + 0.5f)) && SceneManager.GetActiveScene().name == "Main"; i++)
            Engine.Step(frameTime);
    }

    /// <summary>Clicks a UI object as Unity's EventSystem would: pointer enter, click, exit.</summary>
    public static bool Click(string name) {
        var target = GameObject.Find(name);
        if (target == null) return false;
        var data = new PointerEventData();
        target.GetComponent<IPointerEnterHandler>()?.OnPointerEnter(data);
        target.GetComponent<IPointerClickHandler>()?.OnPointerClick(data);
        target.GetComponent<IPointerExitHandler>()?.OnPointerExit(data);
        return true;
    }

    static T Art<T>(string name) where T : Object, new() => new T { name = name };

    /// <summary>A new object under parent at localPosition, with the components in order.</summary>
    static GameObject Make(string name, Transform parent, Vector3 localPosition, params System.Type[] types) {
        var go = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        foreach (var type in types.Where(t => t != typeof(RectTransform))) go.AddComponent(type);
        return go;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, float offsetY = 0) {
        var box = go.GetComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, offsetY);
        return box;
    }

    static T Part<T>(Creature creature, float y, int hp) where T : BodyPart {
        var go = Make(creature + typeof(T).Name.Replace("Part", ""), prefabs, new Vector3(0, y),
            typeof(SpriteRenderer), typeof(SpriteColored), typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(T));
        go.GetComponent<SpriteRenderer>().sprite = Art<Sprite>(go.name);
        Box(go, 0.8f, 0.5f);
        var part = go.GetComponent<T>();
        part.creature = creature;
        part.hp = hp;
        part.collectEffectPrefab = collectEffect;
        part.collectSound = Art<AudioClip>("collect");
        return part;
    }

    static TorsoPart Torso(Creature creature, Projectile projectile) {
        var torso = Part<TorsoPart>(creature, 0.95f, 3);
        torso.GetComponent<Animator>().clips.Add(new AnimationClip {
            name = "Attack", length = 0.5f, events = new[] { new AnimationEvent { time = 0.25f, functionName = "Attack" } }
        });
        torso.gameObject.AddComponent<AudioSource>();
        var attack = torso.gameObject.AddComponent<OffensiveBodyPart>();
        attack.attackSound = Art<AudioClip>(creature + " attack");
        if (creature == Creature.Cyclops) {
            attack.projectilePrefab = projectile;
            attack.projectileSpawn = Make("ProjectileSpawn", torso.transform, new Vector3(0.5f, 0)).transform;
        }
        return torso;
    }

    static Unit UnitPrefab(string name, Faction faction, int direction) {
        var go = Make(name, prefabs, Vector3.zero, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Flash), typeof(Unit));
        go.GetComponent<Rigidbody2D>().isKinematic = true;
        Box(go, 1, 1.8f, 1);
        var unit = go.GetComponent<Unit>();
        unit.faction = faction;
        unit.direction = direction;
        unit.hitEffectPrefab = hitEffect;
        unit.hitSound = new[] { Art<AudioClip>("unit hit") };
        unit.charlieVoice = Art<AudioClip>("charlie");
        return unit;
    }

    static TowerUnit Tower(Transform scene, Faction faction, float x, UIHealthBar healthbar) {
        var go = Make(faction + "Tower", scene, new Vector3(x, 2), typeof(SpriteRenderer), typeof(SpriteColored), typeof(Flash), typeof(BoxCollider2D), typeof(TowerUnit));
        Box(go, 2, 4);
        var tower = go.GetComponent<TowerUnit>();
        tower.faction = faction;
        tower.healthbar = healthbar;
        tower.hitEffectPrefab = hitEffect;
        tower.hitEffectPosition = Make("HitPoint", go.transform, new Vector3(0, 1)).transform;
        tower.explosionPoints = new[] { Make("Boom", go.transform, new Vector3(-0.5f, 1)).transform, Make("Boom", go.transform, new Vector3(0.5f, -1)).transform };
        tower.hitSound = new[] { Art<AudioClip>("tower hit") };
        tower.hitVoice = Art<AudioClip>("tower voice");
        return tower;
    }

    static UIHealthBar HealthBar(Transform canvas, string name, float x) =>
        Make(name, canvas, new Vector3(x, 450), typeof(RectTransform), typeof(Slider), typeof(UIHealthBar)).GetComponent<UIHealthBar>();

    /// <summary>
    /// Destroys the scene that runs and builds the game's scene anew, with its prefabs under an
    /// inactive root; then wakes it and calls OnValidate on its scripts, as the editor does.
    /// </summary>
    public static void Build() {
        SceneManager.LoadScene("Main");
        var scene = new GameObject("Scene").transform;
        scene.gameObject.SetActive(false);
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        hitEffect = Make("HitEffect", prefabs, Vector3.zero, typeof(SpriteRenderer));
        collectEffect = Make("CollectEffect", prefabs, Vector3.zero, typeof(SpriteRenderer));

        var projectileObject = Make("Projectile", prefabs, Vector3.zero, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Projectile));
        projectileObject.GetComponent<Rigidbody2D>().gravityScale = 0;
        Box(projectileObject, 0.3f, 0.3f).isTrigger = true;
        var heads = creatures.Select(c => Part<HeadPart>(c, 1.55f, 2)).ToArray();
        var torsos = creatures.Select(c => Torso(c, projectileObject.GetComponent<Projectile>())).ToArray();
        var legs = creatures.Select((c, i) => {
            var part = Part<LegsPart>(c, 0.35f, 2);
            part.speed = legSpeeds[i];
            return part;
        }).ToArray();
        var enemyUnit = UnitPrefab("EnemyUnit", Faction.Enemy, -1);
        var playerUnit = UnitPrefab("PlayerUnit", Faction.Player, 1);

        Make("Main Camera", scene, new Vector3(0, 3, -10), typeof(Camera), typeof(ScreenShake));
        Box(Make("Ground", scene, new Vector3(0, -1), typeof(BoxCollider2D)), 60, 2);
        var playerSpawn = Make("PlayerSpawn", scene, new Vector3(-8, 0)).transform;
        var spawner = Make("EnemySpawner", scene, new Vector3(8, 0), typeof(EnemySpawner)).GetComponent<EnemySpawner>();
        spawner.unitPrefab = enemyUnit;
        spawner.heads = heads;
        spawner.torsos = torsos;
        spawner.legs = legs;

        var canvas = Make("Canvas", scene, new Vector3(960, 540), typeof(RectTransform), typeof(UIController)).transform;
        var ui = canvas.GetComponent<UIController>();
        ui.playerHealthBar = HealthBar(canvas, "PlayerHealthBar", -700);
        ui.EnemyHealthBar = HealthBar(canvas, "EnemyHealthBar", 700);
        Tower(scene, Faction.Player, -10, ui.playerHealthBar);
        Tower(scene, Faction.Enemy, 10, ui.EnemyHealthBar);

        ui.dialogController = Make("Dialog", canvas, new Vector3(0, 300), typeof(RectTransform), typeof(DialogController)).GetComponent<DialogController>();
        ui.dialogController.dialogBox = Make("DialogBox", ui.dialogController.transform, Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        ui.dialogController.dialogBox.gameObject.SetActive(false);
        ui.dialogController.dialogBoxText = Make("DialogText", ui.dialogController.dialogBox.transform, Vector3.zero, typeof(RectTransform), typeof(Text)).GetComponent<Text>();

        var preview = Make("Preview", canvas, new Vector3(700, -350), typeof(RectTransform)).transform;
        var types = new[] { BodyPartType.Head, BodyPartType.Torso, BodyPartType.Legs };
        for (int t = 0; t < types.Length; t++) {
            var previewImage = Make("Preview" + types[t], preview, new Vector3(0, 60 - 60 * t), typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            previewImage.sprite = Art<Sprite>("empty");
            for (int c = 0; c < creatures.Length; c++) {
                var go = Make(types[t].ToString() + creatures[c], canvas, new Vector3(-300 + 100 * c, -300 - 100 * t), typeof(RectTransform), typeof(BodyPartButton));
                Make("Image", go.transform, Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>().sprite = Art<Sprite>(go.name);
                Make("Count", go.transform, new Vector3(30, -30), typeof(RectTransform), typeof(Text));
                var button = go.GetComponent<BodyPartButton>();
                button.bodyPart = types[t];
                button.creature = creatures[c];
                button.preview = previewImage;
            }
        }

        var flyOut = Make("PreviewUnitFlyOut", prefabs, Vector3.zero, typeof(RectTransform), typeof(PreviewUnitFlyOut)).GetComponent<PreviewUnitFlyOut>();
        flyOut.playerUnitPrefab = playerUnit;
        flyOut.playerSpawnPos = playerSpawn;
        var menuButton = Make("MenuButton", canvas, new Vector3(-850, 450), typeof(RectTransform), typeof(OpenMenuButton)).GetComponent<OpenMenuButton>();
        Make("Image", menuButton.transform, Vector3.zero, typeof(RectTransform), typeof(Image));
        menuButton.menu = (RectTransform)Make("Menu", canvas, Vector3.zero, typeof(RectTransform), typeof(Image)).transform;

        var cursorObject = Make("Cursor", scene, Vector3.zero, typeof(BoxCollider2D), typeof(Cursor));
        Box(cursorObject, 0.5f, 0.5f).isTrigger = true;
        Make("Sprite", cursorObject.transform, Vector3.zero, typeof(SpriteRenderer));
        var cursor = cursorObject.GetComponent<Cursor>();
        cursor.normalSprite = Art<Sprite>("normal");
        cursor.deadlySprite = Art<Sprite>("deadly");
        cursor.arrowPrefab = Make("GodArrow", prefabs, Vector3.zero, typeof(SpriteRenderer), typeof(GodArrow)).GetComponent<GodArrow>();
        cursor.canvasCursor = Make("CanvasCursor", canvas, Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>();

        var game = Make("Game", scene, Vector3.zero, typeof(ResourceManager), typeof(AudioSource), typeof(CallDialog), typeof(MinionDeathTracker));
        game.GetComponent<CallDialog>().uiController = ui;
        var resources = game.GetComponent<ResourceManager>();
        resources.headPrefabs = heads;
        resources.torsoPrefabs = torsos;
        resources.legsPrefabs = legs;
        resources.flyOutPrefab = flyOut;
        resources.preview = preview;
        resources.collectVoices = new[] { Art<AudioClip>("collect voice 1"), Art<AudioClip>("collect voice 2") };

        var minion = Object.Instantiate(playerUnit);
        minion.transform.SetParent(scene, false);
        minion.transform.position = playerSpawn.position;
        foreach (BodyPart part in new BodyPart[] { legs[0], torsos[0], heads[0] })
            Object.Instantiate(part).transform.SetParent(minion.transform, false);
        var builder = minion.gameObject.AddComponent<UnitBuilder>();
        builder.unit = minion;
        builder.head = heads[1];
        builder.torso = torsos[2];
        builder.legs = legs[3];

        scene.gameObject.SetActive(true);
        foreach (var go in Object.FindObjectsOfType<MonoBehaviour>().Select(b => b.gameObject).Distinct().ToArray())
            go.SendMessage("OnValidate");
    }
}
