using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene through the stand-in's frame loop and input, as a player would.
/// </summary>
public class GameTests {
    /// <summary>
    /// The one player unit present after the first frame; Single throws in the constructor unless
    /// there is exactly one.
    /// </summary>
    readonly Unit minion;
    readonly ResourceManager resources;

    public GameTests() {
        // A fixed seed makes every draw from UnityEngine.Random repeat from run to run, so timings
        // and parts asserted below hold each time.
        Random.InitState(1);
        GameScene.Build();
        GameScene.Run(GameScene.frameTime);
        minion = Units(Faction.Player).Single();
        resources = ResourceManager.get;
    }

    static Unit[] Units(Faction faction) => Object.FindObjectsOfType<Unit>().Where(u => u.faction == faction).ToArray();
    /// <summary>
    /// A part with no parent has come off a unit, so these are the parts lying loose in the scene.
    /// </summary>
    static BodyPart[] LooseParts() => Object.FindObjectsOfType<BodyPart>().Where(p => p.transform.parent == null).ToArray();

    /// <summary>
    /// Builds a unit as the game's parts do: the player prefab or the first enemy spawner's prefab,
    /// then legs, torso and head; torso picks the torso prefab by index, and 2 is used below for a
    /// ranged unit.
    /// </summary>
    Unit Spawn(Faction faction, float x, int torso = 0) {
        var unit = Object.Instantiate(faction == Faction.Player ? resources.flyOutPrefab.playerUnitPrefab : Object.FindObjectsOfType<EnemySpawner>()[0].unitPrefab);
        unit.AttachBodyPart(resources.legsPrefabs[0]);
        unit.AttachBodyPart(resources.torsoPrefabs[torso]);
        unit.AttachBodyPart(resources.headPrefabs[0]);
        unit.transform.position = new Vector3(x, 0);
        return unit;
    }

    static void Hover(Vector3 world) => Input.mousePosition = Camera.main.WorldToScreenPoint(world);

    /// <summary>
    /// 100 damage kills the minion; four seconds let its dropped part fall and land, and Single
    /// requires exactly one loose part by then.
    /// </summary>
    BodyPart KillMinionAndLand() {
        minion.TakeDamage(100);
        GameScene.Run(4);
        return LooseParts().Single();
    }

    [Fact]
    public void EnemyWaveSpawnsAUnitOfThreeRandomParts() {
        // Counted from the constructor's frame: no enemy after 0.4 s, one by 0.5 s with all three
        // parts, and a second 4 s later.
        GameScene.Run(0.4f);
        Assert.Empty(Units(Faction.Enemy));
        GameScene.Run(0.1f);
        var enemy = Units(Faction.Enemy).Single();
        Assert.True(enemy.legs && enemy.torso && enemy.head);
        GameScene.Run(4);
        Assert.Equal(2, Units(Faction.Enemy).Length);
    }

    [Fact]
    public void OpposingUnitsMeetAndTheAttackEventDamages() {
        GameScene.Run(6);
        // The enemy with the smallest x is the one nearest the player's side, so it is the one the
        // minion has met.
        var enemy = Units(Faction.Enemy).OrderBy(u => u.transform.position.x).First();
        Assert.Equal(1, minion.stateMachine.currentState);
        Assert.True(minion.currentHp < minion.maxHp && enemy.currentHp < enemy.maxHp);
    }

    [Fact]
    public void ProjectileDamagesOnceThenBouncesAway() {
        var tower = Object.FindObjectsOfType<TowerUnit>().Single(t => t.faction == Faction.Enemy);
        // Single(p => p) keeps the one torso whose projectile prefab is set, using Object's bool
        // conversion, and throws unless exactly one torso has it.
        var projectile = Object.Instantiate(resources.torsoPrefabs.Select(t => t.GetComponent<OffensiveBodyPart>().projectilePrefab).Single(p => p));
        // Placed at x 8 heading right; within a second it must hit the enemy tower exactly once,
        // then be moving left and still short of x 9.
        projectile.transform.position = new Vector3(8, 1);
        projectile.direction = 1;
        GameScene.Run(1);
        Assert.Equal(tower.maxHp - projectile.damage, tower.currentHp);
        var body = projectile.GetComponent<Rigidbody2D>();
        Assert.True(body.velocity.x < 0 && body.position.x < 9);
    }

    [Fact]
    public void DeadUnitLeavesOnePartOfTheTypeWithAnEmptyStack() {
        // One cyclops head and torso are in stock, so of the three parts only the legs, whose
        // stack is empty, stay on the ground after death.
        resources.heads.cyclops = 1;
        resources.torsos.cyclops = 1;
        minion.AttachBodyPart(resources.headPrefabs[3]);
        minion.AttachBodyPart(resources.torsoPrefabs[1]);
        minion.TakeDamage(100);
        GameScene.Run(0.5f);
        Assert.StartsWith("Charlie!", Object.FindObjectsOfType<DialogController>()[0].dialogBoxText.text);
        Assert.Equal(1, MinionDeathTracker.get.deaths);
        // With the 0.5 s above, four seconds in all, enough for the part to land and become
        // collectable.
        GameScene.Run(3.5f);
        var kept = LooseParts().Single();
        Assert.Equal(BodyPartType.Legs, kept.GetPartType());
        Assert.Equal(BodyPart.state_collectable, kept.stateMachine.currentState);
    }

