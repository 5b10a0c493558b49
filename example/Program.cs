// The example does the engine's part: Scene builds what a Unity scene would hold (the tests build
// theirs with it too), Program delivers frames, taps, keys and device events typed one a line,
// and prints what the screen shows after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Build must run before Wait or Screen. Screen reads GameManager.instance and the counters that
/// Build wires, and every helper here adds to the single engine that Build resets first.
/// </summary>
public static class Scene
{
    /// <summary>
    /// One frame at 60 frames a second, about 0.0167 s. Wait turns seconds into a count of these
    /// steps.
    /// </summary>
    public const float FrameTime = 1 / 60f;

    /// <summary>
    /// Builds the scene on a restarted engine, inactive, sets its fields, then activates it as
    /// Unity loads a scene. Game elements and prefabs stay inactive. Art and sound are named
    /// blank placeholders.
    /// </summary>
    public static void Build()
    {
        // Resetting first means a repeated Build starts from no objects, time 0 and cleared input,
        // instead of adding a second copy of the scene.
        Engine.Reset();
        // Reset keeps only the first layer, so these names are added again on every Build, before
        // any NameToLayer call can find them.
        LayerMask.layers.AddRange(new[] { "Ignore", "ZombieHead" });
        // Objects on the Ignore layer collide with nothing, because every one of the 32 layers is
        // switched off against it.
        for (int i = 0; i < 32; i++) Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore"), i);
        var roots = new List<GameObject>();
        // Root records each top-level object so the final loop can activate them together. Roots
        // made with Make directly (Blood, Arrow, the zombie, ArrowContainer, Ballista,
        // ZombieSpawner) are not listed and stay inactive.
        GameObject Root(string name, float x = 0, float y = 0)
        {
            var root = Make(name, null, x, y);
            roots.Add(root);
            return root;
        }

        var camera = Root("Main Camera");
        camera.tag = "MainCamera";
        // Portrait aspect: 9 wide by 16 high, 0.5625.
        camera.AddComponent<Camera>().aspect = 9 / 16f;
        camera.AddComponent<CameraRect>();

        var game = Root("GameManager").AddComponent<GameManager>();
        var canvas = Root("Canvas").transform;
        game.loading = Make("Loading", canvas);
        game.loading.AddComponent<Text>();
        game.loading.AddComponent<LoadingAnimation>();
        // A Hidden child stays inactive even after its root is activated, until some code calls
        // SetActive(true) on it.
        game.background = Hidden("Background", canvas);
        game.background.AddComponent<Image>().sprite = Art("background");
        // Panel(i) uses game's position fields, such as menuPos, as indices into these arrays, so
        // the order of names here must match those fields' values.
        string[] panels = { "Controls", "Menu", "Info", "Game over", "Pause", "Credits", "Ranking", "Ad offer" };
        game.uiElements = new GameObject[panels.Length];
        game.uiStartPos = new GameObject[panels.Length];
        for (int i = 0; i < panels.Length; i++)
        {
            // Controls (index 0) sits at y -12 and every other panel at y 12. Each panel's start
            // marker sits directly under Canvas, while the panel itself sits under its own "place"
            // parent.
            game.uiStartPos[i] = Make(panels[i] + " start", canvas, 0, i == 0 ? -12 : 12);
            game.uiElements[i] = Make(panels[i], Make(panels[i] + " place", canvas).transform, 0, i == 0 ? -12 : 12);
        }
        Transform Panel(int i) => game.uiElements[i].transform;

        // Sprites named "0" to "9". Digits reads a counter by joining these names, so a sprite's
        // name is the digit it shows.
        var numbers = Enumerable.Range(0, 10).Select(i => Art(i.ToString())).ToArray();
        game.killCounter = Counter("Kill counter", Panel(game.infoPos), numbers);
        game.scoreCounter = Counter("Score counter", Panel(game.rankingPos), numbers);
        game.bestScoreCounter = Counter("Best score counter", Panel(game.rankingPos), numbers);
        game.signInButton = Make("Sign-in button", Panel(game.menuPos));
        game.pauseButton = Add<Button>("Pause button", Panel(game.controlsPos));
        game.leftIndicativeArrow = Hidden("Left tutorial arrow", Panel(game.controlsPos));
        game.midIndicativeArrow = Hidden("Middle tutorial arrow", Panel(game.controlsPos));
        game.rightIndicativeArrow = Hidden("Right tutorial arrow", Panel(game.controlsPos));
        game.confirmationDialog = Hidden("Confirmation dialog", Panel(game.pausePos));
        game.bundleVersion = "1.0";
        game.bundleVersionTxt = Add<Text>("Version", Panel(game.creditsPos));
        game.watchingAdsInscriptions = Make("Ad offer text", Panel(game.showAdsPos));
        game.watchingAdsButton1 = Make("Watch ad button", Panel(game.showAdsPos));
        game.watchingAdsButton2 = Make("No thanks button", Panel(game.showAdsPos));
        game.positiveFeedbackOnAds = Hidden("Bonus arrows feedback", Panel(game.showAdsPos)).AddComponent<Image>();
        game.negativeFeedbackOnAds = Hidden("No bonus feedback", Panel(game.showAdsPos)).AddComponent<Image>();
        Add<AccelerometerHead>("Menu head", Panel(game.menuPos));

        var audio = Root("AudioManager").AddComponent<AudioManager>();
        // Both sources sit on the AudioManager object. Which field holds each one is the only
        // thing that tells them apart.
        audio.mainSource = audio.gameObject.AddComponent<AudioSource>();
        audio.musicSource = audio.gameObject.AddComponent<AudioSource>();
        audio.musicSource.clip = Sound("music");
        audio.audioButtons = new[] { Toggle("Sound button", Panel(game.menuPos)) };
        audio.musicButtons = new[] { Toggle("Music button", Panel(game.menuPos)) };

        Root("AdManager").AddComponent<AdManager>().testVersion = true;
        // Seven achievements, each with code "achievement_" plus its alias (KillingSpree20 gives
        // achievement_KillingSpree20). Only the four KillingSpree ones are incremental.
        Root("AchievementManager").AddComponent<AchievementManager>().achievementList =
            new[] { "KillingSpree20", "KillingSpree40", "KillingSpree80", "KillingSpree160", "ThreeParachutes", "ParachuteAndKill", "RapidFire" }
            .Select(alias => new AchievementManager.AchievementInfo { alias = alias, code = "achievement_" + alias, incremental = alias.StartsWith("KillingSpree") })
            .ToArray();
        Root("SocialServicesManager").AddComponent<SocialServicesManager>();
        // Blood is an inactive root that is never activated here, so it serves only as a template.
        // ObjectPool's Awake clones it startingQuantity times, 5 by default, and names each clone
        // "Blood".
        var blood = Make("Blood", null);
        blood.AddComponent<SpriteRenderer>().sprite = Art("blood");
        blood.AddComponent<Animator>();
        blood.AddComponent<BloodBehaviour>();
        Root("ObjectPool").AddComponent<ObjectPool>().prefabs = new[] { blood };
        var ground = Root("Ground", 0, -4.5f);
        // The box is 20 by 1, with its centre 0.5 below the object. With the object at y -4.5, the
        // centre is at -5, the top edge at -4.5 and the bottom edge at -5.5.
        Box(ground, 20, 1, -0.5f);
        ground.AddComponent<Ground>();
        // Tagged bounds: the top at y 6, and the sides at x -3.5 and 3.5.
        Root("TopBound", 0, 6).tag = "TopBound";
        Root("LeftBound", -3.5f).tag = "LeftBound";
        Root("RightBound", 3.5f).tag = "RightBound";

        // Arrow is an inactive template, reached only through the container's arrowPrefab. It has
        // a kinematic body and a 0.1 by 0.4 box.
        var arrow = Make("Arrow", null);
        arrow.tag = "Arrow";
        arrow.AddComponent<SpriteRenderer>().sprite = Art("arrow");
        arrow.AddComponent<Rigidbody2D>().isKinematic = true;
        Box(arrow, 0.1f, 0.4f);
        arrow.AddComponent<AudioSource>().clip = Sound("arrow hit");
        arrow.AddComponent<Arrow>();
        Add<SpriteRenderer>("Arrow icon", arrow.transform).sprite = Art("arrow icon");

        var container = Make("ArrowContainer", null, -2.5f, -4.8f).AddComponent<ArrowContainer>();
        container.arrowPrefab = arrow;
        // The container's AudioSource becomes the one secondary source, set to the miss clip.
        audio.secondarySources = new[] { container.gameObject.AddComponent<AudioSource>() };
        audio.secondarySources[0].clip = Sound("miss");
        var ballista = Make("Ballista", null, 0, -4).AddComponent<Ballista>();
        ballista.gameObject.AddComponent<SpriteRenderer>().sprite = Art("ballista");
        var spawner = Make("ZombieSpawner", null, 0, 5).AddComponent<ZombieSpawner>();
        spawner.zombiePrefab = Zombie();
        // These three roots are still inactive when Build ends. They come live only when some code
        // activates gameElements.
        game.gameElements = new[] { container.gameObject, ballista.gameObject, spawner.gameObject };

        // Roots are activated only after every field above is set, so the Awake and OnEnable each
        // script receives on activation see a filled scene. Children come live with their root,
        // except those made with Hidden.
        foreach (var root in roots) root.SetActive(true);
    }

