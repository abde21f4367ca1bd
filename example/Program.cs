using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part for the game's scripts. It builds the scene, then runs the frame
/// loop at 60 frames a second on commands typed one a line (see README.md).
/// </summary>
public static class Program {
    static readonly string[] unitStates = { "walk", "attack", "waiting" };
    static readonly string[] partStates = { "attached", "falling", "landing", "collectable", "collecting" };

    public static void Main(string[] args) {
        if (args.Length > 0) Random.InitState(int.Parse(args[0]));
        GameScene.Build();
        string line;
        while ((line = System.Console.ReadLine()) != null) {
            var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault()) {
                case null:
                    continue;
                case "wait":
                    GameScene.Run(Number(words[1]));
                    break;
                case "mouse":
                    Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2])));
                    break;
                case "click":
                    if (words.Length > 1 && !GameScene.Click(words[1])) System.Console.WriteLine("no " + words[1]);
                    if (words.Length == 1) Input.PressMouseButton();
                    GameScene.Run(GameScene.frameTime);
                    break;
                case "key":
                    Input.PressKey((KeyCode)System.Enum.Parse(typeof(KeyCode), words[1], true));
                    GameScene.Run(GameScene.frameTime);
                    break;
                case "status":
                    Status();
                    break;
                default:
                    System.Console.WriteLine("commands: wait S | mouse X Y | click [NAME] | key K | status");
                    break;
            }
            var scene = SceneManager.GetActiveScene().name;
            if (scene != "Main") {
                System.Console.WriteLine("scene " + scene);
                return;
            }
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
    static string At(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", p.x, p.y);
    static string Name(Creature? creature) => creature?.ToString() ?? "-";
    static void Say(string text) => System.Console.WriteLine(text);

    static void Status() {
        Say($"time {Time.time.ToString("0.00", CultureInfo.InvariantCulture)}");
        foreach (var tower in Object.FindObjectsOfType<TowerUnit>())
            Say($"tower {tower.faction} hp {tower.currentHp} bar {tower.healthbar.Health.ToString("0.00", CultureInfo.InvariantCulture)}");
        foreach (var unit in Object.FindObjectsOfType<Unit>())
            Say($"unit {unit.faction} at {At(unit.transform.position)} hp {unit.currentHp}/{unit.maxHp} {unitStates[unit.stateMachine.currentState]}"
                + $" legs {unit.legs?.creature} torso {unit.torso?.creature} head {unit.head?.creature}");
        foreach (var part in Object.FindObjectsOfType<BodyPart>().Where(p => p.transform.parent == null))
            Say($"part {part.GetPartType()} {part.creature} {partStates[part.stateMachine.currentState]} at {At(part.transform.position)}");
        var resources = ResourceManager.get;
        foreach (var type in new[] { BodyPartType.Head, BodyPartType.Torso, BodyPartType.Legs }) {
            var stack = resources.GetStack(type);
            Say($"stack {type} skeleton {stack.skeleton} werewolf {stack.werewolf} cyclops {stack.cyclops} snakewoman {stack.snakewoman}");
        }
        Say($"pending head {Name(resources.pendingHead)} torso {Name(resources.pendingTorso)} legs {Name(resources.pendingLegs)}");
        var dialog = Object.FindObjectsOfType<DialogController>()[0];
        if (dialog.dialogBox.gameObject.activeSelf) Say($"dialog \"{dialog.dialogBoxText.text}\"");
        var menu = Object.FindObjectsOfType<OpenMenuButton>()[0];
        Say($"menu {(menu.menu.gameObject.activeSelf ? "open" : "closed")} {menu.state}");
        Say($"minions lost {MinionDeathTracker.get.deaths}");
        Say($"arrows {Object.FindObjectsOfType<GodArrow>().Length}");
        var cursor = Object.FindObjectsOfType<Cursor>()[0].GetComponentInChildren<SpriteRenderer>();
        Say($"cursor {cursor.sprite?.name}{(cursor.color.a < 1 ? " (cooldown)" : "")}");
    }
}
