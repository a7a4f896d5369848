// Plays the engine's part: builds the Menu and Game scenes, runs frames and reads a player's commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    public const float Step = 1 / 64f;

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    public static void Start()
    {
        Engine.objects.Clear();
        Engine.buildLevel = Build;
        Application.loadedLevelName = "Menu";
        Build("Menu");
    }

    static void Build(string level)
    {
        if (level == "Menu") BuildMenu();
        else if (level == "Game") BuildGame();
        else Console.WriteLine("no level " + level);
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.parent = parent;
        o.SetActive(active);
        return o;
    }

    static AudioSource Sound(GameObject o, string clip, float volume = 1)
    {
        var source = o.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip);
        source.loop = true;
        source.volume = volume;
        return source;
    }

    static void BuildMenu()
    {
        var menu = Make("Menu");
        var global = Make("Global");
        global.tag = "Global";
        var g = global.AddComponent<Global>();
        g.buttonSound = new AudioClip("button");
        g.musicTracks = new[] { new AudioClip("main-theme") };
        var controller = menu.AddComponent<MenuController>();
        controller.modalShade = Make("Shade", menu.transform);
        controller.modalHelp = Make("Help", menu.transform, false);
        controller.modalInfo = Make("Info", menu.transform, false);
        controller.globalPrefab = global;
        Engine.Load(menu);
    }

    static void BuildGame()
    {
        var game = Make("GameController");
        var controller = game.AddComponent<GameController>();
        controller.prompt = Make("Prompt", game.transform);
        controller.controls = Make("Controls", game.transform);
        var targets = new[] { Make("Target1"), Make("Target2") };
        foreach (var target in targets)
        {
            target.tag = "Trackable";
            target.AddComponent<TrackableBehaviour>();
            target.AddComponent<MultiTrackableEventHandler>().controller = controller;
        }

        var track = Make("Track");
        var trainObject = Make("Train", track.transform);
        trainObject.transform.localPosition = new Vector3(0, 0, 1);
        var train = trainObject.AddComponent<Train>();
        Sound(trainObject, "engine");
        trainObject.AddComponent<MegaTrainFollow>();
        trainObject.AddComponent<StayPut>();
        train.carAnimators = new[] { Make("Car1", track.transform).AddComponent<Animator>(), Make("Car2", track.transform).AddComponent<Animator>() };
        train.smoke = Make("Smoke", track.transform);
        train.particleSystem = train.smoke.AddComponent<ParticleSystem>();
        train.particleSystem.startLifetime = 6;

        var whistleObject = Make("Whistle");
        whistleObject.AddComponent<RectTransform>().anchoredPosition = new Vector2(0, 200);
        var whistle = whistleObject.AddComponent<Whistle>();
        whistle.sound = new AudioClip("whistle");
        whistle.audioSource = whistleObject.AddComponent<AudioSource>();
        whistle.whistleSteam = Make("Steam", whistleObject.transform);
        Sound(whistle.whistleSteam, "steam", 0);
        train.whistle = whistleObject;

        var wheel = Make("Wheel");
        wheel.AddComponent<Rotate>().rotateBy = new Vector3(0, 90, 0);
        Engine.Load(game, targets[0], targets[1], track, whistleObject, wheel);
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            Console.Write(Command(words));
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    static readonly string[] usages = { "press OBJECT METHOD", "mouse Y", "track OBJECT STATUS", "wait SECONDS", "show OBJECT TYPE MEMBER" };

    static string Command(string[] words)
    {
        var usage = usages.FirstOrDefault(u => u.StartsWith(words[0] + " "));
        if (usage == null) return "unknown command " + words[0] + "\n";
        if (usage.Split(' ').Length != words.Length) return "usage: " + usage + "\n";
        if (words[0] == "mouse") Input.mousePosition = new Vector3(0, float.Parse(words[1]), 0);
        if (words[0] == "wait") for (int i = (int)Math.Ceiling(float.Parse(words[1]) / Step); i > 0; i--) Engine.Frame(Step);
        if (words[0] == "mouse" || words[0] == "wait") return "";

        var target = Find(words[1]);
        if (target == null) return "no object " + words[1] + "\n";
        if (words[0] == "press") target.SendMessage(words[2]);
        if (words[0] == "track")
        {
            var trackable = target.GetComponent<TrackableBehaviour>();
            if (trackable == null) return words[1] + " is not a target\n";
            if (!Enum.TryParse(words[2], out TrackableBehaviour.Status status)) return "no status " + words[2] + "\n";
            trackable.SetStatus(status);
        }
        if (words[0] != "show") return "";

        object owner = words[2] == "GameObject" ? target : target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == words[2]);
        if (owner == null) return "no " + words[2] + " on " + words[1] + "\n";
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var field = owner.GetType().GetField(words[3], flags);
        var property = owner.GetType().GetProperty(words[3], flags);
        if (field == null && property == null) return "no member " + words[3] + " on " + words[2] + "\n";
        return words[1] + " " + words[2] + " " + words[3] + " = " + (field != null ? field.GetValue(owner) : property.GetValue(owner)) + "\n";
    }
}
