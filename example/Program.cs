// The host: plays the Unity player's part for the game on the headless engine stand-in. It builds
// each scene's objects as the scene files would, runs the frames, and turns the commands typed on
// standard input into touches and keys. The first argument names the scene to start in.
using System;
using System.Collections.Generic;
using System.Globalization;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hosts the game from standard input: one command per line, each followed by frames when it did
/// something.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument the run starts in LogoScene; Start opens the scene at once, so its
        // objects have had Awake before any frame runs.
        Host.Start(args.Length > 0 ? args[0] : "LogoScene");
        // At the fixed 60 frames a second this is 120 frames, so Start and anything the opening
        // scene schedules within 2 s has run before the first command is read.
        Engine.Run(2f);
        string line;
        // ReadLine gives null only at the end of input, which ends the program; blank lines still
        // reach Perform, which ignores them.
        while ((line = Console.ReadLine()) != null)
        {
            Host.Command(line);
        }
    }
}

public static class Host
{
    /// <summary>
    /// Engine.Reset keeps its scene list, so scenes are added on the first Start only; adding them
    /// again would append duplicates, and SceneIndex picks the first of a name.
    /// </summary>
    static bool scenesAdded;

    /// <summary>
    /// A new run: every object goes, and the named scene opens.
    /// </summary>
    public static void Start(string scene)
    {
        if (!scenesAdded)
        {
            scenesAdded = true;
            AddScenes();
        }
        // Reset comes before the load, so objects kept across scene loads and any pending timers,
        // coroutines or scene loads of an earlier run are gone first.
        Engine.Reset();
        Engine.LoadScene(scene);
    }

    static void AddScenes()
    {
        Engine.AddScene("LogoScene", () => Make("InitGame", null, typeof(InitGame)));
        Engine.AddScene("MainScene", () =>
        {
            MakeCameraAndGameManager();
            GameObject canvas = Make("MainCanvas", null, typeof(Canvas), typeof(MainSceneCanvasManager), typeof(MainSceneUIController));
            MainSceneUIController ui = canvas.GetComponent<MainSceneUIController>();
            // Positions are local to the root canvas, and ScreenPosition adds half the screen
            // size, so Play sits 100 units below the screen centre and Setting and Shop 250 to
            // either side, 550 below.
            MakeButton("Play", canvas, 0, -100, ui.PlayBtnClicked);
            MakeButton("Setting", canvas, -250, -550, ui.BtnSettingClicked);
            MakeButton("Shop", canvas, 250, -550, ui.BtnShopClicked);
        });
        Engine.AddScene("LoadingScene", () =>
        {
            // These fields are wired after AddComponent but still before any Awake, because
            // LoadNow holds every Awake until this builder returns.
            GameLoader loader = Make("GameLoader", null, typeof(Canvas), typeof(GameLoader)).GetComponent<GameLoader>();
            loader.progressBar = Make("ProgressBar", loader.gameObject, typeof(Slider)).GetComponent<Slider>();
            loader.progressText = Make("ProgressText", loader.gameObject, typeof(Text)).GetComponent<Text>();
        });
        Engine.AddScene("SwitchScene", () =>
        {
            SceneLoader loader = Make("SceneLoader", null, typeof(Canvas), typeof(SceneLoader)).GetComponent<SceneLoader>();
            loader.progressBar = Make("ProgressBar", loader.gameObject, typeof(Slider)).GetComponent<Slider>();
            loader.progressText = Make("ProgressText", loader.gameObject, typeof(Text)).GetComponent<Text>();
        });
        Engine.AddScene("ChapterScene", () =>
        {
            MakeCameraAndGameManager();
            GameObject canvas = Make("ChapterCanvas", null, typeof(Canvas), typeof(ChapterSceneCanvasManager));
            ChapterController chapters = Make("ChapterController", canvas, typeof(ChapterController)).GetComponent<ChapterController>();
            GameObject viewPort = Make("ViewPort", canvas);
            viewPort.tag = "ChapterViewPort";
            chapters.chapterRoot = Make("ChapterRoot", viewPort);
            chapters.currentChapterLabel = Make("CurrentChapterLabel", canvas, typeof(Text)).GetComponent<Text>();
            chapters.currentProgressLabel = Make("CurrentProgressLabel", canvas, typeof(Text)).GetComponent<Text>();
            chapters.progressText = Make("ProgressText", canvas, typeof(Text)).GetComponent<Text>();
            MakeButton("Home", canvas, -280, 600, chapters.HomeBtnClicked);
            MakeButton("Return", canvas, 280, 600, chapters.ReturnBtnClicked);
        });
        Engine.AddScene("GameScene", () =>
        {
            GameObject gameCanvas = MakeCameraAndGameManager();
            // The canvas's parent is the GameManager object from MakeCameraAndGameManager, so
            // GameLogic shares that object with GameController.
            gameCanvas.transform.parent.gameObject.AddComponent<GameLogic>();
            gameCanvas.tag = "GameCanvas";

            WordRegion region = Make("WordRegion", gameCanvas, typeof(WordRegion)).GetComponent<WordRegion>();
            // Place returns the RectTransform, so the region's 600 by 600 area, centred 250 above
            // the canvas centre, is set in one statement.
            Place(region.gameObject, 0, 250).sizeDelta = new Vector2(600, 600);
            Pan pan = Make("Pan", gameCanvas, typeof(Pan)).GetComponent<Pan>();
            Place(pan.gameObject, 0, -380);
            // Pan.LoadLetters instantiates this prefab once per base letter, so it must be set
            // before a level loads.
            pan.letter = Resources.Load<GameObject>("Prefabs/Letter");
            Make("LineDrawer", gameCanvas, typeof(LineDrawer));
            region.textPreview = Make("TextPreview", gameCanvas, typeof(Text), typeof(TextPreview)).GetComponent<TextPreview>();
            Place(region.textPreview.gameObject, 0, -120);
            Make("GameCanvasManager", null, typeof(GameCanvasManager));

            GameObject uiCanvas = Make("GameUI", null, typeof(Canvas), typeof(GameUIController));
            GameUIController ui = uiCanvas.GetComponent<GameUIController>();
            ui.coinLabel = Make("CoinLabel", uiCanvas, typeof(Text)).GetComponent<Text>();
            Place(ui.coinLabel.gameObject, 280, 600);
            ui.topCoinImg = Make("TopCoinImg", uiCanvas, typeof(Image));
            Place(ui.topCoinImg, 220, 600);
            MakeButton("BtnHint", uiCanvas, 280, -560, region.BtnHintClick);
            MakeButton("BtnChapter", uiCanvas, -280, 600, ui.BtnChapterClicked);

            region.cell = Resources.Load<GameObject>("Prefabs/Cell");
            region.letter = Resources.Load<GameObject>("Prefabs/Letter");
            region.rewardCoin = Resources.Load<GameObject>("Prefabs/RewardCoin");
            region.topCoinImg = ui.topCoinImg;
            // The Animator is needed because GameUIController.DisplayPrizeAnim plays its Prize
            // state on this object.
            region.topPrizeBtn = Make("TopPrizeBtn", uiCanvas, typeof(Image), typeof(Animator));
            Place(region.topPrizeBtn, -280, -560);
            region.canvas = gameCanvas;
            region.camera = Camera.main;

            GameObject topCanvas = Make("TopCanvas", null, typeof(Canvas), typeof(TopCanvasManager));
            topCanvas.GetComponent<TopCanvasManager>().rewardCoin = region.rewardCoin;
        });
    }

