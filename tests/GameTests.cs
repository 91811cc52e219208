/*
 * Drives the game frame by frame through the Engine harness and checks its behaviour with xUnit
 * facts. Each fact resets the static state with Load, usually reaches a level with Play, then
 * holds keys through Run and asserts on positions, colliders, sounds, key lists and scene numbers.
 * Because controls are rebound at random, the helpers read the current bindings from GameManager,
 * and the key-list checks are written to hold for any pick.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of ../shared/jobs.md, through the example's scenes; keys are picked at random, so
/// each test reads the bindings from GameManager and checks what holds whatever the pick.</summary>
public class GameTests
{
    static GameManager gm => GameManager.Instance;
    static S_PlayerController player => gm.PlayerController;
    static Vector3 Pos => player.transform.position;
    /// <summary>
    /// A new array is built on every read, so a copy taken before a shuffle stays fixed and Changed
    /// can compare the live bindings against it.
    /// </summary>
    static KeyCode[] Bindings => new[] { gm.jump, gm.left, gm.right, gm.crouch, gm.action, gm.dash };
    /// <summary>
    /// Place multiplies this index by 100, so level 2's origin is at x = 200 and its spawn at (200,
    /// 0.5).
    /// </summary>
    static int Level => Scenes.Get<int>(gm, "currentLevelIndex");

    /// <summary>Loads the example's scene from a fresh start.</summary>
    static void Load(int scene)
    {
        // Destroying the old manager and clearing Instance keeps the keys, level and checkpoint of
        // an earlier fact from reaching the next one through gm.
        if (GameManager.Instance) Object.Destroy(GameManager.Instance.gameObject);
        GameManager.Instance = null;
        // Resets the quit flag the menu fact sets, and fixes the step at 0.02 s (50 frames a
        // second), since some facts change it.
        Engine.quit = false;
        Time.deltaTime = 0.02f;
        Scenes.Register();
        Engine.Load(scene);
    }

    /// <summary>Scene 1, moved on to the level, the player settled on its spawn point.</summary>
    static void Play(int level = 0)
    {
        Load(1);
        // One frame after loading, then the level jumps, then five frames so the player settles on
        // the spawn point.
        Run(1);
        for (int i = 0; i < level; i++) gm.GoToNextLevel();
        Run(5);
    }

    /// <summary>
    /// Held keys stay down for every frame of the call; because the set is cleared first, any key
    /// not passed counts as released, and Run(n) with no keys releases everything.
    /// </summary>
    static void Run(int frames, params KeyCode[] held)
    {
        Engine.keys.Clear();
        Engine.keys.UnionWith(held);
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    /// <summary>Puts the player at a place of the current level.</summary>
    static void Place(float x, float y) => player.transform.position = new Vector3(100 * Level + x, y);

    /// <summary>
    /// Returns a Unity object, so after it is destroyed it compares false, which lets facts use
    /// Assert.False(enemy) to mean the object is gone.
    /// </summary>
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Counts positions whose key differs, e.g. before {W,A,D,S,E,Q} and after {W,A,D,S,E,R} gives
    /// 1.
    /// </summary>
    static int Changed(KeyCode[] before) => Bindings.Where((k, n) => k != before[n]).Count();

    /// <summary>Every key in exactly one list, and the six controls distinct and in use.</summary>
    static void AssertKeys()
    {
        // Sorting both sides means a key missing from every list, or present in two, makes the
        // sequences differ.
        Assert.Equal(Scenes.KeyOrder.OrderBy(k => k), gm.keysInUse.Concat(gm.keysOn).Concat(gm.keysOff).OrderBy(k => k));
        // The six bindings sorted must equal keysInUse sorted, so keysInUse holds exactly those
        // controls and no other key.
        Assert.Equal(Bindings.OrderBy(k => k), gm.keysInUse.OrderBy(k => k));
    }

    [Fact]
    public void MainMenuShowsCreditsQuitsAndStarts()
    {
        Load(0);
        var menu = Find<MainMenu>();
        // Control+Insert opens the credits, Backspace returns to the menu, Escape sets the quit
        // flag, and Shift+Return loads scene 1.
        Run(1, KeyCode.LeftControl, KeyCode.Insert);
        Assert.False(menu.menu.activeSelf);
        Assert.True(menu.credits.activeSelf);
        Run(1, KeyCode.Backspace);
        Assert.True(menu.menu.activeSelf);
        Assert.False(menu.credits.activeSelf);
        Run(1, KeyCode.Escape);
        Assert.True(Engine.quit);
        Run(1, KeyCode.LeftShift, KeyCode.Return);
        Assert.Equal(1, Engine.scene);
    }

    [Fact]
    public void ESAndCHeldTogetherGoBackToTheMenu()
    {
        Play();
        // E and S alone leave the scene as it is; only with C added does it return to scene 0, and
        // the same chord works from scene 2.
        Run(1, KeyCode.E, KeyCode.S);
        Assert.Equal(1, Engine.scene);
        Run(1, KeyCode.E, KeyCode.S, KeyCode.C);
        Assert.Equal(0, Engine.scene);
        Load(2);
        Run(1, KeyCode.E, KeyCode.S, KeyCode.C);
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void TheKeyboardColoursEachKeyByItsList()
    {
        Play();
        AssertKeys();
        // 27 keys in all: 6 in use and 21 on, with none off until damage.
        Assert.Equal(21, gm.keysOn.Count);
        Assert.Empty(gm.keysOff);
        // Damage turns some keys off so the loop sees all three colours.
        gm.GetDamage();
        var keyboard = Find<Keyboard>();
        for (int n = 0; n < 27; n++)
        {
            var key = Scenes.KeyOrder[n];
            Assert.Equal(gm.keysInUse.Contains(key) ? keyboard.inUse : gm.keysOn.Contains(key) ? keyboard.on : keyboard.off, keyboard.keys[n].color);
        }
    }

    [Fact]
    public void WalkingFollowsTheBoundKeysAndStopsAtAWall()
    {
        Play();
        var sprite = player.GetComponent<SpriteRenderer>();
        // 20 frames are 0.4 s; ending between 1.1 and 1.2 from the spawn at x = 0 means about 2.75
        // to 3 units a second.
        Run(20, gm.right);
        Assert.InRange(Pos.x, 1.1f, 1.2f);
        Assert.False(sprite.flipX);
        var x = Pos.x;
        // Holding both directions nearly cancels out, allowing at most 0.07 of drift.
        Run(20, gm.left, gm.right);
        Assert.InRange(Pos.x, x, x + 0.07f);
        Run(60, gm.left);
        Assert.InRange(Pos.x, -1.3f, -1.15f);
        // The sprite is checked after release, so it keeps facing left once walking stops.
        Run(5);
        Assert.True(sprite.flipX);

        var oldRight = gm.right;
        gm.ShuffleAllKeys();
        x = Pos.x;
        // ShuffleAllKeys replaces every control (see the last fact), so the old right key moves
        // nothing while the new one does.
        Run(10, oldRight);
        Assert.Equal(x, Pos.x);
        Run(10, gm.right);
        Assert.True(Pos.x > x + 0.4f);
    }

    [Fact]
    public void AJumpLeavesTheGroundAndHoldingItGivesNoSecondOne()
    {
        Play();
        float ground = Pos.y, top = ground;
        // 25 frames are 0.5 s; the peak must rise 0.3 to 0.5, and ending below the peak shows the
        // held key gave no second jump.
        for (int i = 0; i < 25; i++)
        {
            Run(1, gm.jump);
            top = System.Math.Max(top, Pos.y);
        }
        Assert.InRange(top - ground, 0.3f, 0.5f);
        Assert.True(Pos.y < top);
    }

    [Fact]
    public void CrouchingShrinksSpeedsUpAndCannotStandUnderACeiling()
    {
        Play();
        var capsule = player.GetComponent<CapsuleCollider2D>();
        Run(2, gm.crouch);
        Assert.Equal(new Vector2(0.3f, 0.3f), capsule.size);
        var x = Pos.x;
        // 11 frames are 0.22 s, so 0.8 units means crouch-walking runs near 3.6 units a second,
        // faster than walking.
        Run(11, gm.crouch, gm.right);
        Assert.InRange(Pos.x - x, 0.79f, 0.81f);
        Run(60, gm.crouch, gm.right);
        Assert.InRange(Pos.x, 5.3f, 6.7f);
        // Released but still under the ceiling, the collider keeps its crouched size; it only
        // grows back once the player has walked clear.
        Run(5);
        Assert.Equal(new Vector2(0.3f, 0.3f), capsule.size);
        Run(40, gm.right);
        Assert.Equal(new Vector2(0.5f, 0.9f), capsule.size);
    }

    [Fact]
    public void ADashIsFlatAndWaitsForItsCooldownAndForStanding()
    {
        Play();
        var sound = player.GetComponent<AudioSource>();
        var slider = player.dashSlider.GetComponent<Slider>();
        var start = Pos;
        // For 16 frames (0.32 s) after the press y stays within 0.001 of its start while x gains
        // 2.5 to 2.7.
        Run(1, gm.dash);
        for (int i = 0; i < 16; i++)
        {
            Run(1);
            Assert.Equal(start.y, Pos.y, 3);
        }
        Assert.InRange(Pos.x - start.x, 2.5f, 2.7f);
        Assert.Equal(1, sound.plays);
        Assert.True(player.dashSlider.activeSelf);
        // The cooldown slider shows and has refilled to about a third.
        Assert.InRange(slider.value, 0.3f, 0.35f);

        var x = Pos.x;
        // A second press during the cooldown moves nothing; 20 frames later the slider hides, and
        // a press while crouched still moves nothing and plays no sound.
        Run(1, gm.dash);
        Run(5);
        Assert.Equal(x, Pos.x);
        Run(20);
        Assert.False(player.dashSlider.activeSelf);
        Run(2, gm.crouch);
        Run(5, gm.crouch, gm.dash);
        Assert.Equal(x, Pos.x);
        Assert.Equal(1, sound.plays);
    }

    [Fact]
    public void TheExitInRangeStartsTheNextLevelOnceAfterItsDelay()
    {
        Play();
        var sound = Find<NextLevel>().GetComponent<AudioSource>();
        // Action away from the exit does nothing; at x = 11.7 the sound plays within 10 frames,
        // but the level only changes 10 frames later.
        Run(5, gm.action);
        Assert.Equal(0, sound.plays);
        Place(11.7f, 0.5f);
        Run(10, gm.action);
        Assert.Equal(1, sound.plays);
        Assert.Equal(0, Level);
        Run(10, gm.action);
        Assert.Equal(1, Level);
    }

    [Fact]
    public void LevelsStartAtTheirSpawnPointAndTheLastLeadsToSceneTwo()
    {
        Play();
        gm.GoToNextLevel();
        // Each level spawns at (100 × index, 0.5), and the checkpoint is reset to that spawn.
        Assert.Equal(new Vector3(100, 0.5f), Pos);
        Assert.Equal(Pos, gm.lastCheckpoint);
        Assert.False(player.dashSlider.activeSelf);
        // Going back twice from level 1 wraps to level 5, whose spawn shows the dash slider; going
        // on from level 5 loads scene 2 after a frame.
        gm.GoToPreviousLevel();
        gm.GoToPreviousLevel();
        Assert.Equal(5, Level);
        Assert.Equal(new Vector3(500, 0.5f), Pos);
        Assert.True(player.dashSlider.activeSelf);
        gm.GoToNextLevel();
        Run(1);
        Assert.Equal(2, Engine.scene);
    }

    [Fact]
    public void DamageTurnsFreeKeysOffUntilGameOver()
    {
        Play();
        var before = Bindings;
        // One hit rebinds one control, turns 6 keys off and plays the damage sound; a hit straight
        // after changes nothing, while after 51 frames (1.02 s) each hit adds 6 more.
        gm.GetDamage();
        Assert.Equal(1, Changed(before));
        Assert.Equal(6, gm.keysOff.Count);
        Assert.Equal(1, player.audioSourceDamage.plays);
        AssertKeys();
        gm.GetDamage();
        Assert.Equal(6, gm.keysOff.Count);
        Assert.Equal(1, player.audioSourceDamage.plays);
        Run(51);
        gm.GetDamage();
        Assert.Equal(12, gm.keysOff.Count);
        Run(51);
        gm.GetDamage();
        Assert.Equal(18, gm.keysOff.Count);
        Run(51);

        // The player is moved off the checkpoint first, so the position check below shows the
        // respawn.
        Place(3, 0.5f);
        var inUse = gm.keysInUse.ToList();
        // With 18 off this hit ends the game: every key returns, at most one old control survives,
        // the player respawns and the dead sound plays.
        gm.GetDamage();
        Assert.Empty(gm.keysOff);
        AssertKeys();
        Assert.True(gm.keysInUse.Intersect(inUse).Count() <= 1);
        Assert.Equal(gm.lastCheckpoint, Pos);
        Assert.Equal(1, player.audioSourceDead.plays);
        Run(10);
        // Ten frames later every key on the keyboard is back at scale one.
        Assert.All(Find<Keyboard>().keys, k => Assert.Equal(Vector3.one, k.transform.localScale));
    }

    [Fact]
    public void SpikesPitsAndProjectilesHurt()
    {
        Play(1);
        // The hazard at x = 104 costs 6 keys and holds the player there for five frames; 12 frames
        // later they are back at the checkpoint at 100.
        Place(4, 0.5f);
        Run(5);
        Assert.Equal(6, gm.keysOff.Count);
        Assert.Equal(104, Pos.x);
        Run(12);
        Assert.Equal(100, Pos.x);

        var inUse = gm.keysInUse.ToList();
        // Falling at x = 108.75 clears the off list and replaces every control, and returns the
        // player to 100.
        Place(8.75f, 0.5f);
        Run(40);
        Assert.Empty(gm.keysOff);
        Assert.Empty(gm.keysInUse.Intersect(inUse));
        Assert.Equal(100, Pos.x);

        gm.GoToNextLevel();
        gm.GoToNextLevel();
        // Crouched, the first projectile passes over and is gone within 120 frames without harm;
        // standing, the next one hits within 100 frames and turns 6 keys off.
        Run(2, gm.crouch);
        var passing = Find<ProjectileMovement>();
        Run(120, gm.crouch);
        Assert.False(passing);
        Assert.Empty(gm.keysOff);
        var hitting = Find<ProjectileMovement>();
        for (int i = 0; i < 100 && hitting; i++) Run(1);
        Assert.False(hitting);
        Assert.Equal(6, gm.keysOff.Count);
    }

    [Fact]
    public void EnemiesPatrolAndDieOnAStompButHurtFromTheSide()
    {
        Play(2);
        // The enemy first moves right unflipped, then turns within 60 frames.
        var enemy = Find<EnemyCollider>();
        var sprite = enemy.GetComponent<SpriteRenderer>();
        var x = enemy.transform.position.x;
        Run(10);
        Assert.True(enemy.transform.position.x > x);
        Assert.False(sprite.flipX);
        Run(50);
        Assert.True(sprite.flipX);

        var (animator, sound, patrol) = (enemy.GetComponent<Animator>(), enemy.GetComponent<AudioSource>(), enemy.GetComponent<EnemyAI>());
        // Landing 0.65 above it is a stomp: dead trigger, sound, patrol off and the enemy
        // destroyed.
        player.transform.position = enemy.transform.position + new Vector3(0, 0.65f);
        Run(5);
        Assert.Contains("Set Dead", animator.triggers);
        Assert.Equal(1, sound.plays);
        Assert.False(patrol.enabled);
        Assert.False(enemy);
        // Touching the object at x = 10 removes it without damage.
        var slime = Find<DestroySelfOnTouch>();
        Place(10, 0.5f);
        Run(4);
        Assert.False(slime);
        Assert.Empty(gm.keysOff);

        // Leaving and re-entering the level brings the enemy back; touching it from the side (0.6
        // across, 0.35 up) costs 6 keys and removes it.
        gm.GoToPreviousLevel();
        gm.GoToNextLevel();
        enemy = Find<EnemyCollider>();
        player.transform.position = enemy.transform.position + new Vector3(0.6f, 0.35f);
        Run(3);
        Assert.Equal(6, gm.keysOff.Count);
        Assert.False(enemy);
    }

    [Fact]
    public void TurretsFaceThePlayerAndShootTowardItsSide()
    {
        Play(3);
        var sprite = Find<TurretAI>().GetComponent<SpriteRenderer>();
        // At the spawn the turret is flipped, and its shot moves to smaller x.
        Assert.True(sprite.flipX);
        var shot = Find<ProjectileMovement>();
        var x = shot.transform.position.x;
        Run(1);
        Assert.True(shot.transform.position.x < x);
        // At 25 frames a second it flies as fast: 1 more in 0.2 s.
        Time.deltaTime = 0.04f;
        Run(5);
        Assert.InRange(x - shot.transform.position.x, 1.09f, 1.11f);
        Time.deltaTime = 0.02f;
        // From x = 11 the turret turns; no shot lands within 45 frames, but one does within the
        // next 100.
        Place(11, 0.5f);
        Run(45);
        Assert.False(sprite.flipX);
        Assert.Empty(gm.keysOff);
        Run(100);
        Assert.NotEmpty(gm.keysOff);
    }

    [Fact]
    public void ACollectibleHealsOnce()
    {
        Play(1);
        // One hit leaves 6 off; the pickup at x = 6 brings it to 4 and hides its sprite, and a
        // second visit leaves it at 4.
        gm.GetDamage();
        var collectible = Find<S_Collectible>();
        Place(6, 0.5f);
        Run(3);
        Assert.Equal(4, gm.keysOff.Count);
        Assert.False(collectible.GetComponent<SpriteRenderer>().enabled);
        Place(0, 0.5f);
        Run(3);
        Place(6, 0.5f);
        Run(3);
        Assert.Equal(4, gm.keysOff.Count);
    }

    [Fact]
    public void CheckpointsMoveTheRespawnPoint()
    {
        Play(1);
        // Walking right for 50 frames passes the soft checkpoint, which becomes the respawn point.
        Run(50, gm.right);
        Assert.Equal(Find<SoftCheckpoint>().transform.position, gm.lastCheckpoint);

        for (int i = 0; i < 3; i++) gm.GoToNextLevel();
        gm.GetDamage();
        var inUse = gm.keysInUse.ToList();
        var hard = Find<S_HardCheckpoint>();
        Place(3, 0.5f);
        // Action at the hard checkpoint sets the respawn, clears the off list, replaces every
        // control and shows its inner object.
        Run(3, gm.action);
        Assert.Equal(hard.transform.position, gm.lastCheckpoint);
        Assert.Empty(gm.keysOff);
        Assert.Empty(gm.keysInUse.Intersect(inUse));
        Assert.True(hard.inner.activeSelf);
        // At 25 frames a second two fixed steps read one frame's input: a press still shuffles once.
        Time.deltaTime = 0.04f;
        // Each of four two-frame runs holding action must replace every control.
        for (int i = 0; i < 4; i++)
        {
            inUse = gm.keysInUse.ToList();
            Run(2, gm.action);
            Assert.Empty(gm.keysInUse.Intersect(inUse));
        }
    }

    [Fact]
    public void TheTrapExitDropsThePlayerFirstAndLeadsOnAfter()
    {
        Play(4);
        var doors = Find<S_DoorContainer>();
        Place(8, 0.5f);
        // Action at x = 8 hides every door.
        Run(2, gm.action);
        Assert.All(doors.listOfDoors, d => Assert.False(d.activeSelf));
        var x = Pos.x;
        // After 140 frames holding right the player is disabled, at the same x, below y = -2 and
        // still on level 4.
        Run(140, gm.right);
        Assert.False(player.enabled);
        Assert.Equal(x, Pos.x);
        Assert.True(Pos.y < -2);
        Assert.Equal(4, Level);
        // Action then re-enables the player, leaves the last door hidden with three doors showing,
        // and moves on to level 5.
        Run(15, gm.action);
        Assert.True(player.enabled);
        Assert.False(doors.lastDoor.activeSelf);
        Assert.Equal(3, doors.listOfDoors.Count(d => d.activeSelf));
        Assert.Equal(5, Level);
    }

    [Fact]
    public void TheShuffleTimerMovesOneControlWhenFull()
    {
        Play();
        var shuffle = Find<ShuffleSlider>();
        var slider = shuffle.GetComponent<Slider>();
        var background = shuffle.sliderBackground.GetComponent<Image>();
        var before = Bindings;
        // 1340 frames are 26.8 s and the slider reads 26.8 to 27, so it counts seconds; the
        // background sits at alpha 0.5.
        Run(1340);
        Assert.InRange(slider.value, 26.8f, 27);
        Assert.Equal(0.5f, background.color.a);
        var alphas = new HashSet<float>();
        // Over the next 100 frames the alpha takes only the values 0.5 and 1, and the bindings are
        // still unchanged.
        for (int i = 0; i < 100; i++)
        {
            Run(1);
            alphas.Add(background.color.a);
        }
        Assert.Equal(new HashSet<float> { 0.5f, 1 }, alphas);
        Assert.Equal(before, Bindings);
        // By frame 1500 (30 s) one control has moved and the sound has played; the slider restarts
        // near zero and the alpha returns to 0.5.
        Run(60);
        Assert.Equal(1, Changed(before));
        Assert.Equal(1, shuffle.GetComponent<AudioSource>().plays);
        Assert.InRange(slider.value, 0, 1.2f);
        Assert.Equal(0.5f, background.color.a);
    }

    [Fact]
    public void MusicSpeedsUpWithEveryKeyOnAndSlowsAsKeysGoOff()
    {
        Play();
        var music = Scenes.Get<AudioSource>(gm, "music");
        // With every key on, the pitch reaches 1.2 to 1.25 within 150 frames; two hits 51 frames
        // apart lower it by more than 0.1.
        Run(150);
        var high = music.pitch;
        Assert.InRange(high, 1.2f, 1.25f);
        gm.GetDamage();
        Run(51);
        gm.GetDamage();
        Run(100);
        Assert.True(music.pitch < high - 0.1f);
    }

    [Fact]
    public void ShufflesKeepEveryKeyInOneListAndTheControlsDistinct()
    {
        Play();
        // A hit first means the off list is filled, so the shuffles are checked with all three
        // lists in use, over 30 rounds.
        gm.GetDamage();
        for (int i = 0; i < 30; i++)
        {
            var before = Bindings;
            gm.ShuffleOneKey();
            AssertKeys();
            Assert.Equal(1, Changed(before));
            var inUse = gm.keysInUse.ToList();
            gm.ShuffleAllKeys();
            AssertKeys();
            Assert.Empty(gm.keysInUse.Intersect(inUse));
        }
    }
}
