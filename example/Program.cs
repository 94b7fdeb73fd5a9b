// The start of Stickman Jumper: it does Unity's part for the game. It builds the game's one scene as Unity
// would load it, reads the player's commands from standard input, runs frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Keyed by prefab name and filled by Prefab during Build. These GameObjects are made with
    /// prefab true, so they never join Engine.Objects, never run and never appear in Show.
    /// </summary>
    public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// These clips are static, so the same objects are handed to the scripts again each time Build
    /// runs for a reloaded scene.
    /// </summary>
    static readonly AudioClip Jump = new AudioClip("jump"), Break = new AudioClip("break"), Spring = new AudioClip("spring"),
        CoinSound = new AudioClip("coin"), Punch = new AudioClip("punch"), Fall = new AudioClip("fall"), ShootSound = new AudioClip("shoot"),
        Click = new AudioClip("click"), Paper1 = new AudioClip("paper1"), Paper2 = new AudioClip("paper2"), Paper3 = new AudioClip("paper3");
    static readonly Sprite Tilt = new Sprite("tilt"), Buttons = new Sprite("buttons");
    /// <summary>
    /// Build sets these and Do and OnCanvas read them. Build runs again on every
    /// SceneManager.LoadScene, so they always refer to the objects of the current scene.
    /// </summary>
    static GameObject canvas, leftHalf, rightHalf, shootButton, nameField, volume;

    public static void Main()
    {
        // Invariant culture makes float.Parse in Do and the "0.00" formats in Show use a dot on
        // any machine. For example, "tilt 0.5" then means 0.5, and a culture with a decimal comma
        // can't read it as 5.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Load();
        // The first screen is printed before any input. After that, every input line, even an
        // empty one, is followed by exactly one screen, until ReadLine returns null at the end of
        // input.
        Console.WriteLine(Show());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Do(line);
            Console.WriteLine(Show());
        }
    }

    public static void Load()
    {
        // Builder must be set before LoadScene, which calls it. Scripts that reload the scene
        // later reach Build through the same delegate.
        SceneManager.Builder = Build;
        SceneManager.LoadScene(0);
    }

    /// <summary>One command of the player: see the README.</summary>
    public static void Do(string command)
    {
        // Empty entries are dropped, so extra spaces don't matter: "  60 " is the single word
        // "60". The argument is the second word, or "" when there is none.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string word = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                // Calls the named method on every script of the active object named GameManager,
                // for example "click SetVolume". The three scripts Build puts there all receive
                // it.
                GameObject.Find("GameManager").SendMessage(word);
                break;
            case "key":
                // Only one key is held at a time: each key command replaces the previous one, and
                // "key none" releases all. A name that is not a KeyCode member makes Enum.Parse
                // throw.
                Input.HeldKeys.Clear();
                if (word != "none")
                    Input.HeldKeys.Add(Enum.Parse<KeyCode>(word));
                break;
            case "tilt":
                // Only the x axis is set; y and z become 0.
                Input.acceleration = new Vector3(float.Parse(word), 0, 0);
                break;
            case "touch":
                // Both halves get OnMouseUp first, so a new touch always releases the previous
                // side. Then only the named half gets OnMouseDrag; any other word, such as "none",
                // leaves both released.
                leftHalf.SendMessage("OnMouseUp");
                rightHalf.SendMessage("OnMouseUp");
                (word == "left" ? leftHalf : word == "right" ? rightHalf : null)?.SendMessage("OnMouseDrag");
                break;
            case "shoot":
                // Needs two numbers, screen x and then y, in pixels; with only one, words[2] is
                // out of range and this throws.
                Input.mousePosition = new Vector3(float.Parse(word), float.Parse(words[2]));
                shootButton.SendMessage("OnMouseDown");
                break;
            case "type":
                // Keeps everything after the four letters of "type" in the trimmed command, so
                // inner spaces survive: "type  my name" gives "my name".
                nameField.GetComponent<Text>().text = command.Trim().Substring(4).Trim();
                break;
            case "slide":
                // The slider is set first, then SetVolume is sent to GameManager as a click would,
                // so the scripts read the new value.
                volume.GetComponent<Slider>().value = float.Parse(word);
                Do("click SetVolume");
                break;
            case "ad":
                Advertisement.NextResult = Enum.Parse<ShowResult>(word);
                break;
            default:
                // A number runs that many frames of 1/60 s each. Any other word prints a warning;
                // TryParse leaves frames at 0, so no frame runs, and a negative number runs none
                // either.
                if (!int.TryParse(words[0], out int frames))
                    Console.WriteLine("unknown command: " + command);
                for (int i = 0; i < frames; i++)
                    Engine.Frame();
                break;
        }
    }

    /// <summary>The active UI objects with their texts, and where the stickman and the camera are.</summary>
    public static string Show()
    {
        // Lists only objects that are active in the hierarchy and lie below Canvas, in the order
        // they were created. Each shows its Text in quotes, otherwise its Slider value, otherwise
        // its Image sprite name in brackets, otherwise just its name.
        IEnumerable<string> shown = Engine.Objects.Where(o => o.activeInHierarchy && OnCanvas(o)).Select(o =>
            o.name + (o.GetComponent<Text>() is Text text ? $" \"{text.text}\"" : o.GetComponent<Slider>() is Slider slider ? $" {slider.value}"
                : o.GetComponent<Image>() is Image image ? $" [{image.sprite?.name}]" : ""));
        Vector3 stickman = GameObject.Find("stickman").transform.position, camera = Camera.main.transform.position;
        return $"screen: {string.Join(" | ", shown)}\nstickman at ({stickman.x:0.00}, {stickman.y:0.00}), camera at {camera.y:0.00}";
    }

    static bool OnCanvas(GameObject obj)
    {
        // Walks up the parents recursively. Canvas itself and objects without a parent give false,
        // so Canvas is never listed.
        Transform parent = obj.transform.parent;
        return parent != null && (parent.gameObject == canvas || OnCanvas(parent.gameObject));
    }

    /// <summary>The scene as Unity loads it, every serialized field set as in the editor.</summary>
    public static void Build()
    {
        // Creation order here is the order in which Show lists the UI. The active flag passed to
        // Ui sets what is visible first.
        canvas = new GameObject("Canvas");
        GameObject menu = Ui("Menu", canvas, true);
        Add<InfoText>(Ui("Info", menu, true, "Stickman Jumper: tilt or hold a side to steer, tap to throw paper"));
        GameObject menuButtons = Ui("MenuButtons", canvas, true, "Play  Highscore  Settings  Shop");
        GameObject shopText = Ui("Shop", canvas, false, "soon");
        GameObject settings = Ui("Settings", canvas, false, "Volume  Control  Reset data  Credits  Back");
        volume = Ui("Volume", settings, true);
        Add<Slider>(volume);
        GameObject control = Ui("Control", settings, true);
        Add<Image>(control);
        GameObject textbox = Ui("ResetData", settings, false, "Reset all data?  Yes  No");
        GameObject credits = Ui("Credits", canvas, false, "Stickman Jumper, made by its developers  Back");
        GameObject highscores = Ui("Highscores", canvas, false, "Highscores  Back");
        // Nine children, Place1 to Place9, each with an empty Text; the array becomes Highscore's
        // HighscoreText.
        GameObject[] places = Enumerable.Range(1, 9).Select(i => Ui("Place" + i, highscores, true, "")).ToArray();
        GameObject score = Ui("Score", canvas, false, "0");
        GameObject coins = Ui("Coins", canvas, false, "0");
        GameObject pauseButton = Ui("PauseButton", canvas, false);
        GameObject pauseOverlay = Ui("Paused", canvas, false, "Paused  Continue");
        GameObject endscreen = Ui("Endscreen", canvas, false, "Menu  Play again");
        GameObject yourScore = Ui("YourScore", endscreen, true, "");
        GameObject highestScore = Ui("HighestScore", endscreen, true, "");
        nameField = Ui("PlayerName", endscreen, true, "");
        GameObject doubleButton = Ui("DoubleCoins", endscreen, true, "Watch an ad to double your coins");
        GameObject adText = Ui("AdText", endscreen, false, "");
        Add<AdText>(adText);

        var pads = new GameObject("Pads");
        var stickman = new GameObject("stickman");
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        var manager = new GameObject("GameManager");
        leftHalf = new GameObject("LeftHalf");
        rightHalf = new GameObject("RightHalf");
        Add<Pad_IsPressed>(leftHalf);
        Add<Pad_IsPressed>(rightHalf);
        // The only pad that is a scene object rather than a prefab.
        Pad("Pad", false).transform.position = new Vector3(0, -3);

        // The stickman's box starts overlapping the pad below it. The centres are 0.85 apart in y,
        // which is less than half the summed heights, (1.5 + 0.25) / 2 = 0.875, so the first
        // frame's physics sends OnTriggerEnter2D to both.
        stickman.transform.position = new Vector3(0, -2.15f);
        Add<Rigidbody2D>(stickman);
        Add<Animator>(stickman);
        Add<BoxCollider2D>(stickman, "size", new Vector2(0.6f, 1.5f));
        // Names and values alternate, and each name must match a field of Stickman exactly, case
        // included, such as "movespeed".
        Add<Stickman>(stickman, "LeftCollider", leftHalf, "RightCollider", rightHalf, "movespeed", 5f, "CameraObj", camera,
            "GameManager", manager, "PlayerNameInputField", nameField, "Fallsound", Fall);
        camera.transform.position = new Vector3(0, 1, -10);
        Add<Camera>(camera);
        Add<CameraFollow>(camera, "Stickman", stickman);

        GameObject paper = Prefab("Paper", "Bullet");
        Add<Rigidbody2D>(paper, "gravityScale", 0f);
        Add<BoxCollider2D>(paper, "size", new Vector2(0.3f, 0.3f));
        Add<Destory>(paper, "DestroyTimeInSec", 2f);
        shootButton = new GameObject("ShootButton");
        // The button is placed on the stickman and then parented to it, so the Transform's
        // position setter carries it along whenever the stickman moves.
        shootButton.transform.position = stickman.transform.position;
        shootButton.transform.parent = stickman.transform;
        Add<Shoot>(shootButton, "Stickman", stickman, "Paper", paper, "Parent", pads, "shoot", ShootSound);

        GameObject breakstone = Pad("Breakstone", true, "Breakpad");
        // A Static body is never moved by Physics, and a pair of colliders needs at least one
        // Dynamic body to report an overlap.
        Add<Rigidbody2D>(breakstone, "bodyType", RigidbodyType2D.Static);
        GameObject coin = Prefab("Coin");
        Add<BoxCollider2D>(coin, "size", new Vector2(0.6f, 0.6f));
        Add<coin>(coin);
        Add<rotate>(coin);
        GameObject enemy = Prefab("Enemy");
        Add<BoxCollider2D>(enemy, "size", new Vector2(0.8f, 1.4f));
        Add<Enemy>(enemy, "Punch", Punch);

        // The Pad and Boost calls inside the argument list create the "Pad", "Feder" and
        // "Trampolin" prefabs here. For example, Feder gets boost 800 and a 0.6 by 0.15 box.
        Add<Manager>(manager, "StickmanObject", stickman, "Pad", Pad("Pad", true), "PadParent", pads, "ScoreText", score,
            "Feder", Boost("Feder", 800, 0.6f, 0.15f), "Trampolin", Boost("Trampolin", 1200, 1.2f, 0.25f), "MenuButtons", menuButtons,
            "Menu", menu, "Settings", settings, "Switch", control, "Endscreen", endscreen, "YourScoreText", yourScore,
            "HighestScoreText", highestScore, "Highscores", highscores, "PlayerNameInputField", nameField, "Slider", volume, "Coin", coin,
            "CoinText", coins, "MovingPad", Pad("MovingPad", true, "MovingPad"), "Breakstone", breakstone, "PauseOverlay", pauseOverlay,
            "Pausebutton", pauseButton, "CreditsObj", credits, "DoubleButton", doubleButton, "EnemyObj", enemy, "Shoptextsoon", shopText,
            "SwitchImage1", Buttons, "SwitchImage2", Tilt, "Paper1Sound", Paper1, "Paper2Sound", Paper2, "Paper3Sound", Paper3,
            "ClickSound", Click, "CoinSound", CoinSound);
        // Highscore and Ads share the manager object with Manager, so a "click" reaches a method
        // of that name on any of them.
        Add<Highscore>(manager, "HighscoreText", places, "Volume", volume, "Textbox", textbox, "SwitchObj", control,
            "spritetrue", Tilt, "spritefalse", Buttons);
        Add<Ads>(manager, "AdText", adText, "AdButton", doubleButton);
    }

    /// <summary>
    /// Parent first, then the optional Text, then the active state. A new object starts active, so
    /// SetActive(true) sends nothing, while SetActive(false) leaves OnEnable to run when a script
    /// shows the object later.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, bool active, string text = null)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent.transform;
        if (text != null)
            Add<Text>(obj, "text", text);
        obj.SetActive(active);
        return obj;
    }

    static GameObject Prefab(string name, string tag = "Untagged")
    {
        // The entry is registered under its name and returned in one step. The tag defaults to
        // "Untagged".
        return Prefabs[name] = new GameObject(name, true) { tag = tag };
    }

    static GameObject Pad(string name, bool prefab, string tag = "Untagged")
    {
        GameObject pad = prefab ? Prefab(name, tag) : new GameObject(name);
        Add<SpriteRenderer>(pad);
        Add<BoxCollider2D>(pad, "size", new Vector2(1.5f, 0.25f));
        // Every pad, and every copy made from the pad prefab, gets the same two sounds and a
        // stonemovingspeed of 2.
        Add<PadManager>(pad, "JumpSound", Jump, "breaksound", Break, "stonemovingspeed", 2f);
        return pad;
    }

    static GameObject Boost(string name, int boost, float width, float height)
    {
        // The name is also used as the tag, and the two sprites are named after it with "1" and
        // "2" appended.
        GameObject spring = Prefab(name, name);
        Add<SpriteRenderer>(spring, "sprite", new Sprite(name + "1"));
        Add<BoxCollider2D>(spring, "size", new Vector2(width, height));
        Add<Boost>(spring, "boost", boost, "Feder2", new Sprite(name + "2"), "FederSound", Spring);
        return spring;
    }

    static T Add<T>(GameObject obj, params object[] fields) where T : Component, new()
    {
        T component = obj.AddComponent<T>();
        // Fields come as name, value pairs. An odd count makes fields[i + 1] throw, and a name T
        // doesn't have gives a null FieldInfo, so the call throws. The value must be assignable to
        // the field's type, or SetValue throws. NonPublic lets private serialized fields be set.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        return component;
    }
}