    /// <summary>
    /// Main Camera, and GameManager with its GameCanvas, which is returned.
    /// </summary>
    static GameObject MakeCameraAndGameManager()
    {
        // The MainCamera tag is what Camera.main looks for; LineDrawer turns letter positions into
        // screen points through it.
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        // The inner Make runs first, so GameManager with its GameController is a root object and
        // GameCanvas its child, and the child is what the caller gets.
        return Make("GameCanvas", Make("GameManager", null, typeof(GameController)), typeof(Canvas));
    }

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // With worldPositionStays false the child keeps its local values, so a later Place is
            // relative to the parent.
            go.transform.SetParent(parent.transform, false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    static RectTransform Place(GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, 0);
        return (RectTransform)go.transform;
    }

    static GameObject MakeButton(string name, GameObject parent, float x, float y, Action onClick)
    {
        GameObject go = Make(name, parent, typeof(Image), typeof(Button));
        Place(go, x, y);
        go.GetComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    /// <summary>
    /// Runs one command, then 2 s of frames.
    /// </summary>
    public static void Command(string line)
    {
        // Frames follow any recognised command, even a click that found no button; an empty or
        // unknown line advances no time. After wait S the total is S plus 2 seconds.
        if (Perform(line))
        {
            Engine.Run(2f);
        }
    }

    public static bool Perform(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return false;
        }
        switch (words[0])
        {
            case "click":
                Click(words[1]);
                break;
            case "key":
                // A missing key name, or any key other than escape, falls through to the usage
                // text.
                if (words.Length < 2 || words[1] != "escape")
                {
                    goto default;
                }
                Input.PressKey(KeyCode.Escape);
                break;
            case "tap":
                // The press is seen during one frame; the release is only set here, and the first
                // frame of the Run that Command adds delivers it.
                Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                Input.SetMouse(centre, true);
                Engine.Frame();
                Input.SetMouse(centre, false);
                break;
            case "drag":
                Drag(words);
                break;
            case "wait":
                // InvariantCulture makes 0.5 parse the same on every locale; Engine.Run turns it
                // into Mathf.RoundToInt(0.5 * 60) = 30 frames.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "screen":
                PrintScreen();
                break;
            default:
                Console.WriteLine("commands: click NAME, key escape, tap, drag A B C, wait S, screen");
                return false;
        }
        return true;
    }