    /// <summary>Runs the given seconds of frames.</summary>
    public static void Wait(float seconds)
    {
        // Seconds are rounded to whole frames: 0.5 s gives 30 steps, and anything under half a
        // frame (about 0.0083 s) runs none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Engine.Step(FrameTime);
    }

    /// <summary>The state, what the counters show, arrows left and zombies in play.</summary>
    public static string Screen()
    {
        // Arrows and zombies show 0 once the container or spawner is gone. Zombies counts only the
        // active ones among those the spawner created, so pooled zombies are left out.
        var game = GameManager.instance;
        var spawner = Object.FindObjectOfType<ZombieSpawner>();
        return $"{game.state}: kills {Digits(game.killCounter)}, score {Digits(game.scoreCounter)}, best {Digits(game.bestScoreCounter)}, "
            + $"arrows {(ArrowContainer.instance ? ArrowContainer.instance.GetArrowCount() : 0)}, "
            + $"zombies {(spawner ? spawner.createdZombies.Count(z => z.activeSelf) : 0)}";
    }

    /// <summary>
    /// Each digit image that has a sprite and is not fully transparent adds that sprite's name. A
    /// counter fresh from Counter therefore reads "0".
    /// </summary>
    public static string Digits(CustomCounter counter) =>
        string.Concat(counter.digits.Where(d => d.sprite && d.color.a > 0).Select(d => d.sprite.name));

