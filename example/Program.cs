// The engine's part: builds the two scenes in code, in place of the engine's scene files, runs
// frames and takes typed commands, and prints what a screen would show.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Register has to come first: loading by name looks the name up among the registered scenes,
    /// and a name that is not registered gives index -1, which throws before the loop starts.
    /// </summary>
    public static void Main(string[] args)
    {
        Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Game");
        Run(Console.In);
    }

    /// <summary>
    /// The order of these calls sets the build indexes: Game gets 0 and Ending gets 1.
    /// </summary>
    public static void Register()
    {
        SceneManager.AddScene("Game", Game);
        SceneManager.AddScene("Ending", Ending);
    }

    // One command a line, until the input ends or the application quits.
    public static void Run(TextReader input)
    {
        string line;
        // isQuitting is tested before reading, so once a command makes the application quit, no
        // further line is read.
        while (!Application.isQuitting && (line = input.ReadLine()) != null)
        {
            // Runs of spaces count as one separator. A blank line gives no words, so
            // FirstOrDefault yields null and the null case skips it.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words.FirstOrDefault())
                {
                    case "wait":
                        // The seconds are turned into whole frames of 1/60 s: wait 1.01 gives
                        // 60.6, which rounds to 61 frames. Zero or a negative time runs no frame.
                        // Each frame's deltaTime is 1/60 times timeScale.
                        for (var frames = Math.Round(float.Parse(words[1]) * 60); frames > 0; frames--)
                        {
                            Engine.RunFrame(1 / 60f);
                        }
                        break;
                    case "axis":
                        // The value stays in force for every later frame until another axis
                        // command changes it.
                        Input.axes["Horizontal"] = float.Parse(words[1]);
                        break;
                    case "key":
                        // The key counts as pressed for the next frame only, since RunFrame clears
                        // it at that frame's end. The name must match a KeyCode member exactly, or
                        // Enum.Parse throws.
                        Input.keyDown = Enum.Parse<KeyCode>(words[1]);
                        break;
                    case "mouse":
                        // These are screen coordinates, and ScreenToWorldPoint adds the camera's
                        // position, so with the camera at (0, 0, -10), mouse 3 2 is the world
                        // point (3, 2, -10).
                        Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]));
                        break;
                    case "down":
                    case "up":
                        // The button stays held from down until up.
                        Input.mouseButton = words[0] == "down";
                        break;
                    case "send":
                        // With a fourth word the method gets that object's Collider2D, as a
                        // trigger call would, for example send Dino OnTriggerEnter2D Ground. A
                        // name that is not found gives null and the call throws, which the catch
                        // below reports.
                        GameObject.Find(words[1]).SendMessage(words[2], words.Length > 3 ? GameObject.Find(words[3]).GetComponent<Collider2D>() : null);
                        break;
                    case "set":
                        // Writes the slider's value field directly. The object must carry a
                        // Slider, or GetComponent gives null and the assignment throws.
                        GameObject.Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2]);
                        break;
                    case "show":
                        Show();
                        break;
                    case null:
                        break;
                    default:
                        Console.WriteLine("commands: wait S, axis V, key NAME, mouse X Y, down, up, send OBJECT METHOD [OTHER], set OBJECT V, show");
                        break;
                }
            }
            catch (Exception e)
            {
                // Bad numbers, missing words, unknown objects and exceptions thrown by scripts
                // during a frame all end here. Call lets a script's own exception through
                // unwrapped, so that exception's message is printed. A throw inside wait also
                // drops the frames still to run.
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static void Show()
    {
        // Lists the active objects of the open scene in creation order, with prefabs left out.
        // Each line gives the object's path, its world position to two decimals and its
        // components.
        foreach (var obj in Engine.Scene())
        {
            var p = obj.transform.position;
            Console.WriteLine($"{obj.path} ({p.x:0.00}, {p.y:0.00}){string.Concat(obj.GetComponents<Component>().Select(Describe))}");
        }
    }

    static string Describe(Component component)
    {
        // Component types not listed add nothing, so a Transform, Rigidbody2D or script prints no
        // words.
        return component switch
        {
            SpriteRenderer s => $" sprite {Shown(s)}{(s.flipX ? " flipX" : "")} alpha {s.color.a:0.00}",
            Image i => " image " + Shown(i),
            Canvas c => " canvas " + Shown(c),
            Button b => " button " + Shown(b),
            TextMeshProUGUI t => $" text \"{t.text}\" {Shown(t)} colour ({t.color.r}, {t.color.g}, {t.color.b})",
            Animator a => " animator " + (a.state ?? "-"),
            Slider s => " slider " + s.value,
            AudioSource a => $" audio {a.clip?.name} volume {a.volume} {(a.enabled ? "on" : "off")}",
            _ => ""
        };
    }

    static string Shown(Behaviour b)
    {
        // Reports the behaviour's own enabled flag, not whether its object is active.
        return b.enabled ? "shown" : "hidden";
    }

    /// <summary>
    /// The object joins the scene at once. The parent is set before the position, so x and y are
    /// relative to it: Helmet at (0.15, 1.02) under DinoSprite, which is under Dino at (0, -3),
    /// sits at world (0.15, -1.98).
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null)
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent?.transform;
        obj.transform.localPosition = new Vector3(x, y);
        return obj;
    }

    // Sets the serialized fields, private ones too, as the engine's scene loader does.
    static T Add<T>(GameObject obj, params (string field, object value)[] values) where T : Component, new()
    {
        var component = obj.AddComponent<T>();
        foreach (var (field, value) in values)
        {
            // GetField sees T's own fields, private ones included, but not private fields declared
            // in a base class. A misspelled name gives null and the call throws, and the value
            // must have the field's type, as cost is passed as an int.
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
        return component;
    }

    static T Hidden<T>(T behaviour) where T : Behaviour
    {
        // A disabled behaviour gets neither Start nor Update from RunFrame and shows as hidden.
        // The same instance is returned so that this call can wrap Add.
        behaviour.enabled = false;
        return behaviour;
    }

    static TextMeshProUGUI Label(string name, GameObject parent, string text)
    {
        return Add<TextMeshProUGUI>(Make(name, parent), ("text", text));
    }

    static Sound[] Sounds(params string[] names)
    {
        // Each clip bears its sound's name, so a played sound prints that name.
        return names.Select(n => new Sound { name = n, clip = new AudioClip { name = n } }).ToArray();
    }

    static void Game()
    {
        // The camera stands at z -10, and screen points map to the world by adding this position.
        Make("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        Add<Collider2D>(Make("Ground", null, 0, -4, "ground"));
        var background = Add<SpriteRenderer>(Make("Background"));
        var clouds1 = Make("Clouds1", null, -10, 6);
        var clouds2 = Make("Clouds2", null, 10, 5);
        Add<SpriteRenderer>(clouds1);
        Add<SpriteRenderer>(clouds2);
        var meteors = Make("Meteors");
        Make("PointsUncollected");

        var canvas = Make("Canvas");
        var timer = Label("Timer", canvas, "00:00");
        var points = Label("Points", canvas, "0");
        var fps = Label("FPS", canvas, "");
        var pause = Make("Pause");
        var musicSlider = Add<Slider>(Make("MusicSlider", pause));
        var sfxSlider = Add<Slider>(Make("SfxSlider", pause));
        var gameOver = Hidden(Add<Canvas>(Make("GameOver")));

        var sound = Make("SoundManager");
        // The tuple values are worked out before the call, so both AudioSources are added first.
        // The object's components then run music source, sfx source, SoundManager, which is also
        // the order RunFrame calls them in.
        Add<SoundManager>(sound, ("musicSounds", Sounds("Background")), ("sfxSounds", Sounds("Tap", "Sword")),
            ("musicSource", sound.AddComponent<AudioSource>()), ("sfxSource", sound.AddComponent<AudioSource>()),
            ("musicSlider", musicSlider), ("sfxSlider", sfxSlider));

        var dino = Make("Dino", null, 0, -3, "Dino");
        var dinoSprite = Make("DinoSprite", dino);
        dinoSprite.AddComponent<SpriteRenderer>();
        var helmet = Make("Helmet", dinoSprite, 0.15f, 1.02f, "DinoHelmet");
        var helmetSprite = Hidden(helmet.AddComponent<SpriteRenderer>());
        helmet.AddComponent<Collider2D>();
        Make("CollisionDetection", dino).AddComponent<CollisionDetectionScript>();
        var dinoScript = Add<Dino>(dino, ("GameOver", gameOver), ("textForPoints", points), ("helmet", helmetSprite));
        dino.AddComponent<Rigidbody2D>();
        dino.AddComponent<Collider2D>();

        var coin = Make("Point");
        coin.AddComponent<Points>();
        coin.AddComponent<Rigidbody2D>();
        var collector = Make("Collector", coin);
        collector.AddComponent<CollectPointScript>();
        collector.AddComponent<Collider2D>();
        var meteor = Make("Meteor", null, 0, 0, "Meteor");
        // Prefab takes the coin and its Collector child out of the scene, so only copies of it
        // show. It walks the children present at the call, so the child must exist first.
        Add<MeteorScript>(meteor, ("point", Engine.Prefab(coin)));
        meteor.AddComponent<Animator>();
        meteor.AddComponent<Animation>();
        meteor.AddComponent<Collider2D>();
        var helmetItem = Make("HelmetItem");
        helmetItem.AddComponent<Helmet>();
        helmetItem.AddComponent<Rigidbody2D>();
        helmetItem.AddComponent<Collider2D>();
        var swordItem = Make("SwordItem");
        Add<Sword>(swordItem, ("maxTime", 10f));
        swordItem.AddComponent<Rigidbody2D>();
        // The joint is added after the Sword script, so each frame it moves the body to its target
        // after Sword's Update has run.
        swordItem.AddComponent<TargetJoint2D>();
        swordItem.AddComponent<Collider2D>();

        var items = Make("ItemsCanvas");
        items.AddComponent<Canvas>();
        // Each slot's item is a prefab, so only copies of it enter the scene. The costs are 5, 10
        // and 20.
        dinoScript.frameHelmet = Slot(Make("FrameHelmet", items, -12, 7), Engine.Prefab(helmetItem), 5, dinoScript);
        // The icon is a child of FrameSword at (0, 0), so it sits at world (-10, 7).
        Slot(Make("SwordIcon", Make("FrameSword", items, -10, 7)), Engine.Prefab(swordItem), 10, dinoScript);
        // This slot has no item, and Napo is added after its ItemsCanvas, so Napo follows it in
        // component order.
        Slot(Make("NapoIcon", items, -8, 7), null, 20, dinoScript).gameObject.AddComponent<Napo>();

        // GameManager is made last, so its Start and Update run after those of every object made
        // above.
        Add<GameManagerScript>(Make("GameManager"), ("meteor", Engine.Prefab(meteor)), ("Meteors", meteors), ("textForTimer", timer),
            ("pause", pause), ("clouds1", clouds1), ("clouds2", clouds2), ("fps", fps), ("background", background), ("timeMultiplier", 1f));
    }

    // A shop slot: its image, its ItemsCanvas and its price label.
    static Image Slot(GameObject slot, GameObject item, int cost, Dino dino)
    {
        // The Image is added before ItemsCanvas, and the Price label becomes a child of the slot.
        var image = slot.AddComponent<Image>();
        Add<ItemsCanvas>(slot, ("item", item), ("dino", dino), ("cost", cost), ("text", Label("Price", slot, "")));
        return image;
    }

    static void Ending()
    {
        // The four names map by index to background1, dino1, dino2 and background2 below.
        var names = new[] { "Background1", "Dino1", "Dino2", "Background2" };
        var images = names.Select(n => Make(n)).ToArray();
        var score = Make("Score");
        var scoreText = Label("ScoreText", score, "Your time: ");
        var button = Make("Button");
        // The button's label, image and Button all start disabled.
        var buttonLabel = Hidden(Label("Text", button, "Give up"));
        // Each image object also gets an Animator. The score and its text get one each too, and
        // the text's animator sits on ScoreText's object.
        Add<EndingGameManager>(Make("EndingGameManager"),
            ("background1", images[0].AddComponent<Image>()), ("dino1", images[1].AddComponent<Image>()),
            ("dino2", images[2].AddComponent<Image>()), ("background2", images[3].AddComponent<Image>()),
            ("bgani1", images[0].AddComponent<Animator>()), ("dani1", images[1].AddComponent<Animator>()),
            ("dani2", images[2].AddComponent<Animator>()), ("bgani2", images[3].AddComponent<Animator>()),
            ("score", score.AddComponent<Animator>()), ("scoreText", scoreText.gameObject.AddComponent<Animator>()),
            ("textbutton", buttonLabel), ("text", scoreText),
            ("buttonIm", Hidden(button.AddComponent<Image>())), ("button", Hidden(button.AddComponent<Button>())));
    }
}
