// The start: it does Unity's part and no more. It builds the scene that the scene file and
// prefabs would hold, runs frames of 1/60 s, turns typed commands into taps and drags, and prints
// what the screen shows. Tests build the scene through this same code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static CharacterPanel panel;
    public static GameObject menu;
    // Each button with what NGUI's onClick, wired in the scene, does when it is tapped.
    public static Dictionary<string, (GameObject button, Action click)> buttons = new Dictionary<string, (GameObject, Action)>();

    /// <summary>
    /// Builds the scene, prints the first screen, then runs one command a line until input ends or
    /// the line is "quit", printing the screen after each.
    /// </summary>
    public static void Main()
    {
        Build();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null && line != "quit";)
            Console.WriteLine(Run(line));
    }

    public static void Build()
    {
        Engine.NewScene();
        Camera camera = new GameObject("UICamera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        GameObject light = new GameObject("CharacterLight");
        light.SetActive(false);
        menu = new GameObject("MenuPanel");
        GameObject sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>();
        // One clip for each GameSoundType name, made in the enum's order, so SoundManager's
        // clips[(int)type] finds the clip of that type.
        sound.AddComponent<SoundManager>().clips = Enum.GetNames(typeof(GameSoundType)).Select(n => new AudioClip { name = n }).ToArray();
        GameObject sdk = new GameObject("SDK");
        sdk.AddComponent<SDKManager>();
        sdk.AddComponent<MyAdsManager>();

        // Prefab assets: under an inactive object, so they never wake.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject panelObject = new GameObject("CharacterPanel");
        // The panel object starts inactive, so the first Screen call takes the menu branch.
        panelObject.SetActive(false);
        panel = panelObject.AddComponent<CharacterPanel>();
        panel.mUICamera = camera;
        panel.characterLight = light.AddComponent<Light>();
        panel.characterAnchor = new GameObject("CharacterAnchor").transform;
        panel.characterAnchor.gameObject.SetActive(false);
        panel.playerPrefabs = new List<Character>();
        string[] names = { "Ladybug", "Beetle", "Firefly", "Mantis", "Butterfly" };
        string[] prices = { "", "20", "50", "100", "200" };
        for (int i = 0; i < names.Length; i++)
        {
            Character c = Child(names[i], prefabs).AddComponent<Character>();
            // Ids run "001" to "005" by index, so the first character, Ladybug, matches the "001"
            // that GameManager unlocks when no save exists.
            c.id = "00" + (i + 1);
            c.name = names[i];
            c.priceFormat = prices[i];
            Child("mesh", c.gameObject).AddComponent<Animator>();
            panel.playerPrefabs.Add(c);
        }
        panel.characterName = Child("NameLabel", panelObject).AddComponent<UILabel>();
        panel.countLabel = Child("CountLabel", panelObject).AddComponent<UILabel>();
        panel.playButton = Child("PlayButton", panelObject);
        panel.priceObj = Child("PriceIcon", panel.playButton);
        panel.priceLabel = Child("PriceLabel", panel.playButton).AddComponent<UILabel>();
        panel.playIcon = Child("PlayIcon", panel.playButton);
        panel.purchseButton = Child("PurchaseButton", panelObject);
        panel.adsButton = Child("AdsButton", panelObject);
        panel.unLockEffect = Child("UnlockEffect", panelObject);

        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.menuPanel = menu.AddComponent<MenuPanel>();
        game.characterPanel = panel;
        game.newCharId = "005";

        // The characters button hides the menu and shows the panel; each other button sends a
        // method name to the panel object, which calls that method on its components.
        buttons["characters"] = (Child("CharactersButton", menu), () => { menu.SetActive(false); panel.Show(); });
        buttons["play"] = (panel.playButton, () => panelObject.SendMessage("CharacterSel"));
        buttons["buy"] = (panel.purchseButton, () => panelObject.SendMessage("PurchaseButton"));
        buttons["ads"] = (panel.adsButton, () => panelObject.SendMessage("ButtonAds"));
        buttons["close"] = (Child("CloseButton", panelObject), () => panelObject.SendMessage("ButtonClose"));
        Engine.Start();
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // Parenting under the inactive panel or prefab root keeps these objects inactive in the
        // hierarchy, which Tap checks.
        go.transform.parent = parent.transform;
        return go;
    }

    // One command, then about a second of frames; returns what the screen shows.
    public static string Run(string line)
    {
        // Words split on single spaces, so "drag  50" with two spaces gives three words and falls
        // through to the help line.
        string[] words = line.Trim().Split(' ');
        // "wait" turns seconds into whole frames, truncating: "wait 0.5" gives 30 frames. Unknown
        // input returns the help text and runs no frames.
        if (words.Length == 2 && words[0] == "drag" && int.TryParse(words[1], out int pixels))
            Drag(pixels);
        else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
            Frames((int)(seconds * 60f));
        else if (words.Length == 1 && buttons.ContainsKey(words[0]))
            Tap(words[0]);
        else
            return "commands: characters, drag N, play, buy, ads, close, wait S, quit";
        // Every accepted command is followed by 60 more frames, so "wait 1" runs 120 frames in
        // all.
        Frames(60);
        return Screen();
    }

    public static string Screen()
    {
        // Only the panel's own active flag picks the view, so any time the panel object is
        // inactive this returns the menu line.
        if (!panel.gameObject.activeSelf)
            return "menu | coins " + GameManager.Coin;
        // The play icon's active flag decides whether the price label's text is shown.
        string shown = "characters | " + panel.characterName.text + " | " + panel.countLabel.text + " | "
            + (panel.playIcon.activeSelf ? "play" : "price " + panel.priceLabel.text) + " | buttons:";
        // The close button is never listed, and a button appears only while its own flag is
        // active.
        foreach (string b in new[] { "play", "buy", "ads" })
            if (buttons[b].button.activeSelf)
                shown += " " + b;
        return shown + " | coins " + GameManager.Coin + (panel.unLockEffect.activeSelf ? " | unlocked!" : "");
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame(1f / 60f);
    }

    // A press over the button, so the press never drags; NGUI's click comes with the release.
    static void Tap(string name)
    {
        (GameObject button, Action click) = buttons[name];
        // A button under the inactive panel is skipped, so "play" typed at the menu only runs the
        // 60 trailing frames.
        if (!button.activeInHierarchy)
            return;
        // The button stays hovered through the press frame and the release frame, then click runs
        // and the hover is cleared.
        UICamera.hoveredObject = button;
        Input.mouseHeld = true;
        Frames(1);
        Input.mouseHeld = false;
        Frames(1);
        click();
        UICamera.hoveredObject = null;
    }

    // Press on an empty part of the screen, move along x over ten frames, hold still, release.
    static void Drag(int pixels)
    {
        // The press starts at a fixed point with no hovered object, so it lands on no button.
        Input.mousePosition = new Vector3(640f, 360f, 0f);
        Input.mouseHeld = true;
        Frames(1);
        for (int i = 1; i <= 10; i++)
        {
            // The offset grows by a tenth each frame: "drag 100" moves x to 650, 660 and on to
            // 740; a negative count moves left.
            Input.mousePosition.x = 640f + pixels * i / 10f;
            Frames(1);
        }
        Frames(10);
        Input.mouseHeld = false;
        Frames(1);
    }
}