    [Fact]
    public void HoveringACollectablePartAddsItToItsStack() {
        // The kept part is the minion's default skeleton head, so collecting it raises
        // heads.skeleton from 0 to 1.
        var kept = KillMinionAndLand();
        Hover(kept.transform.position);
        GameScene.Run(0.1f);
        Assert.Equal(1, resources.heads.skeleton);
        Assert.False(kept.GetComponent<SpriteRenderer>().enabled);
        // The renderer is hidden at once, but the object itself is removed only within the
        // following three seconds.
        GameScene.Run(3);
        Assert.Empty(LooseParts());
    }

    [Fact]
    public void ThreeButtonClicksBuildAMinionThatMarches() {
        resources.heads.werewolf = resources.torsos.cyclops = resources.legs.snakewoman = 1;
        // No skeleton head is in stock, so this click leaves nothing pending and the preview shows
        // the sprite named empty.
        GameScene.Click("HeadSkeleton");
        GameScene.Run(GameScene.frameTime);
        Assert.Null(resources.pendingHead);
        Assert.Equal("empty", GameObject.Find("PreviewHead").GetComponent<UnityEngine.UI.Image>().sprite.name);
        GameScene.Click("HeadWerewolf");
        GameScene.Click("TorsoCyclops");
        GameScene.Click("LegsSnakewoman");
        GameScene.Run(GameScene.frameTime);
        // Each of the three clicks spent the only part of its kind, so all stacks total zero and
        // the pending head is cleared once the unit is built.
        Assert.Equal(0, resources.heads.total + resources.torsos.total + resources.legs.total);
        Assert.Null(resources.pendingHead);
        GameScene.Run(1);
        var built = Units(Faction.Player).Single(u => u != minion);
        Assert.Equal((Creature.Werewolf, Creature.Cyclops, Creature.Snakewoman), (built.head.creature, built.torso.creature, built.legs.creature));
        Assert.InRange(built.transform.position.x, -7.9f, -6);
    }

    [Fact]
    public void ClickOverAnEnemyCallsDownOneArrowPerCooldown() {
        GameScene.Run(0.5f);
        var enemy = Units(Faction.Enemy).Single();
        // Two clicks on consecutive frames, yet only one arrow appears: the second falls inside
        // the cooldown, during which the cursor is drawn at half alpha.
        for (int click = 0; click < 2; click++) {
            Hover(enemy.transform.position + Vector3.up);
            Input.PressMouseButton();
            GameScene.Run(GameScene.frameTime);
        }
        Assert.Single(Object.FindObjectsOfType<GodArrow>());
        Assert.Equal(0.5f, Object.FindObjectsOfType<Cursor>()[0].GetComponentInChildren<SpriteRenderer>().color.a);
        GameScene.Run(1);
        // The one arrow takes exactly 1 hit point off the enemy.
        Assert.Equal(enemy.maxHp - 1, enemy.currentHp);
    }