    /// <summary>
    /// Builds the zombie template, an inactive root that only the spawner's zombiePrefab refers to.
    /// Part positions are local to the zombie, e.g. the head sits 0.45 above its centre.
    /// </summary>
    static GameObject Zombie()
    {
        var zombie = Make("Zombie", null);
        var behaviour = zombie.AddComponent<ZombieBehaviour>();
        zombie.AddComponent<Rigidbody2D>();
        zombie.AddComponent<Animator>();
        SpriteRenderer Part(string name, float x, float y) => Add<SpriteRenderer>(name, zombie.transform, x, y);
        behaviour.parachuteSprite = Part("Parachute", 0, 1.3f);
        Box(behaviour.parachuteSprite.gameObject, 1.2f, 0.6f).gameObject.AddComponent<ZombieParachute>();
        behaviour.headSprite = Part("Head", 0, 0.45f);
        // Only the head is on the ZombieHead layer. That name must already be in LayerMask.layers,
        // which Build ensures before calling this.
        behaviour.headSprite.gameObject.layer = LayerMask.NameToLayer("ZombieHead");
        Box(behaviour.headSprite.gameObject, 0.5f, 0.5f).gameObject.AddComponent<ZombieHead>();
        behaviour.headSprite.sprite = Art("zombie head");
        behaviour.bodySprite = Part("Body", 0, -0.2f);
        Box(behaviour.bodySprite.gameObject, 0.6f, 0.8f).gameObject.AddComponent<ZombieBody>().head = behaviour.headSprite.gameObject;
        behaviour.leftArm = Part("Left arm", -0.35f, 0);
        behaviour.rightArm = Part("Right arm", 0.35f, 0);
        behaviour.leftFoot = Part("Left foot", -0.15f, -0.6f);
        behaviour.rightFoot = Part("Right foot", 0.15f, -0.6f);
        behaviour.hasVariations = true;
        behaviour.parachuteArray = Art("parachute", 2);
        behaviour.bodyArray = Art("zombie body", 2);
        behaviour.leftArmArray = Art("zombie left arm", 2);
        behaviour.rightArmArray = Art("zombie right arm", 2);
        behaviour.leftFootArray = Art("zombie left foot", 2);
        behaviour.rightFootArray = Art("zombie right foot", 2);
        behaviour.enterSounds = new[] { Sound("zombie enter") };
        behaviour.deathSounds = new[] { Sound("zombie death") };
        return zombie;
    }

    /// <summary>
    /// Four digit images spaced 0.3 apart, from x 0 to 0.9. Digit 0 starts as the "0" sprite, and
    /// digits 1 to 3 are fully transparent, which Digits skips. numbers must hold at least one
    /// sprite.
    /// </summary>
    static CustomCounter Counter(string name, Transform parent, Sprite[] numbers)
    {
        var counter = Add<CustomCounter>(name, parent);
        counter.numbers = numbers;
        counter.digits = Enumerable.Range(0, 4).Select(i => Add<Image>(name + " digit " + i, counter.transform, i * 0.3f)).ToArray();
        counter.digits[0].sprite = numbers[0];
        for (int i = 1; i < 4; i++) counter.digits[i].color = new Color(1, 1, 1, 0);
        return counter;
    }

