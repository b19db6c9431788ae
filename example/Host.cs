// The host: plays Unity's part for the game. It builds the menu (scene 0) and the game (scene 1) as the
// editor would, then takes one command per line: click, drag, tap, hit and wait.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host {
    /// <summary>
    /// Start runs before any input is read; the loop ends when ReadLine returns null at the end of
    /// input.
    /// </summary>
    static void Main() {
        Start();
        for (string line; (line = Console.ReadLine()) != null;) {
            Run(line);
        }
    }

    /// <summary>Registers both scenes, loads the menu and runs its first frame.</summary>
    public static void Start() {
        // The index is the scene number LoadScene takes: BuildMenu is scene 0 and BuildGame is
        // scene 1.
        SceneManager.sceneBuilders[0] = BuildMenu;
        SceneManager.sceneBuilders[1] = BuildGame;
        SceneManager.LoadScene(0);
        Engine.Frame();
        Show();
    }

    /// <summary>Carries out one command, then runs one frame and prints the screen.</summary>
    public static void Run(string line) {
        // A blank line yields no words, so FirstOrDefault gives null and the default case reports
        // the list of commands.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing argument, a bad number or a throwing handler lands in the catch, which skips
        // the closing frame and Show.
        try {
            switch (words.FirstOrDefault()) {
                case "click": Click(words[1], words.ElementAtOrDefault(2)); break;
                case "drag": Touches(words, TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended); break;
                case "tap": Touches(words, TouchPhase.Began, TouchPhase.Ended); break;
                case "hit": Hit(words[1], words[2]); break;
                // The number goes to Engine.Run unchanged, and the usual frame and screen still
                // follow.
                case "wait": Engine.Run(Number(words, 1)); break;
                default: throw new ArgumentException("commands are click, drag, tap, hit and wait");
            }
            Engine.Frame();
            Show();
        }
        catch (Exception e) {
            // MethodInfo.Invoke wraps a handler's exception in TargetInvocationException, so the
            // inner message is printed when there is one.
            Console.WriteLine("cannot do '" + line + "': " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// InvariantCulture makes a value such as "0.05" parse with a dot whatever the machine's
    /// culture.
    /// </summary>
    static float Number(string[] words, int index) => float.Parse(words[index], CultureInfo.InvariantCulture);

    /// <summary>A UI button: the public method of the scene's behaviour that has one, given the object named target.</summary>
    static void Click(string method, string target) {
        // The first behaviour whose own type declares a public instance method of that name is
        // called; DeclaredOnly keeps inherited methods from matching.
        foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
            var found = behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (found != null) {
                // Every parameter gets the same object, the first one named target, inactive ones
                // included, so click ShowPanel PauseMenu reaches the hidden menu; a method with no
                // parameters never runs the lambda, so it needs no target.
                var arguments = found.GetParameters().Select(p => Object.FindObjectsOfType<GameObject>(true).FirstOrDefault(g => g.name == target)
                    ?? throw new ArgumentException("no object named " + target));
                found.Invoke(behaviour, arguments.ToArray());
                return;
            }
        }
        throw new ArgumentException("no behaviour has " + method);
    }

    /// <summary>One finger: the first point for the first phase, the second point (or the same) for the others, a frame each.</summary>
    static void Touches(string[] words, params TouchPhase[] phases) {
        // Each phase gets its own frame. The first phase uses words 1 and 2, and later phases use
        // words 3 and 4 only when five words were given. For "drag 100 500 300 500", Began is at
        // (100,500) and Moved and Ended are at (300,500); "tap 500 500" touches one point twice.
        for (int i = 0; i < phases.Length; i++) {
            int at = i == 0 || words.Length < 5 ? 1 : 3;
            Input.touches = new[] { new Touch { position = new Vector2(Number(words, at), Number(words, at + 1)), phase = phases[i] } };
            Engine.Frame();
        }
        // Emptying touches keeps later frames from seeing the finger.
        Input.touches = new Touch[0];
    }

    /// <summary>A contact as the physics engine reports it: triggers if either collider is one, else collisions.</summary>
    static void Hit(string nameA, string nameB) {
        // GameObject.Find sees only active objects and returns just one of several with the same
        // name.
        GameObject a = GameObject.Find(nameA) ?? throw new ArgumentException("no active object " + nameA);
        GameObject b = GameObject.Find(nameB) ?? throw new ArgumentException("no active object " + nameB);
        Collider2D colliderA = a.GetComponent<Collider2D>(), colliderB = b.GetComponent<Collider2D>();
        if (colliderA == null || colliderB == null || !colliderA.enabled || !colliderB.enabled) {
            Console.WriteLine("no contact");
        }
        else if (colliderA.isTrigger || colliderB.isTrigger) {
            a.SendMessage("OnTriggerEnter2D", colliderB);
            b.SendMessage("OnTriggerEnter2D", colliderA);
        }
        else {
            a.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b });
            b.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a });
        }
    }

    static void Show() {
        // A Text shows only while it is enabled, a Slider shows as value/max such as 3/3, and a
        // Button shows only when it is not interactable; other behaviours print nothing.
        foreach (var component in Object.FindObjectsOfType<Behaviour>()) {
            string shown = component switch {
                Text text when text.enabled => text.text,
                Slider slider => slider.value + "/" + slider.maxValue,
                Image image => image.color.ToString(),
                Button button when !button.interactable => "not interactable",
                _ => null
            };
            if (shown != null) {
                Console.WriteLine(component.gameObject.name + ": " + shown);
            }
        }
        // FindObjectsOfType skips inactive objects, so only active objects that Make gave a tag
        // are listed.
        var tagged = Object.FindObjectsOfType<GameObject>().Where(g => g.tag != "Untagged").Select(g => g.name);
        Console.WriteLine("Objects: " + string.Join(", ", tagged));
    }

    /// <summary>
    /// Activeness is set last, after the tag and the parent; a null parent leaves the object at the
    /// root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged", bool active = true) {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.parent = parent?.transform;
        gameObject.SetActive(active);
        return gameObject;
    }

    static Text Label(string name, GameObject parent = null, string text = "") {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Shop starts inactive, which keeps CoinsShop hidden until the shop panel is opened.
    /// </summary>
    static void BuildMenu() {
        var ads = Make("AdManager").AddComponent<AdManager>();
        ads.coinTextShop = Label("CoinsShop", Make("Shop", active: false));
        Make("MainMenu").AddComponent<MainMenu>().adManager = ads;
    }

    /// <summary>
    /// Every sound shares one half-second clip. The objects passed to Engine.Prefab are templates
    /// for later copies, and those copies carry the "(Clone)" names the commands use.
    /// </summary>
    static void BuildGame() {
        var clip = new AudioClip { length = .5f };
        var particles = Engine.Prefab(Make("Particles"));
        particles.AddComponent<ParticleSystem>();
        // The tag doubles as the name. The ball's collider is not a trigger, so two balls collide,
        // while a ball against a trigger-holding enemy or the player is a trigger contact.
        GameObject Ball(string tag) {
            var ball = Engine.Prefab(Make(tag, tag: tag));
            ball.AddComponent<Rigidbody2D>();
            ball.AddComponent<CircleCollider2D>();
            var hit = ball.AddComponent<BallHit>();
            hit.hitParticlesPrefab = particles;
            hit.soundHit = hit.lifeHit = hit.ballDeflect = clip;
            return ball;
        }
        var enemyBall = Ball("EnemyBall");
        // The root holds OnHit and a trigger box, the child EnemyBody throws from its own
        // transform, and Head holds HeadShot; FastEnemy differs only by throwing at 30 instead of
        // 20.
        GameObject Enemy(string name, float throwSpeed) {
            var enemy = Engine.Prefab(Make(name, tag: "Enemy"));
            enemy.AddComponent<OnHit>();
            enemy.AddComponent<BoxCollider2D>().isTrigger = true;
            var body = Make("EnemyBody", enemy);
            var thrower = body.AddComponent<EnemyThrow>();
            thrower.projectileTransform = body.transform;
            thrower.projectile = enemyBall;
            thrower.throwSpeed = throwSpeed;
            thrower.soundsDeath = new[] { clip };
            thrower.anim = body.AddComponent<Animator>();
            thrower.audioS = body.AddComponent<AudioSource>();
            body.AddComponent<Rigidbody2D>();
            var head = Make("Head", enemy);
            head.AddComponent<HeadShot>();
            head.AddComponent<CircleCollider2D>().isTrigger = true;
            head.AddComponent<Rigidbody2D>();
            return enemy;
        }
        var projectile = Engine.Prefab(Make("Projectile", tag: "Projectile"));
        projectile.AddComponent<Projectile>();
        projectile.AddComponent<Rigidbody2D>();
        projectile.AddComponent<BoxCollider2D>().isTrigger = true;
        var life = Engine.Prefab(Make("Life", tag: "Life"));
        life.AddComponent<CircleCollider2D>();

        var ads = Make("AdManager").AddComponent<AdManager>();
        var gameOver = Make("GameOver");
        ads.coinTextDouble = Label("CoinsDouble", gameOver);
        ads.btnDoubleCoins = Make("DoubleCoins", gameOver).AddComponent<Button>();
        // The game-over labels live under GameOver; Enemies and TextScore start at "0", and
        // CoinPopup stays hidden until it is shown.
        var controller = Make("GameController").AddComponent<GameController>();
        controller.txtEnemies = Label("Enemies", text: "0");
        controller.txtEnemiesGO = Label("EnemiesGO", gameOver);
        controller.txtScoreGO = Label("ScoreGO", gameOver);
        controller.txtCoinAmmount = Label("CoinPopup");
        controller.txtCoinAmmount.gameObject.SetActive(false);
        controller.ads = ads;
        controller.pnlGameOver = gameOver;
        Label("TextScore", text: "0");
        Make("PauseMenu", active: false);
        var barrage = Make("Barrage", active: false);
        // Each ability button gets a disabled child Text named like BarrageButtonTimer, and Show
        // skips that Text while it is disabled.
        foreach (var name in new[] { "BarrageButton", "SphereButton" }) {
            var button = Make(name);
            button.AddComponent<Button>();
            Label(name + "Timer", button).enabled = false;
        }

        var playerObject = Make("Player", tag: "Player");
        // The player starts to the left of the first enemy, which is placed at (5,0).
        playerObject.transform.position = new Vector3(-6, -2);
        var player = playerObject.AddComponent<Player>();
        playerObject.AddComponent<OnHit>();
        playerObject.AddComponent<BoxCollider2D>().isTrigger = true;
        playerObject.AddComponent<Rigidbody2D>();
        playerObject.AddComponent<AudioSource>();
        player.anim = playerObject.AddComponent<Animator>();
        player.projectileTransform = playerObject.transform;
        player.projectile = Ball("PlayerBall");
        player.healthSlider = Make("Health").AddComponent<Slider>();
        player.imgSliderFill = Make("Fill", player.healthSlider.gameObject).AddComponent<Image>();
        player.pnlBarrage = barrage;
        player.dragStart = Make("DragStart", active: false);
        player.dragEnd = Make("DragEnd", active: false);
        player.soundsDeath = new[] { clip };
        player.soundBarrageActivated = clip;

        var sphereObject = Make("Sphere");
        var sphere = sphereObject.AddComponent<ProtectiveSphere>();
        sphereObject.AddComponent<SpriteRenderer>();
        sphereObject.AddComponent<CircleCollider2D>().isTrigger = true;
        sphere.audioS = sphereObject.AddComponent<AudioSource>();
        sphere.soundSphereEnabled = sphere.soundSphereHit = clip;

        var spawner = Make("SpawnEnemies").AddComponent<SpawnEnemies>();
        spawner.enemyObj = Enemy("Enemy", 20);
        spawner.enemyObj1 = Enemy("FastEnemy", 30);
        spawner.enemyObj2 = projectile;
        spawner.life = life;
        // Only this one enemy is placed while building; later ones come from the spawner.
        Object.Instantiate(spawner.enemyObj, new Vector3(5, 0), Quaternion.identity);
    }
}