    [Theory]
    [InlineData(Faction.Enemy, "Win")]
    [InlineData(Faction.Player, "Lose")]
    public void DestroyedTowerEndsTheGame(Faction faction, string scene) {
        var tower = Object.FindObjectsOfType<TowerUnit>().Single(t => t.faction == faction);
        // Overkill by 5 must still leave the health bar at 0 and the colour mix at exactly 1.
        tower.TakeDamage(tower.maxHp + 5);
        Assert.Equal(0, tower.healthbar.Health);
        Assert.Equal(1, tower.GetComponent<SpriteColored>().mixColorFactor);
        GameScene.Run(GameScene.frameTime);
        // One frame after the tower falls the camera has left its starting place at (0, 3, -10),
        // and within ten seconds the scene named for the result is active.
        Assert.NotEqual(new Vector3(0, 3, -10), Camera.main.transform.position);
        GameScene.Run(10);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DialogIsTypedHeldAndHiddenAndDropsAMessageMeanwhile() {
        var dialog = Object.FindObjectsOfType<DialogController>()[0];
        var voice = new AudioClip { name = "voice" };
        // The first letter shows at once; with these values, Hi is fully typed within 0.2 s and
        // the box is hidden by 0.8 s, and Other, asked for in between, never shows.
        CallDialog.get.Dialog(voice, "Hi", 0.5f, 0.1f);
        Assert.Equal("H", dialog.dialogBoxText.text);
        CallDialog.get.Dialog(voice, "Other");
        GameScene.Run(0.2f);
        Assert.Equal("Hi", dialog.dialogBoxText.text);
        GameScene.Run(0.6f);
        Assert.False(dialog.dialogBox.gameObject.activeSelf);
    }

    [Fact]
    public void SpaceOpensAndClosesTheMenuAndClicksWaitForTheAnimation() {
        var button = Object.FindObjectsOfType<OpenMenuButton>()[0];
        // The key opens the menu; the click on the same object waits for its animation, after
        // which the menu is open at scale 16, and a second click closes it.
        Input.PressKey(KeyCode.Space);
        GameScene.Run(GameScene.frameTime);
        GameScene.Click("MenuButton");
        GameScene.Run(0.2f);
        Assert.True(button.menu.gameObject.activeSelf);
        Assert.Equal(16, button.menu.localScale.y);
        GameScene.Click("MenuButton");
        GameScene.Run(0.2f);
        Assert.False(button.menu.gameObject.activeSelf);
    }

    [Fact]
    public void HKeySwapsTheHeadAndHeals() {
        // Taking 1 damage first makes the heal visible; after the swap the unit has a werewolf
        // head, full hit points and a single HeadPart.
        minion.TakeDamage(1);
        Input.PressKey(KeyCode.H);
        GameScene.Run(GameScene.frameTime);
        Assert.Equal(Creature.Werewolf, minion.head.creature);
        Assert.Equal(minion.maxHp, minion.currentHp);
        Assert.Single(minion.GetComponentsInChildren<HeadPart>());
    }

    [Fact]
    public void OnValidateFillsPartsAndWarnsOnEmptyReferences() {
        Assert.True(minion.legs && minion.torso && minion.head);
        var ui = Object.FindObjectsOfType<UIController>()[0];
        // Clearing one reference makes OnValidate warn; Console.Out is captured for the call and
        // put back before the assertion.
        ui.EnemyHealthBar = null;
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        ui.gameObject.SendMessage("OnValidate");
        Console.SetOut(console);
        Assert.Contains("UI Controller is missing refrences!", output.ToString());
    }

    [Fact]
    public void UnitsQueueBehindFriendsAndARangedOneShootsPastThem() {
        // A unit at x 8.49, forced into state 2, is back in state 1 within 0.1 s, so that spot
        // counts as facing the enemy tower.
        var atTower = Spawn(Faction.Player, 8.49f);
        atTower.stateMachine.Transition(2);
        GameScene.Run(0.1f);
        Assert.Equal(1, atTower.stateMachine.currentState);
        minion.transform.position = new Vector3(0, 0);
        // The enemy stands just right of the minion at 0, the melee unit queues behind at -2 and
        // the ranged unit at -4 shoots past both: states 1, 2 and 1.
        var enemy = Spawn(Faction.Enemy, 1.01f);
        var melee = Spawn(Faction.Player, -2);
        var ranged = Spawn(Faction.Player, -4, 2);
        GameScene.Run(2);
        Assert.Equal((1, 2, 1), (minion.stateMachine.currentState, melee.stateMachine.currentState, ranged.stateMachine.currentState));
        Assert.True(enemy.currentHp < enemy.maxHp - 2);
        enemy.TakeDamage(100);
        GameScene.Run(0.75f);
        // Once the enemy is dead, all three are back in state 0 within 0.75 s.
        Assert.Equal((0, 0, 0), (minion.stateMachine.currentState, melee.stateMachine.currentState, ranged.stateMachine.currentState));
    }

    [Fact]
    public void KeptPartPrefersHeadsThenTorsosThenLegs() {
        // No head is in stock, so the dead minion leaves its head; with one skeleton head stocked,
        // the next unit's kept part is a torso.
        Assert.Equal(BodyPartType.Head, KillMinionAndLand().GetPartType());
        resources.heads.skeleton = 1;
        var next = Spawn(Faction.Player, -8);
        GameScene.Run(GameScene.frameTime);
        next.TakeDamage(100);
        GameScene.Run(4);
        // Contains rather than Single, since the first minion's head is still lying loose.
        Assert.Contains(LooseParts(), p => p.GetPartType() == BodyPartType.Torso);
    }

    [Fact]
    public void UnitWithNoPartsIsNeverRemoved() {
        // A unit with no parts has 0 hit points yet is still present a second later.
        var empty = Object.Instantiate(resources.flyOutPrefab.playerUnitPrefab);
        GameScene.Run(1);
        Assert.True(empty);
        Assert.Equal(0, empty.currentHp);
        var headless = Object.Instantiate(resources.flyOutPrefab.playerUnitPrefab);
        headless.AttachBodyPart(resources.legsPrefabs[0]);
        GameScene.Run(GameScene.frameTime);
        // With only legs it does die, is removed and counts as one death.
        headless.TakeDamage(100);
        GameScene.Run(0.1f);
        Assert.False(headless);
        Assert.Equal(1, MinionDeathTracker.get.deaths);
    }
}
