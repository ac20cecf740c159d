/*
 * Builds a small game scene and drives it from typed commands. Build clears the engine, creates
 * every object, adds components and sets their fields by reflection through Wire, and registers
 * named buttons and hovers. It then runs one frame so every Awake and Start has happened before
 * the first command. Execute turns a line into a command and numbers, then sets input state, calls
 * a registered handler, or advances time through Run, which steps Frame in fixed 0.02 s steps.
 * Frame moves the camera onto the player and gathers the names of played clips into Sounds. Screen
 * reports the current state and empties the sound and trigger lists it reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part and no more: places src/'s scripts on GameObjects, fills in their fields as
/// the scene would, runs frames from typed commands and tells what the screen shows.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Each frame passes this to Engine.Frame, which scales it by timeScale, so "wait 1" runs
    /// Math.Round(1 / 0.02) = 50 frames.
    /// </summary>
    public const float FrameSeconds = 0.02f;
    /// <summary>
    /// Layer numbers given to objects in Build; masks are made from them as 1 &lt;&lt; layer, so
    /// PlayerLayer 3 gives mask 8.
    /// </summary>
    public const int PlayerLayer = 3;
    public const int EnemyLayer = 6;
    public const int DummyLayer = 7;
    public const int TowerLayer = 8;
    public const int OtherEnemyLayer = 9;

    public GameObject Player;
    public GameObject Weapon;
    public GameObject AttackPoint;
    public GameObject Dummy;
    public GameObject Tower;
    public GameObject EnemyPrefab;
    public GameObject Shop;
    public GameObject ExitUI;
    public GameObject ReviveCanvas;
    public GameObject GameOverUI;
    public GameObject Follower;
    public GameObject Background;
    public PlayerController PlayerController;
    public Toggle AutoAttack;
    public CinemachineConfiner Confiner;
    public Image HpFill;
    public Image PotionFill;
    public TextMeshProUGUI HpText;
    public TextMeshProUGUI CoinText;
    public TextMeshProUGUI WaveText;
    public TextMeshProUGUI ReviveText;
    public TextMeshProUGUI Description;
    public TextMeshProUGUI CostText;
    /// <summary>
    /// Clip names played by either audio source, appended by Frame and emptied each time Screen
    /// reports them.
    /// </summary>
    public readonly List<string> Sounds = new List<string>();
    Transform cameraTransform;
    AudioSource[] audioSources;
    /// <summary>
    /// Maps a command name to the control that must be active in the hierarchy and the handler a
    /// click runs; Execute's hover case also looks up its control here, so every hover name needs a
    /// button entry of the same name.
    /// </summary>
    readonly Dictionary<string, (GameObject control, Action click)> buttons = new Dictionary<string, (GameObject, Action)>();
    /// <summary>
    /// Maps a command name to the shop text's hover-enter and hover-leave handlers.
    /// </summary>
    readonly Dictionary<string, (Action enter, Action leave)> hovers = new Dictionary<string, (Action, Action)>();

    public static GameScene Build()
    {
        // Empties any earlier scene and resets time, input and quit, so each Build starts a fresh
        // run.
        Engine.Clear();
        var scene = new GameScene();

        GameObject audio = Make("Audio", "Audio");
        var audioManger = audio.AddComponent<AudioManger>();
        // Index 0 is wired as the music source and index 1 as the effects source; Frame drains
        // both into Sounds.
        scene.audioSources = new[] { audio.AddComponent<AudioSource>(), audio.AddComponent<AudioSource>() };
        Wire(audioManger, ("musicSource", scene.audioSources[0]), ("sfxSource", scene.audioSources[1]),
            ("BackgroundMusic", Clip("BackgroundMusic")), ("Slash", Clip("Slash")), ("EnemyDead", Clip("EnemyDead")),
            ("GameOver", Clip("GameOver")), ("PlayerWalk", Clip("PlayerWalk")));

        // Tagged MainCamera, which is what Camera.main looks for; Frame moves this transform onto
        // the player each frame.
        scene.cameraTransform = Make("Main Camera", "MainCamera").AddComponent<Camera>().transform;
        var roomColider = Make("RoomColider").AddComponent<PolygonCollider2D>();
        var arenaColider = Make("ArenaColider").AddComponent<PolygonCollider2D>();
        scene.Confiner = Make("CM vcam").AddComponent<CinemachineConfiner>();
        // The camera starts confined to the room collider; Screen reports which collider the
        // confiner holds.
        scene.Confiner.m_BoundingShape2D = roomColider;

        GameObject hpBar = Make("HpBar");
        var healthBar = hpBar.AddComponent<HealthBarController>();
        healthBar.fillBar = scene.HpFill = hpBar.AddComponent<Image>();
        healthBar.valueText = scene.HpText = hpBar.AddComponent<TextMeshProUGUI>();
        GameObject potion = Make("HpPotion");
        potion.AddComponent<HpPotionCooldown>().fillBar = scene.PotionFill = potion.AddComponent<Image>();
        GameObject coins = Make("Coins");
        var coinController = coins.AddComponent<CoinController>();
        coinController.coinText = scene.CoinText = coins.AddComponent<TextMeshProUGUI>();

        // The popup prefab has a Text child; MakePrefab takes both out of the scene, and PopUps
        // later finds the texts of clones by their parent's name.
        var popUps = Make("DamagePopUpGenerator", "DamePopUp").AddComponent<DamagePopUpGenerator>();
        popUps.Prefab = Make("DamagePopUp");
        Make("Text", parent: popUps.Prefab).AddComponent<TextMeshProUGUI>();
        Engine.MakePrefab(popUps.Prefab);

        // The revive canvas and game-over UI start hidden; Screen lists them only while they are
        // active.
        scene.ReviveCanvas = Make("ReviveCanvas");
        scene.ReviveText = Make("CountDown", parent: scene.ReviveCanvas).AddComponent<TextMeshProUGUI>();
        scene.ReviveCanvas.SetActive(false);
        scene.GameOverUI = Make("GameOverUI");
        scene.GameOverUI.SetActive(false);
        scene.AutoAttack = Make("AutoAttackBox").AddComponent<Toggle>();

        GameObject teleportRoom = Make("TeleportRoom");
        // The arena teleport point lies 100 units right of the room's point at the origin; the
        // tower, old enemy and spawn point sit further right, between x 110 and 125.
        GameObject teleportArena = Make("TeleportArena", x: 100);
        scene.Player = Make("Player", "Player", layer: PlayerLayer);
        scene.Player.AddComponent<Animator>();
        scene.Player.AddComponent<Rigidbody2D>();
        scene.Player.AddComponent<SpriteRenderer>();
        scene.Player.AddComponent<Collider2D>();
        GameObject hitboxPos = Make("HitboxPos", parent: scene.Player);
        // AttackPoint sits 1 unit right of HitboxPos, so Screen reads the hitbox as right until
        // its world x falls left of the player's.
        scene.AttackPoint = Make("AttackPoint", x: 1, parent: hitboxPos);
        scene.Weapon = Make("Weapon", parent: scene.Player);
        scene.Weapon.AddComponent<Animator>();
        scene.Weapon.AddComponent<AttackScript>();
        var playerController = scene.PlayerController = scene.Player.AddComponent<PlayerController>();
        var healthController = scene.Player.AddComponent<HealthController>();
        playerController.attackPoint = scene.AttackPoint.transform;
        // Masks are bit sets: layer 6 gives 64 and layer 7 gives 128.
        playerController.enemyLayer = 1 << EnemyLayer;
        playerController.dummyLayer = 1 << DummyLayer;
        Wire(playerController, ("movSpeed", 5f), ("damage", 20), ("health", 100), ("confiner", scene.Confiner),
            ("weaponHitbox", scene.Weapon.transform), ("teleportArena", teleportArena), ("teleportRoom", teleportRoom),
            ("RoomColider", roomColider), ("ArenaColider", arenaColider), ("autoAttackBox", scene.AutoAttack),
            ("healthBarController", healthBar), ("healthController", healthController));
        Wire(healthController, ("respawnTime", 5), ("iframe", 1f), ("healthBar", healthBar), ("playerController", playerController),
            ("reviveCanvas", scene.ReviveCanvas), ("countDownReviveText", scene.ReviveText));
        Wire(scene.Player.AddComponent<AttackDirection>(), ("player", scene.Player), ("HitboxPos", hitboxPos), ("weaponHitbox", scene.Weapon.transform));

        scene.Dummy = Make("Dummy", layer: DummyLayer, x: 1);
        scene.Dummy.AddComponent<Collider2D>();
        Wire(scene.Dummy.AddComponent<DummyController>(), ("dummyAnimator", scene.Dummy.AddComponent<Animator>()),
            ("damagePopUpGenerator", popUps), ("coinController", coinController));

        scene.Tower = Make("Tower", "Tower", layer: TowerLayer, x: 110);
        scene.Tower.AddComponent<Collider2D>();
        Wire(scene.Tower.AddComponent<TowerController>(), ("damagePopUpGenerator", popUps), ("GameOverUI", scene.GameOverUI));
        // The spawner copies this prefab on each spawn, while the old enemy below is placed once
        // at (120, 6).
        scene.EnemyPrefab = Enemy<EnemyController2>("Enemy", EnemyLayer, ("health", 40), ("damage", 5), ("movSpeed", 2), ("attackRange", 2.5f), ("atkRate", 1f));
        // Taken out of the scene, so the template itself neither updates nor appears in Screen's
        // enemy list.
        Engine.MakePrefab(scene.EnemyPrefab);
        // Layer 9 lies outside the player's enemy mask, which only holds layer 6.
        Enemy<EnemyController>("Old Enemy", OtherEnemyLayer, ("health", 40), ("damage", 2), ("movSpeed", 1), ("attackRange", 2.5f), ("atkRate", 2f))
            .transform.position = new Vector3(120, 6, 0);
        GameObject spawner = Make("EnemySpawner");
        Wire(spawner.AddComponent<EnemySpawnerController>(), ("enemy", scene.EnemyPrefab), ("spawnerPos", Make("SpawnerPos", x: 125).transform),
            ("waveTime", 10f), ("totalWave", 3f), ("timerText", scene.WaveText = spawner.AddComponent<TextMeshProUGUI>()),
            ("tower", scene.Tower.GetComponent<TowerController>()));

        scene.Follower = Make("Follower", x: -3, y: 3);
        scene.Follower.AddComponent<TrackingPlayer>().movSpeed = 2;
        scene.Background = Make("Background");
        scene.Background.AddComponent<SpriteRenderer>().size = new Vector2(20, 12);
        scene.Background.AddComponent<BackGroundController>().parallaxEffect = 0.5f;

        GameObject canvas = Make("Canvas");
        var shopButton = canvas.AddComponent<ShopButton>();
        shopButton.shopButton = Make("ShopButton", parent: canvas).AddComponent<Button>();
        shopButton.shopUI = scene.Shop = Make("ShopUI", parent: canvas);
        var upgrade = Make("Upgrade", parent: scene.Shop).AddComponent<UpgradeButton>();
        GameObject atkUp = Make("AtkUpButton", parent: scene.Shop);
        GameObject hpUp = Make("HpUpButton", parent: scene.Shop);
        Wire(upgrade, ("upgradeBtn", atkUp.AddComponent<Button>()), ("coinController", coinController),
            ("playerController", playerController), ("statsAmount", 10), ("price", 100));
        var hover = Make("HoverText", parent: scene.Shop).AddComponent<MouseHoverEvent>();
        Wire(hover, ("getStat", upgrade), ("price", upgrade), ("UpgradeBtn", hpUp.AddComponent<Button>()),
            ("Description", scene.Description = hover.gameObject.AddComponent<TextMeshProUGUI>()),
            ("CostText", scene.CostText = Make("CostText", parent: scene.Shop).AddComponent<TextMeshProUGUI>()));
        scene.Shop.SetActive(false);
        var exitMenu = canvas.AddComponent<ExitMenu>();
        exitMenu.exitUI = scene.ExitUI = Make("ExitUI", parent: canvas);
        scene.ExitUI.SetActive(false);

        // Each entry pairs the object whose activeInHierarchy gates the command with its handler:
        // the shop buttons sit under ShopUI, so they answer only while the shop is open, and
        // resume and exit only while ExitUI shows.
        scene.buttons["shop"] = (shopButton.shopButton.gameObject, shopButton.OpenAndCloseShop);
        scene.buttons["atkup"] = (atkUp, upgrade.AtkUp);
        scene.buttons["hpup"] = (hpUp, upgrade.HealthUp);
        // The toggle gets no handler of its own; clicking just flips isOn.
        scene.buttons["autoattack"] = (scene.AutoAttack.gameObject, () => scene.AutoAttack.isOn = !scene.AutoAttack.isOn);
        scene.buttons["resume"] = (Make("ResumeButton", parent: scene.ExitUI), exitMenu.OnResume);
        scene.buttons["exit"] = (Make("ExitButton", parent: scene.ExitUI), exitMenu.OnExit);
        scene.hovers["atkup"] = (hover.changeWhenHoverAtkUpBtn, hover.changeWhenLeaveAtkUpBtn);
        scene.hovers["hpup"] = (hover.changeWhenHoverHpUpBtn, hover.changeWhenLeaveHpUpBtn);

        Input.mousePosition = new Vector3(1200, 540, 0);
        // This frame runs every Awake and Start, so the first Screen already shows their effects.
        scene.Frame();
        return scene;
    }

    static GameObject Make(string name, string tag = "Untagged", int layer = 0, float x = 0, float y = 0, GameObject parent = null)
    {
        // Positions are local to the parent, or world positions when there is no parent.
        var gameObject = new GameObject(name) { tag = tag, layer = layer };
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// Sets fields as the editor's inspector does, private [SerializeField] ones included.
    /// </summary>
    static void Wire(Component component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // Fields are looked up on the component's runtime type; a misspelled name makes
            // GetField return null, so SetValue then throws a NullReferenceException.
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
    }

    /// <summary>
    /// An enemy facing left, whose Attack trigger plays a clip that calls the Attack event.
    /// </summary>
    static GameObject Enemy<T>(string name, int layer, params (string field, object value)[] fields) where T : MonoBehaviour, new()
    {
        GameObject enemy = Make(name, layer: layer);
        // A scale x of -1 mirrors the enemy, so the AttackPoint child at local x 1 lies 1 unit to
        // its left in world space.
        enemy.transform.localScale = new Vector3(-1, 1, 1);
        enemy.AddComponent<Animator>().AddEvent("Attack", "Attack");
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<Collider2D>();
        var controller = enemy.AddComponent<T>();
        // The given fields are set first, then every enemy gets the same player and tower masks
        // and its own AttackPoint child.
        Wire(controller, fields.Concat(new (string, object)[] { ("playerMask", (LayerMask)(1 << PlayerLayer)),
            ("towerMask", (LayerMask)(1 << TowerLayer)), ("attackPoint", Make("AttackPoint", x: 1, parent: enemy).transform) }).ToArray());
        return enemy;
    }

    /// <summary>
    /// Runs one typed command; returns an error line, or null when it ran.
    /// </summary>
    public string Execute(string line)
    {
        // Empty words are dropped, so a blank line gives no words; FirstOrDefault then yields
        // null, which the first case accepts without error.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each word after the command becomes a number, or NaN when it does not parse, so "move 1
        // x" gives [1, NaN].
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        // Holds only for exactly one non-negative number; NaN fails the >= 0 test, so "wait abc"
        // and "wait -1" both end in the error line.
        bool seconds = numbers.Length == 1 && numbers[0] >= 0;
        // The single argument of key, button, hover and leave; with any other word count it is
        // blank and matches no entry.
        string name = words.Length == 2 ? words[1] : "";
        switch (words.FirstOrDefault())
        {
            case null:
                return null;
            case "wait" when seconds:
                Run(numbers[0]);
                return null;
            // Only -1, 0 or 1 per axis are accepted, horizontal then vertical; no frame runs here,
            // so the change takes effect in the next wait, click, hold or key.
            case "move" when numbers.Length == 2 && numbers.All(n => n == -1 || n == 0 || n == 1):
                Input.SetAxisRaw("Horizontal", numbers[0]);
                Input.SetAxisRaw("Vertical", numbers[1]);
                return null;
            // Both coordinates must parse; like move, this runs no frame.
            case "mouse" when numbers.Length == 2 && !numbers.Any(float.IsNaN):
                Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
                return null;
            case "click" when words.Length == 1:
                // Run rounds 0.02 / 0.02 to 1, so a click holds the left button for one frame.
                Hold(FrameSeconds);
                return null;
            case "hold" when seconds:
                Hold(numbers[0]);
                return null;
            // The argument must equal a KeyCode member name exactly, case included; the key is
            // pressed and one frame runs.
            case "key" when Enum.GetNames(typeof(KeyCode)).Contains(name):
                Input.PressKey(Enum.Parse<KeyCode>(name));
                Frame();
                return null;
            // Both cases share one body: the control stored under buttons must be active in the
            // hierarchy, then the first word picks the click or the hover-enter handler.
            case "button" when buttons.ContainsKey(name):
            case "hover" when hovers.ContainsKey(name):
                if (!buttons[name].control.activeInHierarchy)
                {
                    return "error: " + name + " is not on the screen";
                }
                (words[0] == "button" ? buttons[name].click : hovers[name].enter)();
                return null;
            // Unlike hover, leave does not check that the control is on the screen.
            case "leave" when hovers.ContainsKey(name):
                hovers[name].leave();
                return null;
        }
        // Reached by unknown words and by known ones whose guard failed, such as wait with two
        // numbers.
        return "error: unknown command or bad number: " + line;
    }

    void Hold(float seconds)
    {
        // The button stays down for every frame of the run and is released afterwards, so "hold
        // 0.5" presses it through 25 frames.
        Input.SetMouseButton(0, true);
        Run(seconds);
        Input.SetMouseButton(0, false);
    }

    void Run(float seconds)
    {
        // The frame count is rounded, so 0.01 s runs no frame; the loop also stops early once quit
        // has been called.
        for (int frame = (int)Math.Round(seconds / FrameSeconds); frame > 0 && !Application.quitCalled; frame--)
        {
            Frame();
        }
    }

    /// <summary>
    /// One frame, after which the camera follows the player, as the scene's Cinemachine camera does.
    /// </summary>
    void Frame()
    {
        Engine.Frame(FrameSeconds);
        Vector3 player = Player.transform.position;
        // Only x and y follow the player; z stays at -10 after each frame's movement.
        cameraTransform.position = new Vector3(player.x, player.y, -10);
        foreach (AudioSource source in audioSources)
        {
            // Names move out of each source's played list, so each play is counted once.
            Sounds.AddRange(source.played.Select(clip => clip.name));
            source.played.Clear();
        }
    }

    /// <summary>
    /// What the screen shows now; sounds and animation triggers since the last call.
    /// </summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        Vector3 player = Player.transform.position;
        Vector3 onScreen = Camera.main.WorldToScreenPoint(player);
        screen.AppendLine($"time {Time.time:0.00} s, timeScale {Time.timeScale}");
        // The hitbox reads left only when the AttackPoint's world x is less than the player's, and
        // right otherwise, including when they are equal.
        screen.AppendLine($"player {(Vector2)player} at screen ({onScreen.x:0}, {onScreen.y:0}), flipX {Player.GetComponent<SpriteRenderer>().flipX}, "
            + $"hitbox {(AttackPoint.transform.position.x < player.x ? "left" : "right")}");
        screen.AppendLine($"HP {HpText.text} (bar {HpFill.fillAmount:0.00}), potion bar {PotionFill.fillAmount:0.00}, coins {CoinText.text}, "
            + $"attack {PlayerController.GetDamage()}, max health {PlayerController.GetHealth()}");
        screen.AppendLine($"wave: {WaveText.text}");
        // Only live objects are searched, so the prefab template and inactive enemies never appear
        // here.
        foreach (var enemy in UnityEngine.Object.FindObjectsOfType<EnemyController2>())
        {
            screen.AppendLine($"enemy EnemyController2 at {(Vector2)enemy.transform.position}, health {enemy.GetHealth()}");
        }
        foreach (var enemy in UnityEngine.Object.FindObjectsOfType<EnemyController>())
        {
            screen.AppendLine($"enemy EnemyController at {(Vector2)enemy.transform.position}, health {enemy.GetHealth()}");
        }
        screen.AppendLine("popups: " + string.Join(", ", PopUps()));
        // Shop, ExitUI and GameOverUI are listed by name while active; the revive canvas also
        // shows its countdown text.
        var shown = new[] { Shop, ExitUI, GameOverUI }.Where(ui => ui.activeInHierarchy).Select(ui => ui.name).ToList();
        if (ReviveCanvas.activeInHierarchy)
        {
            shown.Add($"ReviveCanvas \"{ReviveText.text}\"");
        }
        screen.AppendLine("shown: " + string.Join(", ", shown));
        screen.AppendLine($"confiner {Confiner.m_BoundingShape2D.gameObject.name}, auto attack {(AutoAttack.isOn ? "on" : "off")}, "
            + $"hover \"{CostText.text}\" \"{Description.text}\"");
        // Counted empties Sounds and each animator's trigger list, so a second Screen call with no
        // frames in between shows none.
        screen.AppendLine("sounds: " + Counted(Sounds));
        foreach (var animator in UnityEngine.Object.FindObjectsOfType<Animator>().Where(a => a.triggers.Count > 0))
        {
            screen.AppendLine($"{animator.gameObject.name} animation: {Counted(animator.triggers)}");
        }
        screen.Append($"follower at {(Vector2)Follower.transform.position}, background at {(Vector2)Background.transform.position}");
        return screen.ToString();
    }

    public IEnumerable<string> PopUps()
    {
        // Clones are named after the prefab plus "(Clone)", so this matches popup texts only;
        // destroyed or inactive popups drop out because only live objects are searched.
        return UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>()
            .Where(text => text.transform.parent?.gameObject.name == "DamagePopUp(Clone)")
            .Select(text => text.text);
    }

    static string Counted(List<string> names)
    {
        // Equal names are grouped in first-seen order, so [Slash, Slash, EnemyDead] gives "Slash
        // x2, EnemyDead".
        string counted = string.Join(", ", names.GroupBy(n => n).Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key));
        names.Clear();
        return counted;
    }
}