    /// <summary>
    /// The name's end may hold its parents' names too, as in 3/3 for level 3's enter button.
    /// </summary>
    static List<GameObject> Named(string name)
    {
        List<GameObject> found = new List<GameObject>();
        // Engine.Objects holds only objects active in the hierarchy, so hidden dialogs and their
        // buttons are never found.
        foreach (GameObject go in Engine.Objects)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            // The path runs from the root down to the object. Matching the whole path, or a suffix
            // that starts after a slash, keeps partial names out: Play matches MainCanvas/Play,
            // but Canvas/Play does not, since MainCanvas/Play does not end in /Canvas/Play.
            if (path == name || path.EndsWith("/" + name))
            {
                found.Add(go);
            }
        }
        return found;
    }

    static void Click(string name)
    {
        // Of all the matches, the first with a Button wins, in Engine's object order; matches
        // without a Button are passed over.
        GameObject go = Named(name).Find(o => o.GetComponent<Button>() != null);
        if (go == null)
        {
            Console.WriteLine("no button " + name);
        }
        else if (!go.GetComponent<Button>().interactable)
        {
            Console.WriteLine(name + " is not interactable");
        }
        else
        {
            // Invoke calls the listeners straight away, outside any frame; only interactable is
            // checked, not position or anything covering the button.
            go.GetComponent<Button>().onClick.Invoke();
        }
    }

    static void Drag(string[] words)
    {
        Dictionary<string, int> used = new Dictionary<string, int>();
        Vector3 position = Vector3.zero;
        for (int i = 1; i < words.Length; i++)
        {
            // A name given twice takes the next object of that name.
            int n;
            // TryGetValue leaves n at 0 for a new name, so drag A B A takes the first A, the first
            // B, then the second A.
            used.TryGetValue(words[i], out n);
            used[words[i]] = n + 1;
            List<GameObject> found = Named(words[i]);
            if (n >= found.Count)
            {
                Console.WriteLine("nothing named " + words[i]);
                // The trace stops at the first name with no object left, but the release below
                // still happens at the last point reached, or at (0, 0) if none was.
                break;
            }
            position = ScreenPosition(found[n]);
            Input.SetMouse(position, true);
            // One frame per point, so LineDrawer's Update sees the held button over each letter in
            // turn.
            Engine.Frame();
        }
        // The release is set without a frame; the Run that Command adds delivers it, and that is
        // when the traced word gets checked.
        Input.SetMouse(position, false);
    }

    static Vector3 ScreenPosition(GameObject go)
    {
        Vector3 p = go.transform.position;
        // World origin is taken as the screen centre, at one unit per pixel: on a 720 by 1280
        // screen an object at (280, 600) prints as (640, 1240).
        return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, 0);
    }

    /// <summary>
    /// What a person would see: each active object under a canvas that has a Text, Image, Slider
    /// or Button, with its screen position.
    /// </summary>
    static void PrintScreen()
    {
        Console.WriteLine("--- screen: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ---");
        foreach (GameObject go in Engine.Objects)
        {
            // GetComponentInParent includes the object itself, so a canvas object is listed along
            // with everything under it; objects outside any canvas are skipped.
            if (go.GetComponentInParent<Canvas>() == null)
            {
                continue;
            }
            List<string> parts = new List<string>();
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            Slider slider = go.GetComponent<Slider>();
            Button button = go.GetComponent<Button>();
            if (text != null)
            {
                parts.Add("text \"" + text.text + "\"");
            }
            if (image != null && image.enabled)
            {
                parts.Add("image " + (image.sprite == null ? "-" : image.sprite.name));
            }
            if (slider != null)
            {
                // The 0.## format drops trailing zeros: 0.9 prints as 0.9, 1 as 1 and 0.333 as
                // 0.33.
                parts.Add("slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            }
            if (button != null)
            {
                parts.Add(button.interactable ? "button" : "button (disabled)");
            }
            if (parts.Count > 0)
            {
                Vector3 p = ScreenPosition(go);
                Console.WriteLine(go.name + " (" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.y) + "): " + string.Join(", ", parts));
            }
        }
    }
}
