// The three scenes of the game, built in code as the engine's scene files would hold them: the
// objects, their components and the fields the inspector sets. Art and sound are blank placeholders.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each method builds one scene's objects, components and fields; Register lists them in
/// build-index order, so loading index 0 runs Preloader, 1 runs Menu and 2 runs Game, and the new
/// objects' Awake and Start wait for the next Engine.Frame.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Stored because Preloader takes no argument and runs later, whenever Engine loads scene 0.
    /// </summary>
    static bool deletePref;

    public static void Register(bool deletePrefs)
    {
        deletePref = deletePrefs;
        // Cleared first so that a second Register call doesn't append another set after the first,
        // which would leave build indices 3 to 5 as copies.
        Engine.scenes.Clear();
        Engine.scenes.Add(Preloader);
        Engine.scenes.Add(Menu);
        Engine.scenes.Add(Game);
    }

    static void Preloader()
    {
        // Set right after creation, before the component's Awake or Start can read it in the next
        // frame.
        Add<Preloader>("Preloader").deletePref = deletePref;
    }

    static void Menu()
    {
        AudioManager audio = Add<AudioManager>("AudioManager");
        // The two sources sit on children of the AudioManager object, so whatever happens to that
        // object on a scene load happens to them too.
        audio.bakcgroundAudioSource = Add<AudioSource>("bakcgroundAudioSource", audio.transform);
        audio.soundSource = Add<AudioSource>("soundSource", audio.transform);
        audio.backgroundMusic = new AudioClip { name = "backgroundMusic" };
        audio.buttonClick = new AudioClip { name = "buttonClick" };
        audio.deadSound = new AudioClip { name = "deadSound" };
        audio.swoosh = new AudioClip { name = "swoosh" };
        audio.crinkle = new AudioClip { name = "crinkle" };

        MainMenu menu = Add<MainMenu>("MainMenu");
        menu.offImage = new Sprite { name = "Off" };
        menu.onImage = new Sprite { name = "On" };

        // Only mainMenuGUI starts active; buttons under the three inactive panels aren't
        // activeInHierarchy, so Player.Press reports that they don't respond until their panel is
        // set active.
        menu.mainMenuGUI = Make("mainMenuGUI", null, true);
        Transform gui = menu.mainMenuGUI.transform;
        menu.menuScore = MakeText("menuScore", gui, "");
        MakeButton("Play", gui, menu.Play);
        MakeButton("Setting", gui, menu.Setting);
        MakeButton("OpenStore", gui, menu.OpenStore);
        MakeButton("Exit", gui, menu.Exit);

        menu.settingPanel = Make("settingPanel", null, false);
        Transform setting = menu.settingPanel.transform;
        menu.soundButton = MakeButton("soundButton", setting, menu.SoundOnOff);
        menu.musicButton = MakeButton("musicButton", setting, menu.MusicOnOff);
        MakeButton("BackSetting", setting, menu.BackSetting);

        menu.storeGUI = Make("storeGUI", null, false);
        Transform store = menu.storeGUI.transform;
        menu.storeScore = MakeText("storeScore", store, "");
        // In the order of MainMenu.InitEntries, which gives each entry its 1-based id.
        string[] entries = { "stickEntry", "dirkEntry", "spearEntry", "sSwordEntry", "lSwordEntry", "hatchetEntry", "scimEntry", "maceEntry", "baxeEntry" };
        int[] prices = { 0, 10, 25, 50, 100, 150, 250, 400, 600 };
        for (int i = 0; i < entries.Length; i++)
        {
            // A fresh id on each pass gives every lambda its own value; capturing the shared loop
            // variable i would leave all buttons calling with 9 + 1 = 10.
            int id = i + 1;
            GameObject entry = Make(entries[i], store, true);
            // Reflection fills the public MainMenu field named exactly like the entry; a name with
            // no such field makes GetField return null and SetValue throw NullReferenceException.
            typeof(MainMenu).GetField(entries[i]).SetValue(menu, entry);
            // The buttons keep plain names, but because the parent's name ends in Entry,
            // Player.Label calls them dirkEntry/BuyButton and so on, which is the name press
            // takes.
            MakeButton("BuyButton", entry.transform, () => menu.BuyWep(id));
            MakeButton("UseButton", entry.transform, () => menu.UseWep(id));
            MakeText("CostTitle", entry.transform, "$" + prices[i]);
        }
        MakeButton("CloseStore", store, menu.CloseStore);
        MakeButton("OpenIAPStore", store, menu.OpenIAPStore);

        menu.IAPGUI = Make("IAPGUI", null, false);
        menu.noAdsButton = MakeButton("noAdsButton", menu.IAPGUI.transform, menu.NoAds).gameObject;
        MakeButton("CloseIAPStore", menu.IAPGUI.transform, menu.CloseIAPStore);
    }

    static void Game()
    {
        GameManager gm = Add<GameManager>("GameManager");
        gm.gameObject.AddComponent<AudioSource>();
        gm.scoreText = MakeText("scoreText", null, "$ 0");
        gm.levelText = MakeText("levelText", null, "+ $1");
        MakeButton("Pause", null, gm.Pause);

        gm.helpPanel = Make("helpPanel", null, true);
        MakeText("helpText", gm.helpPanel.transform, "Space or a tap below the top quarter grabs the note. Mind the hammer!");

        // The RectTransform replaces the panel's Transform and is kept as the field, so it serves
        // directly as the parent of the buttons below.
        gm.pausePanel = Make("pausePanel", null, false).AddComponent<RectTransform>();
        MakeButton("Resume", gm.pausePanel, gm.Resume);
        MakeButton("QuitRestart", gm.pausePanel, gm.QuitRestart);
        MakeButton("QuitMenu", gm.pausePanel, gm.QuitMenu);

        gm.gameOverPanel = Make("gameOverPanel", null, false).AddComponent<RectTransform>();
        gm.gameOverScore = MakeText("gameOverScore", gm.gameOverPanel, "");
        MakeButton("Restart", gm.gameOverPanel, gm.Restart);
        MakeButton("Menu", gm.gameOverPanel, gm.Menu);
        gm.rewardedAdButton = MakeButton("rewardedAdButton", gm.gameOverPanel, gm.RewardedAd);

        gm.ads = Add<AdController>("AdController");
        gm.ads.gm = gm;

        // The hand rests at x 3..5, out of the hammer's reach; the hammer strikes near x 0, y -1,
        // where the hand passes on its way to the note at x -5.
        MoneyOrDeath game = Add<MoneyOrDeath>("MoneyOrDeath");
        game.gm = gm;
        game.handRoot = Make("handRoot", null, true).transform;
        game.handRoot.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
        game.emptyHand = Add<SpriteRenderer>("emptyHand", game.handRoot);
        game.notedHand = Add<SpriteRenderer>("notedHand", game.handRoot);
        game.notedHand.enabled = false;
        game.noteRoot = Make("noteRoot", null, true).transform;
        game.noteSprite = Add<SpriteRenderer>("noteSprite", game.noteRoot);
        game.hmrRoot = Make("hmrRoot", null, true).transform;
        game.hmrCollider = Add<BoxCollider2D>("hmrCollider", game.hmrRoot);
        // Layer 2 is the layer Physics2D.Raycast skips, so rays pass through the hammer's box.
        game.hmrCollider.gameObject.layer = 2;
        game.smash = Add<SpriteRenderer>("smash");
        game.smash.enabled = false;
        game.emptyNoteRoot = Make("emptyNoteRoot", null, true).transform;
        game.emptyNoteRoot.position = new Vector3(5, -3, 0);
        // A prefab: kept under an inactive holder, so only its copies take part.
        game.emptyNote = Add<SpriteRenderer>("emptyNote", Make("prefabs", null, false).transform).gameObject;
    }

    /// <summary>
    /// A new object sits at world origin and the parent setter keeps world position, so under a
    /// parent at (5, -3, 0) it would get localPosition (-5, 3, 0); a null parent makes it a scene
    /// root.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        return Make(name, parent, true).AddComponent<T>();
    }

    static Text MakeText(string name, Transform parent, string text)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The Image added here becomes the button's image, whose sprite Player.Show reads, and click
    /// is the only listener when the method returns.
    /// </summary>
    static Button MakeButton(string name, Transform parent, UnityAction click)
    {
        Button button = Add<Button>(name, parent);
        button.image = button.gameObject.AddComponent<Image>();
        button.onClick.AddListener(click);
        return button;
    }
}
