// The start: plays the engine's part for the game's scripts. It builds scenes 0, 1 and 2 in code from the
// scripts' own classes (blank placeholders where art and sound would be), loads scene 0 and runs frames on
// the keys typed on standard input, printing what the screen shows.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>A..Z then Space, the order of the keyboard's sprites.</summary>
    public static readonly KeyCode[] KeyOrder = Enumerable.Range((int)KeyCode.A, 26).Select(i => (KeyCode)i).Append(KeyCode.Space).ToArray();

    /// <summary>
    /// Fills Engine.scenes by build index. Engine.Load calls the builder for an index directly, so
    /// this must run before the first Engine.Load, and a scene index with no builder throws
    /// KeyNotFoundException there.
    /// </summary>
    public static void Register()
    {
        Engine.scenes[0] = Menu;
        Engine.scenes[1] = Game;
        Engine.scenes[2] = () => new GameObject("Esc to main menu").AddComponent<EscToMainMenu>();
    }

    /// <summary>Sets a field by name, as a scene file would set a [SerializeField] private one.</summary>
    public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

    /// <summary>
    /// Casts the boxed field value to T, so T must match the field's type. When Field finds no
    /// field by that name, GetValue is called on null and throws.
    /// </summary>
    public static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);

    /// <summary>
    /// Searches the runtime type for an instance field, public or not. These flags do not find a
    /// private field declared on a base class.
    /// </summary>
    static FieldInfo Field(object target, string field) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    static GameObject Child(Transform parent, string name, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>A box-shaped object: solid ground on layer 6, or a trigger.</summary>
    static GameObject Box(Transform parent, string name, float x, float y, float width, float height, bool trigger = false)
    {
        var go = Child(parent, name, x, y);
        var box = go.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        // Solid boxes go on layer 6, the one bit of the mask 1 << 6 (64) that is given to the
        // player's groundLayer, so a BoxCast with that mask meets them and never a trigger. The
        // engine's physics step also pushes bodies out of non-trigger boxes only.
        go.layer = trigger ? 0 : 6;
        return go;
    }

    static void Menu()
    {
        var menu = new GameObject("Main menu").AddComponent<MainMenu>();
        menu.menu = Child(menu.transform, "Menu");
        menu.credits = Child(menu.transform, "Credits");
        menu.credits.SetActive(false);
    }

    /// <summary>
    /// Runs inside Engine.Load, whose building count holds back Awake until this method returns, so
    /// every object made here already exists when the first Awake runs. Awake then runs in creation
    /// order.
    /// </summary>
    static void Game()
    {
        var gm = new GameObject("Game manager").AddComponent<GameManager>();
        // This source is added first, so GetComponent<AudioSource> on the manager returns it;
        // music is the second one, reached only through the field.
        gm.gameObject.AddComponent<AudioSource>();
        Set(gm, "music", gm.gameObject.AddComponent<AudioSource>());
        (gm.jump, gm.left, gm.right, gm.crouch, gm.action, gm.dash) = (KeyCode.W, KeyCode.A, KeyCode.D, KeyCode.S, KeyCode.E, KeyCode.Space);
        // Six level prefabs, indexes 0 to 5. Level adds its own pieces for 0 to 4 only, so level 5
        // has only flat ground, walls, spawn and exit.
        Set(gm, "listOfLevels", Enumerable.Range(0, 6).Select(Level).ToList());

        var keyboard = new GameObject("Keyboard").AddComponent<Keyboard>();
        (keyboard.inUse, keyboard.on, keyboard.off) = (new Color(1, 0.8f, 0, 1), new Color(1, 1, 1, 1), new Color(0.3f, 0.3f, 0.3f, 1));
        // One renderer for each KeyOrder entry, 27 in all. Show reads keyboard.keys[n] as the key
        // at KeyOrder[n], so both must keep the same order.
        keyboard.keys = KeyOrder.Select(k => Child(keyboard.transform, "Key " + k).AddComponent<SpriteRenderer>()).ToArray();

        var shuffle = new GameObject("Shuffle slider");
        shuffle.AddComponent<Slider>();
        shuffle.AddComponent<AudioSource>();
        var shuffleSlider = shuffle.AddComponent<ShuffleSlider>();
        shuffleSlider.duration = 30;
        shuffleSlider.sliderBackground = Child(shuffle.transform, "Background");
        shuffleSlider.sliderBackground.AddComponent<Image>().color = new Color(1, 1, 1, 0.5f);

        var player = new GameObject("Player");
        player.AddComponent<Rigidbody2D>();
        var capsule = player.AddComponent<CapsuleCollider2D>();
        (capsule.size, capsule.offset) = (new Vector2(0.5f, 0.9f), new Vector2(0, -0.04f));
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<AudioSource>();
        var pc = player.AddComponent<S_PlayerController>();
        Set(pc, "dashSound", new AudioClip());
        pc.audioSourceDead = player.AddComponent<AudioSource>();
        pc.audioSourceDamage = player.AddComponent<AudioSource>();
        pc.groundLayer = 1 << 6;
        pc.dashSlider = Child(player.transform, "Dash slider");
        pc.dashSlider.AddComponent<Slider>();
        pc.dashSlider.AddComponent<DashSliderManager>();
        // A layer-0 trigger around the capsule with the same centre, 0.1 larger on each side (0.7
        // against 0.5) and at each end (1.1 against 0.9).
        Box(player.transform, "Interaction range", 0, -0.04f, 0.7f, 1.1f, true).AddComponent<S_InteractionRange>().pc = pc;
        // StartLevel's comment: the slider that level 5 shows is the dash slider.
        Set(gm, "slider", pc.dashSlider);

        new GameObject("Esc to main menu").AddComponent<EscToMainMenu>();
    }

    /// <summary>
    /// Level i lies at x = 100 i, so no level's hazards reach another: ground, walls, the spawn point at 0 and
    /// the exit at 12, with the level's own pieces between them.
    /// </summary>
    static GameObject Level(int i) => Engine.Prefab(() =>
    {
        var root = new GameObject("Level " + i).transform;
        // Children are placed in local coordinates. Between the outer wall edges a level spans
        // local x -2.5 to 14.5, so a spacing of 100 leaves over 80 units between neighbours.
        root.position = new Vector3(100 * i, 0);
        Box(root, "Wall", -2, 1.5f, 1, 3);
        Box(root, "Wall", 14, 1.5f, 1, 3);
        Child(root, "Spawn point", 0, 0.5f).AddComponent<S_SpawnPoint>();
        var exit = Box(root, "Exit", 12, 0.75f, 1, 1.5f, true);
        exit.AddComponent<NextLevel>();
        exit.AddComponent<AudioSource>();
        if (i == 1)
        {
            Box(root, "Ground", 3, -0.5f, 10, 1);
            // In level 1 the first ground box spans x -2 to 8 and this one spans 9.5 to 14. That
            // leaves a gap from 8 to 9.5, whose floor spans y -4 to -3.
            Box(root, "Ground", 11.75f, -0.5f, 4.5f, 1);
            Box(root, "Pit floor", 8.75f, -3.5f, 1.5f, 1);
            Box(root, "Soft checkpoint", 2, 0.75f, 0.5f, 1.5f, true).AddComponent<SoftCheckpoint>();
            Box(root, "Spikes", 4, 0.1f, 0.5f, 0.2f, true).AddComponent<DamagePlayerOnTouch>().sendToCheckpoint = true;
            var heart = Box(root, "Collectible", 6, 0.5f, 0.5f, 0.5f, true);
            heart.AddComponent<SpriteRenderer>();
            heart.AddComponent<AudioSource>();
            heart.AddComponent<S_Collectible>();
            // The pit trigger spans y -2.5 to -1.5 inside the gap, so a player falling there
            // crosses it before landing on the pit floor.
            Box(root, "Pit", 8.75f, -2, 1.5f, 1, true).AddComponent<DieOnTouch>();
        }
        else if (i == 4)
        {
            Box(root, "Ground", 2.5f, -2, 9, 4);
            // Level 4 ground is 4 deep with its top at 0. The boxes span x -2 to 7 and 9 to 14,
            // and the pit floor fills the gap between them at y -4 to -3.
            Box(root, "Ground", 11.5f, -2, 5, 4);
            Box(root, "Pit floor", 8, -3.5f, 2, 1);
            var hard = Box(root, "Hard checkpoint", 3, 0.75f, 1, 1.5f, true).AddComponent<S_HardCheckpoint>();
            (hard.inner, hard.outer, hard.border) = (Child(hard.transform, "Inner"), Child(hard.transform, "Outer"), Child(hard.transform, "Border"));
            hard.inner.SetActive(false);
            var doors = Child(root, "Doors").AddComponent<S_DoorContainer>();
            // Four solid doors at x 7.25, 7.75, 8.25 and 8.75, each 0.5 wide, close the gap from 7
            // to 9 with their tops at 0, level with the ground. lastDoor is the one at 8.75.
            doors.listOfDoors = Enumerable.Range(0, 4).Select(d => Box(doors.transform, "Door", 7.25f + 0.5f * d, -0.5f, 0.5f, 1)).ToList();
            doors.lastDoor = doors.listOfDoors.Last();
            // Tall enough that the player who fell through the doors is still in range of it.
            Box(root, "Trap exit", 8, -0.75f, 2, 4.5f, true).AddComponent<S_FakeNextLevel>().DoorContainer = doors;
        }
        else Box(root, "Ground", 6, -0.5f, 16, 1);

        // The low ceiling spans y 0.5 to 1.5 over x 5 to 7. That leaves 0.5 of headroom above the
        // ground, less than the capsule's 0.9 height.
        if (i == 0) Box(root, "Low ceiling", 6, 1, 2, 1);
        if (i == 2)
        {
            var enemy = Enemy(root, "Enemy", 5, 0.3f);
            enemy.AddComponent<EnemyCollider>();
            enemy.AddComponent<EnemyAI>().otherPosition = Child(root, "Enemy's other position", 8, 0.15f).transform;
            Enemy(root, "Slime", 10, 0.3f).AddComponent<DestroySelfOnTouch>();
        }
        if (i == 3)
        {
            var turret = Enemy(root, "Turret", 8, 1);
            turret.AddComponent<EnemyCollider>();
            turret.AddComponent<TurretAI>();
            var shooting = turret.AddComponent<TurretShooting>();
            Set(shooting, "shootCooldownMin", 1f);
            Set(shooting, "shootCooldownMax", 2f);
            // The projectile prefab is made inside the level's build, so each Instantiate of level
            // 3 gets its own prefab. Its box has no parent, so the position passed to Instantiate
            // is its world position.
            Set(shooting, "projectilePrefab", Engine.Prefab(() =>
            {
                var projectile = Box(null, "Projectile", 0, 0, 0.2f, 0.2f, true);
                Set(projectile.AddComponent<ProjectileMovement>(), "projectileSpeed", 5f);
                return projectile;
            }));
        }
        return root.gameObject;
    });

    /// <summary>A trigger box standing on the ground, whose "Set Dead" clip ends with the event Destroy.</summary>
    static GameObject Enemy(Transform level, string name, float x, float height)
    {
        // Centred at half its height, so its bottom sits at y 0, the ground top.
        var enemy = Box(level, name, x, height / 2, 0.8f, height, true);
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<AudioSource>();
        // Setting the Set Dead trigger queues a Destroy message, which is sent to this object's
        // scripts on the following frame.
        enemy.AddComponent<Animator>().clipEvents["Set Dead"] = "Destroy";
        return enemy;
    }

    /// <summary>Prints what the screen shows.</summary>
    public static void Show()
    {
        Console.WriteLine($"-- scene {Engine.scene}");
        var menu = Object.FindObjectOfType<MainMenu>();
        if (menu) Console.WriteLine(menu.menu.activeSelf ? "the menu shows" : "the credits show");
        var gm = GameManager.Instance;
        if (Engine.scene != 1 || !gm) return;
        var p = gm.PlayerController.transform.position;
        Console.WriteLine($"level {Get<int>(gm, "currentLevelIndex")}, player at ({p.x:0.00}, {p.y:0.00})");
        Console.WriteLine($"jump {gm.jump}, left {gm.left}, right {gm.right}, crouch {gm.crouch}, action {gm.action}, dash {gm.dash}");
        var keyboard = Object.FindObjectOfType<Keyboard>();
        Console.WriteLine("keys ([K] in use, K on, (K) off): " + string.Join(" ", KeyOrder.Select((k, n) =>
            keyboard.keys[n].color.Equals(keyboard.inUse) ? $"[{k}]" : keyboard.keys[n].color.Equals(keyboard.off) ? $"({k})" : $"{k}")));
        var shuffle = Object.FindObjectOfType<ShuffleSlider>().GetComponent<Slider>();
        Console.WriteLine($"shuffle {shuffle.value:0.00}/{shuffle.maxValue}, dash slider {(gm.PlayerController.dashSlider.activeSelf ? "shows" : "hidden")}, music pitch {Get<AudioSource>(gm, "music").pitch:0.00}");
    }
}