    static SoundToggleButton Toggle(string name, Transform parent)
    {
        var toggle = Add<SoundToggleButton>(name, parent);
        // Sprite names derive from the button's name, e.g. "Sound button on" and "Sound button
        // off". The toggle starts showing its on sprite.
        toggle.onSprite = Art(name + " on");
        toggle.offSprite = Art(name + " off");
        toggle.button = toggle.gameObject.AddComponent<Image>();
        toggle.button.sprite = toggle.onSprite;
        return toggle;
    }

    // A root is made inactive, to be activated once the scene is filled; a child follows it.
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent);
        // x and y are local: for a child they are relative to its parent, and for a root they are
        // world coordinates.
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component, new() =>
        Make(name, parent, x, y).AddComponent<T>();

    static GameObject Hidden(string name, Transform parent)
    {
        var go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// y shifts the box's centre vertically from the object's position; width and height are the
    /// full size.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float width, float height, float y = 0)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, y);
        return box;
    }

    /// <summary>
    /// Art and sounds carry nothing but a name, which Digits and the printed output rely on.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };
    /// <summary>
    /// Numbered from 1: Art("parachute", 2) gives "parachute 1" and "parachute 2".
    /// </summary>
    static Sprite[] Art(string name, int count) => Enumerable.Range(1, count).Select(i => Art(name + " " + i)).ToArray();
    /// <summary>
    /// Every clip lasts half a second.
    /// </summary>
    static AudioClip Sound(string name) => new AudioClip { name = name, length = 0.5f };
}

public static class Program
{
    /// <summary>
    /// Prints the screen once after Build and again after every command, known or not. Blank lines
    /// are skipped without output. The loop ends at end of input or once Application.quitRequested
    /// is set.
    /// </summary>
    public static void Main()
    {
        Scene.Build();
        Console.WriteLine(Scene.Screen());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Run(line.Trim());
            Console.WriteLine(Scene.Screen());
        }
    }

    /// <summary>Runs one typed command; one that is not known is said so.</summary>
    public static void Run(string line)
    {
        Action action;
        // Missing words, bad numbers, unknown key names, a name with no dot and arguments that do
        // not convert all end as "Unknown command". Exceptions thrown while the action itself runs
        // are not caught here.
        try { action = Parse(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidCastException || e is OverflowException)
        {
            action = null;
        }
        if (action == null) Console.WriteLine("Unknown command: " + line);
        else action();
    }

    static Action Parse(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                // "wait 1.5" runs 90 frames and then releases every held key, so a key typed
                // before a wait is held for that whole wait.
                float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                return () => { Scene.Wait(seconds); Input.held.Clear(); };
            case "key":
                // The word must match a KeyCode member name exactly, case included.
                var key = Enum.Parse<KeyCode>(words[1]);
                return () => Input.held.Add(key);
            case "tilt":
                // Sets tilt on the x axis only. It stays until the next tilt command or a Reset.
                float x = float.Parse(words[1], CultureInfo.InvariantCulture);
                return () => Input.acceleration = new Vector3(x, 0);
            // These messages are delivered at once, outside any frame, to every running script.
            case "pause-app": return () => Engine.SendToAll("OnApplicationPause", true);
            case "resume-app": return () => Engine.SendToAll("OnApplicationPause", false);
            case "gizmos": return () => Engine.SendToAll("OnDrawGizmos");
        }
        // Type.Method [args]: a tap on the button wired to that public method of the scene's object.
        var name = words[0].Split('.');
        // The type name must be its full name in the assembly holding GameManager. Overloads are
        // told apart only by argument count, and the first match wins; static and non-public
        // methods never match.
        var type = typeof(GameManager).Assembly.GetType(name[0]);
        var method = type?.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == name[1] && m.GetParameters().Length == words.Length - 1);
        // The target is the first component of that type on a live object, so a type whose objects
        // are all inactive also gives "Unknown command".
        var target = method == null ? null : Object.FindObjectOfType(type);
        if (!target) return null;
        // Each word converts to its parameter's type with invariant culture, e.g. "2" to int 2 or
        // "true" to bool. Conversion happens while parsing, so a bad argument is reported before
        // anything runs.
        var args = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        return () => method.Invoke(target, args);
    }
}
