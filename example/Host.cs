// The start: does the engine's part for the scripts in src/. It builds each scene's objects in
// code, turns typed commands into touches, keys, button presses and contacts, runs the frames and
// prints a status line after each command. Art, sounds and animations are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Unity.IO.Compression;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// One frame at 60 frames a second, and every command advances time in steps of this size, so
    /// "wait 0.5" is 30 frames.
    /// </summary>
    const float frame = 1 / 60f;
    // The panels, buttons and texts that the status line shows while they are active.
    static readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>
    /// Reads commands until input ends or Application.Quit clears isPlaying. It prints the status
    /// after every line, including one whose arguments failed to parse. Only format and argument
    /// errors are caught and printed; any other exception ends the program.
    /// </summary>
    public static void Main()
    {
        // Scenes must be registered before Load, which looks the builder up by name; a name that
        // was never registered makes the dictionary lookup throw.
        Register();
        Engine.Load("MainMenu");
        Console.WriteLine(Status());
        string line;
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                Console.WriteLine(e.Message);
            }
            Console.WriteLine(Status());
        }
    }

    /// <summary>
    /// The tests' static constructor also calls this. Registering again only replaces each builder
    /// under its name.
    /// </summary>
    public static void Register()
    {
        Scene("MainMenu", MainMenuScene);
        Scene("LoadingScene", () => new GameObject("Loading").AddComponent<LoadingScene>());
        Scene("SnowBoard", SnowBoardScene);
    }

    /// <summary>
    /// Wraps each builder so the panel list is emptied before the scene's objects are made.
    /// Engine.Load has already dropped the old objects, but without this the status line would go
    /// on listing the old scene's panels that were left active.
    /// </summary>
    static void Scene(string name, Action build) => Engine.scenes[name] = () =>
    {
        panels.Clear();
        build();
    };

    /// <summary>
    /// A plain object that the status line names while it is active, adding its text when it
    /// carries a Text.
    /// </summary>
    static GameObject Panel(string name)
    {
        var panel = new GameObject(name);
        panels.Add(panel);
        return panel;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void MainMenuScene()
    {
        var menu = new GameObject("Menu").AddComponent<MainMenu>();
        // The score Text sits on the HighScore panel itself, so the status line shows
        // HighScore="…" only while that panel is active.
        menu.high_score = Panel("HighScore");
        menu.score = menu.high_score.AddComponent<Text>();
        menu.rate_us_dialogue = Panel("RateUs");
        menu.exit_dialogue = Panel("ExitDialogue");
        menu.menu_buttons = new[] { Panel("Play"), Panel("MoreApp"), Panel("FeedBack") };
    }

    static void SnowBoardScene()
    {
        // Hit and Status look the rider up by this name, and GameObject.Find returns the first
        // active object that has it.
        var player = new GameObject("Player1") { tag = "Player" };
        var move = player.AddComponent<PlayerMove>();
        move.animations = player.AddComponent<Animation>();
        move.anim_names = new[] { "Ride", "Duck" };
        player.AddComponent<Rigidbody>();
        move.capsule_collider = player.AddComponent<CapsuleCollider>();
        move.capsule_collider.height = 1.89f;
        move.capsule_collider.center = new Vector3(0, 1, 0);
        move.left_mark = Panel("LeftMark");
        move.right_mark = Panel("RightMark");
        move.audio_source = player.AddComponent<AudioSource>();
        move.jump_clip = Clip("jump");
        move.turn_clip = Clip("turn");
        // The rider's board, the trigger that collects coins and passes patches.
        new GameObject("Board") { tag = "Finish" }.AddComponent<Collider>().isTrigger = true;

        // Made before Hurdle_Pattern, so that the panel's Restart is the one pressed while it shows.
        var over = Panel("GameOver");
        over.AddComponent<GameOverStatus>();
        var pattern = new GameObject("Hurdle_Pattern");
        var events = pattern.AddComponent<EventHandling>();
        // Both sound slots share one source, since this AudioSource only prints the clip names.
        events.audio_source1 = events.audio_source2 = pattern.AddComponent<AudioSource>();
        events.game_over_sound = Clip("game over");
        events.game_over = over;
        // The final score is a Text on the GameOver panel, so the status line shows GameOver="…"
        // and tests read it there.
        events.player_score = over.AddComponent<Text>();
        events.instruction = Panel("Instruction");
        events.pause = Panel("Pause");
        events.pause_dialogue = Panel("PauseDialogue");
        events.score = Panel("Score_img");
        events.score.AddComponent<Text>().text = "0";
        var hurdles = pattern.AddComponent<HurdleManager>();
        // Seven templates, each with its own clip name from crash 0 to crash 6. Copies keep that
        // name, which lets tests tell which template a hurdle came from.
        hurdles.hurdle = new GameObject[7];
        for (int i = 0; i < hurdles.hurdle.Length; i++)
        {
            hurdles.hurdle[i] = new GameObject("Hurdle");
            hurdles.hurdle[i].AddComponent<GameOver>().collision_sound = Clip("crash " + i);
            hurdles.hurdle[i].AddComponent<Collider>();
        }

        var flare = Panel("Flare");
        new GameObject("FlareHandler").AddComponent<FlareHandling>().flare = flare;
        var coin = new GameObject("Coin");
        // x 0.7 is one of the three lanes the tests accept (0.7, 3.7, 6.5), and Instantiate starts
        // a copy at this position.
        coin.transform.position = new Vector3(0.7f, 1, 0);
        var score = coin.AddComponent<Score>();
        score.coin_collect_sound = Clip("coin");
        score.flare = flare;
        coin.AddComponent<Collider>().isTrigger = true;
        new GameObject("CoinsManager").AddComponent<CoinsManager>().coins = coin;

        var patches = new GameObject[2];
        for (int i = 0; i < patches.Length; i++)
        {
            patches[i] = new GameObject("Patch");
            // The patches lie at z 0 and -124. ChangePattern then lays the next one at position ×
            // -124, first at -248.
            patches[i].transform.position = new Vector3(0, 0, i * -124);
            patches[i].AddComponent<PatchesPosition>();
            patches[i].AddComponent<Collider>().isTrigger = true;
        }
        new GameObject("Pattern").AddComponent<ChangePattern>().patches = patches;
        new GameObject("Snow").AddComponent<Collider>();
        new GameObject("Slider") { tag = "Slider" }.AddComponent<Collider>();

        new GameObject("Snowball").AddComponent<SphereMovement>().sphere = new GameObject("Sphere");
        var swipe = Panel("SwipeText");
        swipe.AddComponent<SwipeDisplay>().swipe_position = swipe.AddComponent<Text>();
    }

    /// <summary>Runs one command; every command but wait runs one frame after its input.</summary>
    public static void Run(string command)
    {
        // Splits at the first space only, so an argument may itself hold spaces, as the deflate
        // text can.
        string[] words = command.Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "press":
                Press(argument);
                break;
            case "key":
                // Enum.Parse throws ArgumentException for a key that is not in the stub's enum,
                // and Main prints it. The key is held for exactly one frame, and the early return
                // keeps a second frame from running.
                Input.keys.Add(Enum.Parse<KeyCode>(argument));
                Engine.Frame(frame);
                Input.keys.Clear();
                return;
            case "swipe":
                Swipe(argument);
                break;
            case "hit":
                Hit(argument);
                break;
            case "wait":
                // Seconds become frames, rounded: "wait 0.1" runs 6 frames, while a negative value
                // or one under about 0.008 runs none.
                for (int i = (int)Math.Round(float.Parse(argument) * 60); i > 0; i--)
                {
                    Engine.Frame(frame);
                }
                return;
            case "deflate":
                // Prints the hex and still runs a frame, as the input commands do.
                Console.WriteLine(Deflate(argument));
                break;
            default:
                // An unknown command prints a message and runs no frame.
                Console.WriteLine("unknown command: " + command);
                return;
        }
        Engine.Frame(frame);
    }

    /// <summary>A button: calls the method on the scene's first active behaviour that has it.</summary>
    static void Press(string method)
    {
        // Searches active objects in creation order and their behaviours in the order they were
        // added, taking the first with a public parameterless method of that name. Of two panels
        // with the same button, the one made first wins, and a hidden panel is never pressed.
        var target = Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>())
            .FirstOrDefault(b => b.GetType().GetMethod(method)?.GetParameters().Length == 0);
        if (target == null)
        {
            Console.WriteLine("no button for " + method);
            return;
        }
        target.GetType().GetMethod(method).Invoke(target, null);
    }

    /// <summary>A touch that begins and moves over two frames; it lifts in the command's frame.</summary>
    static void Swipe(string argument)
    {
        string[] words = argument.Split(' ');
        // The default drag is 300 pixels from (500, 500). For example, "swipe left 40" ends at
        // (460, 500).
        float pixels = words.Length > 1 ? float.Parse(words[1]) : 300;
        var start = new Vector2(500, 500);
        var end = words[0] switch
        {
            "up" => new Vector2(500, 500 + pixels),
            "down" => new Vector2(500, 500 - pixels),
            "left" => new Vector2(500 - pixels, 500),
            "right" => new Vector2(500 + pixels, 500),
            _ => throw new ArgumentException("swipe up|down|left|right [PIXELS]"),
        };
        // Three frames in all: Began here, Moved in the next, and no touch in the frame that Run
        // adds afterwards.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = start } };
        Engine.Frame(frame);
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = end } };
        Engine.Frame(frame);
        Input.touches = new Touch[0];
    }

    /// <summary>The rider meets the object: triggers get each of the rider's colliders, solids collide both ways.</summary>
    static void Hit(string name)
    {
        // GameObject.Find sees only active objects, so the first active object of that name in
        // creation order is hit. Without a rider, as in the menu, nothing is sent.
        var target = GameObject.Find(name);
        var player = GameObject.Find("Player1");
        if (target == null || player == null)
        {
            Console.WriteLine("nothing to hit named " + name);
        }
        else if (target.GetComponent<Collider>() is { isTrigger: true })
        {
            // GetComponent gives the rider's CapsuleCollider, its first Collider. The Board's
            // trigger collider is sent next, so a coin or patch receives both the rider and the
            // board.
            target.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
            target.SendMessage("OnTriggerEnter", GameObject.Find("Board").GetComponent<Collider>());
        }
        else
        {
            // A target with no Collider also lands here. Each side gets a Collision that names the
            // other, target first.
            target.SendMessage("OnCollisionEnter", new Collision { gameObject = player });
            player.SendMessage("OnCollisionEnter", new Collision { gameObject = target });
        }
    }

    /// <summary>The library example: the text as one final stored block, in hex.</summary>
    public static string Deflate(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        // A stored block needs the data plus five bytes: one byte for the 3 header bits padded
        // out, then the 16-bit length and its ones' complement. For "hello" that makes 10 bytes.
        var block = new byte[bytes.Length + 5];
        var output = new OutputBuffer(block);
        new CopyEncoder().GetBlock(new DeflateInput { Buffer = bytes, Count = bytes.Length }, output, true);
        // Only the bytes the encoder wrote are shown. BitConverter joins them with dashes, which
        // become spaces, giving for example "01 05 00 fa ff" before the data.
        return BitConverter.ToString(block, 0, output.BytesWritten).Replace('-', ' ').ToLower();
    }

    public static string Status()
    {
        // Opens with the scene name and the time scale, so a paused or finished game reads "time
        // 0".
        var line = new StringBuilder(Application.loadedLevelName + " | time " + Time.timeScale + " |");
        foreach (var panel in panels.Where(p => p.activeSelf))
        {
            // Lists active panels in creation order, each as its name, or as name="text" when it
            // has a Text.
            line.Append(' ').Append(panel.GetComponent<Text>() is Text text ? panel.name + "=\"" + text.text + "\"" : panel.name);
        }
        var player = GameObject.Find("Player1");
        // Rider details appear only in the game scene, where the builder also made Snowball and
        // Sphere, which are looked up without a check.
        if (player != null)
        {
            var at = player.transform.position;
            var ball = GameObject.Find("Snowball").transform.position;
            line.Append($" | rider x {at.x:0.00} y {at.y:0.00} z {at.z:0.0} height {player.GetComponent<CapsuleCollider>().height}")
                .Append($" | coins {Live("Coin(Clone)")} hurdles {Live("Hurdle(Clone)")} patches laid {ChangePattern.position}")
                .Append($" | snowball z {ball.z:0.0} spin {GameObject.Find("Sphere").transform.eulerAngles.z:0}");
        }
        return line.ToString();
    }

    static string Live(string name)
    {
        var live = Engine.objects.Where(o => o.activeSelf && o.name == name).ToList();
        // Gives a count and the farthest z: three coins at -33, -43 and -53 give "3 to z -53", and
        // none gives "0".
        return live.Count == 0 ? "0" : live.Count + " to z " + live.Min(o => o.transform.position.z);
    }
}
