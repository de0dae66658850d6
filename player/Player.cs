// The host that does the engine's part: it registers the scenes, starts scene 0, runs frames at 60
// a second and turns typed lines into input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public static class Player
{
    const string Usage = "commands: press NAME, key Space|Escape, tap X Y, wait S, ad Finished|Skipped|Failed, show";

    static void Main(string[] args)
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        PlayerPrefs.Load("playerprefs.txt");
        Start(args.Contains("--delete-prefs"), args.Contains("--handheld"));
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine(Usage);
            }
        }
        // As on a phone, prefs are written when the game ends.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Starts the game at the preloader and runs until the menu is up.
    /// </summary>
    public static void Start(bool deletePref, bool handheld)
    {
        SystemInfo.deviceType = handheld ? DeviceType.Handheld : DeviceType.Desktop;
        Advertisement.nextResult = ShowResult.Finished;
        Scenes.Register(deletePref);
        Engine.Start(0);
        while (Engine.Frame())
        {
        }
    }

    /// <summary>
    /// One command, then its frames: one, or S seconds of them for wait S.
    /// </summary>
    public static void Run(string line)
    {
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        switch (word.FirstOrDefault())
        {
            case "press":
                Press(word[1]);
                break;
            case "key":
                Input.keyDown = Enum.Parse<KeyCode>(word[1]);
                break;
            case "tap":
                Tap(float.Parse(word[1], CultureInfo.InvariantCulture), float.Parse(word[2], CultureInfo.InvariantCulture));
                break;
            case "wait":
                frames = (int)Math.Round(float.Parse(word[1], CultureInfo.InvariantCulture) * 60);
                break;
            case "ad":
                Advertisement.nextResult = Enum.Parse<ShowResult>(word[1]);
                break;
            case "show":
                Show();
                frames = 0;
                break;
            default:
                Console.WriteLine(Usage);
                frames = 0;
                break;
        }
        // A scene loaded by the last frame is started too, so that it shows as the user sees it.
        bool loaded = false;
        for (int i = 0; i < frames; i++)
        {
            loaded = Engine.Frame();
        }
        if (loaded)
        {
            Engine.Frame();
        }
    }

    static void Press(string name)
    {
        Button button = Find(name)?.GetComponent<Button>();
        if (button == null || !button.gameObject.activeInHierarchy || !button.interactable)
        {
            Console.WriteLine(name + " doesn't respond");
            return;
        }
        button.onClick.Invoke();
    }

    static void Tap(float x, float y)
    {
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) });
        }
        else
        {
            Input.mouseButtonDown = true;
            Input.mousePosition = new Vector3(x, y, 0);
        }
    }

    static void Show()
    {
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            string name = Label(o);
            Text text = o.GetComponent<Text>();
            Button button = o.GetComponent<Button>();
            SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
            AudioSource source = o.GetComponent<AudioSource>();
            if (text)
            {
                Console.WriteLine(name + ": " + text.text);
            }
            if (button)
            {
                Sprite image = button.image.sprite;
                Console.WriteLine(name + (image ? " [" + image.name + "]" : "") + (button.interactable ? "" : " (disabled)"));
            }
            if (sprite && sprite.enabled)
            {
                Vector3 p = o.transform.position;
                Console.WriteLine(FormattableString.Invariant($"{name} ({p.x:0.00}, {p.y:0.00})"));
            }
            if (source && source.isPlaying)
            {
                Console.WriteLine(name + ": " + source.clip.name + " (volume " + source.volume + ")");
            }
        }
    }

    /// <summary>
    /// An object by the name the player gives it: ENTRY/NAME inside a store entry.
    /// </summary>
    public static GameObject Find(string name)
    {
        return Engine.objects.Find(o => Label(o) == name);
    }

    static string Label(GameObject o)
    {
        Transform parent = o.transform.parent;
        return parent != null && parent.name.EndsWith("Entry") ? parent.name + "/" + o.name : o.name;
    }
}
