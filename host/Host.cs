// The start: an example host that does the engine's part. It builds the scenes' objects in code, as
// the scene files would hold them (art is left out), loads scene 0 and runs typed commands.
using System;
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Only these public script methods can be reached by typing their name; Run takes the first
    /// script on any object, active or not, whose type has such a method, so messages such as
    /// Update stay out of reach.
    /// </summary>
    static readonly string[] handlers = { "StartGame", "StartBtnFunc", "levelSelected", "ChooseLevelFunc", "Ball_Select",
        "ChooseBallFunc", "VolumeOnFunc", "VolumeOffFunc", "RetryFunc", "RateUs" };
    /// <summary>
    /// The {0} slot gets the handler names joined by "|"; Run prints this for an empty line or any
    /// word it does not know.
    /// </summary>
    const string usage = "commands: {0} [n] | press right|left | release right|left | frames n | hit tag | move dz"
        + " | load scene | bench spawnType count | state";

    // Benchmark03's inspector values, set by the bench command.
    static int spawnType, npcCount = 12;

    static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Invoke wraps an exception thrown inside the called method in a
                // TargetInvocationException, so its inner message is printed; after a bad command
                // the loop goes on.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>Lists the scenes in build order and loads scene 0.</summary>
    public static void Start()
    {
        // A scene's index is its place in this array, so scene 0, the one loaded below, is
        // MainMenu; each builder runs inside Engine.Load after the old objects are dropped and
        // before Awake and Start.
        SceneManager.scenes = new (string, Action)[]
        {
            ("MainMenu", () => Add<MainMenu>("MainMenu")),
            ("GamePlay", GamePlay),
            ("Benchmark03", Benchmark)
        };
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// The constructor lists the object in Engine.objects even when it is inactive; inactive
    /// objects get no messages and FindObjectOfType skips them.
    /// </summary>
    static GameObject Obj(string name, bool active = true) => new GameObject(name) { activeSelf = active };

    /// <summary>
    /// Every component gets an object of its own, so showing or hiding one means setting that
    /// object's activeSelf.
    /// </summary>
    static T Add<T>(string name, bool active = true) where T : Component, new() => Obj(name, active).AddComponent<T>();

    /// <summary>
    /// The fields are all set here, before Engine.Load sends Awake and Start, so those messages
    /// already see them.
    /// </summary>
    static void GamePlay()
    {
        boll ball = Add<boll>("Ball");
        ball.gameObject.AddComponent<Rigidbody>();
        ball.transform.position = new Vector3(0f, 9.901f, -316.97f);
        ball.obsForce = 100f;
        ball.balls = Enumerable.Range(0, 3).Select(i => Obj("Ball model " + i)).ToArray();
        ball.GreenObs = Obj("GreenObs", false);
        ball.coins_Start = Obj("coins_Start");
        ball.coins_end = Obj("coins_end", false);
        ball.coinsValue = Add<Text>("coinsValue");
        ball.coinsValueFinal = Add<Text>("coinsValueFinal");
        ball.bestScoreText = Add<Text>("bestScoreText");
        ball.currentScoreText = Add<Text>("currentScoreText");
        ball.gameOverpanel = Add<Image>("gameOverpanel", false);

        GamePlayManager manager = Add<GamePlayManager>("GameManager");
        manager.gameObject.tag = "GM";
        manager.player = ball.gameObject;
        manager.ball = ball;
        manager.levels = Enumerable.Range(1, 5).Select(i => Obj("Level " + i, false)).ToArray();
        manager.levelBtn = Enumerable.Range(1, 5).Select(i => Add<Button>("Level button " + i)).ToArray();
        // The lock images start at level 2, so lockImg[i] belongs to level i + 2 and level 1 has
        // none.
        manager.lockImg = Enumerable.Range(2, 4).Select(i => Add<Image>("Lock image " + i, false)).ToArray();
        manager.levelPanal = Add<Image>("levelPanal", false);
        manager.Ball_Panel = Add<Image>("Ball_Panel", false);
        manager.startPanel = Add<Image>("startPanel");
        manager.gameOverpanel = ball.gameOverpanel;
        manager.Levels_Bar = Add<Text>("Levels_Bar");
        manager.volumeOnBtn = Add<Button>("volumeOnBtn");
        manager.volumeOffBtn = Add<Button>("volumeOffBtn");
        manager.GamePlay = Obj("GamePlay");

        Add<AudioSource>("Music");
        camera_controller camera = Add<camera_controller>("Main Camera");
        camera.transform.position = new Vector3(0.98f, 12.42f, -326.97f);
        camera.boll = ball;
        camera.Particle_System = Add<ParticleSystem>("Particle System").transform;
        Add<AdsShower>("AdsShower");
    }

    static void Benchmark()
    {
        Benchmark03 benchmark = Add<Benchmark03>("Benchmark03");
        benchmark.SpawnType = spawnType;
        benchmark.NumberOfNPC = npcCount;
        // The font carries a material because the benchmark test expects each TextMesh's renderer
        // to share font.material.
        benchmark.TheFont = new Font { material = new Material() };
    }

    /// <summary>Hands the ball a collision with a new object of the tag, as the physics engine would.</summary>
    public static GameObject Collide(string tag)
    {
        GameObject other = Obj(tag);
        other.tag = tag;
        other.AddComponent<BoxCollider>();
        // With no active boll, as in MainMenu, FindObjectOfType gives null and Send throws on it.
        Engine.Send(Object.FindObjectOfType<boll>(), "OnCollisionEnter", new Collision { gameObject = other });
        return other;
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault() ?? "";
        MonoBehaviour target = Engine.objects.SelectMany(o => o.components).OfType<MonoBehaviour>()
            .FirstOrDefault(s => handlers.Contains(command) && s.GetType().GetMethod(command) != null);
        if (target != null)
        {
            // Each further word must be an integer and their count must match the method's
            // parameters, or Parse or Invoke throws; "levelSelected 1" passes the int 1.
            object[] args = words.Skip(1).Select(w => (object)int.Parse(w)).ToArray();
            // A level button that levelSelected disabled lets no click through.
            if (command == "levelSelected" && !((GamePlayManager)target).levelBtn[(int)args[0]].enabled)
            {
                return;
            }
            target.GetType().GetMethod(command).Invoke(target, args);
            return;
        }
        switch (command)
        {
            // A held name stays in the set across frames until its release, so Input.GetKey keeps
            // giving true.
            case "press": Input.held.Add(words[1]); break;
            case "release": Input.held.Remove(words[1]); break;
            case "frames": for (int i = 0; i < int.Parse(words[1]); i++) Engine.Frame(); break;
            case "hit": Collide(words[1]); break;
            case "move":
                Transform ball = Object.FindObjectOfType<boll>().transform;
                // The ball is moved directly, outside physics, so the next frame's scripts see the
                // new z.
                ball.position = ball.position + new Vector3(0f, 0f, float.Parse(words[1]));
                break;
            // An unknown scene name gives index -1, and the array lookup throws.
            case "load": SceneManager.LoadScene(words[1]); break;
            case "bench":
                // Both values are stored before the load because Benchmark reads them while the
                // scene is built.
                spawnType = int.Parse(words[1]);
                npcCount = int.Parse(words[2]);
                SceneManager.LoadScene("Benchmark03");
                break;
            case "state": State(); break;
            default: Console.WriteLine(usage, string.Join("|", handlers)); break;
        }
    }

    static void State()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, timeScale {Time.timeScale}, ads shown {Advertisement.shown}");
        // PlayerPrefs keeps a SortedDictionary, so keys print in its sorted order, not the order
        // written.
        Console.WriteLine("prefs: " + string.Join(", ", PlayerPrefs.saved.Select(p => p.Key + "=" + p.Value)));
        foreach (GameObject o in Engine.objects)
        {
            // Skip(1) leaves out the Transform, which the GameObject constructor always adds
            // first; its position is printed on its own.
            string parts = string.Join(", ", o.components.Skip(1).Select(Describe));
            Console.WriteLine($"{o.name}: {(o.activeSelf ? "on" : "off")} at {o.transform.position} {parts}");
        }
    }

    /// <summary>
    /// Components with no case of their own, such as scripts, images and colliders, print just
    /// their type name.
    /// </summary>
    static string Describe(Component c) => c switch
    {
        Text t => $"text \"{t.text}\"",
        Button b => b.enabled ? "button" : "button disabled",
        Rigidbody r => $"velocity {r.velocity} {r.constraints}",
        AudioSource a => a.mute ? "muted" : "playing",
        ParticleSystem p => p.isPlaying ? "particles playing" : "particles stopped",
        TextMeshPro t => $"TextMeshPro \"{t.text}\" size {t.fontSize} {t.color} {t.alignment}",
        TextMesh t => $"TextMesh \"{t.text}\" size {t.fontSize} {t.color} {t.anchor}",
        _ => c.GetType().Name
    };
}
