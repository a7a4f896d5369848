// Plays the engine's part: builds the Menu and Game scenes, runs frames and reads a player's commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Frame length; 1/64 is exact in binary, so wait runs whole frames: wait 0.5 is 32 frames, and
	/// wait 4.1 gives 262.4, which is rounded up to 263.
	/// </summary>
	public const float Step = 1 / 64f;
	/// <summary>
	/// Each usage's word count is the exact number of words its command line must have.
	/// </summary>
	static readonly string[] usages = { "press OBJECT METHOD", "mouse Y", "track OBJECT STATUS", "wait SECONDS", "show OBJECT TYPE MEMBER" };

	public static void Main()
	{
		// Lets float.Parse read 0.5, and lets values print with a dot, whatever the locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start();
		for (string line; (line = Console.ReadLine()) != null;) Run(line);
	}

	public static void Start()
	{
		// Clearing lets Start run again without old objects lingering; buildLevel is what
		// Application.LoadLevel calls, and any level name but Game builds the menu.
		Engine.objects.Clear();
		Engine.buildLevel = level => { if (level == "Game") BuildGame(); else BuildMenu(); };
		Application.loadedLevelName = "Menu";
		BuildMenu();
	}

	/// <summary>
	/// Made objects reach Engine.objects, and get Awake, only when a root above them is passed to
	/// Engine.Load.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		var o = new GameObject(name);
		o.transform.parent = parent?.transform;
		o.SetActive(active);
		return o;
	}

	static void Loop(GameObject o, string clip, float volume)
	{
		// The source is added before loading, so its Awake runs in Engine.Load after clip is set
		// and starts the loop silently at volume 0.
		var source = o.AddComponent<AudioSource>();
		source.clip = new AudioClip(clip);
		source.loop = true;
		source.volume = volume;
	}

	static void BuildMenu()
	{
		var menu = Make("Menu");
		// The prefab is never passed to Engine.Load, so it stays out of Engine.objects and its
		// Global's Awake does not run here.
		var prefab = new GameObject("Global") { tag = "Global" };
		var global = prefab.AddComponent<Global>();
		global.buttonSound = new AudioClip("button");
		global.musicTracks = new[] { new AudioClip("main-theme") };
		var controller = menu.AddComponent<MenuController>();
		controller.globalPrefab = prefab;
		controller.modalShade = Make("Shade", menu);
		controller.modalHelp = Make("Help", menu, false);
		controller.modalInfo = Make("Info", menu, false);
		Engine.Load(menu);
	}

	static void BuildGame()
	{
		var game = Make("GameController");
		var controller = game.AddComponent<GameController>();
		controller.prompt = Make("Prompt", game);
		controller.controls = Make("Controls", game);
		var targets = new[] { Make("Target1"), Make("Target2") };
		foreach (var target in targets)
		{
			target.tag = "Trackable";
			target.AddComponent<TrackableBehaviour>();
			target.AddComponent<MultiTrackableEventHandler>().controller = controller;
		}

		var track = Make("Track");
		var train = Make("Train", track);
		// Car1, Car2 and Smoke, like Train, are children of Track, so loading Track brings them
		// all in.
		train.transform.localPosition = new Vector3(0, 0, 1);
		var engine = train.AddComponent<Train>();
		Loop(train, "engine", 0);
		train.AddComponent<MegaTrainFollow>();
		train.AddComponent<StayPut>();
		engine.carAnimators = new[] { Make("Car1", track).AddComponent<Animator>(), Make("Car2", track).AddComponent<Animator>() };
		engine.smoke = Make("Smoke", track);
		engine.particleSystem = engine.smoke.AddComponent<ParticleSystem>();
		engine.particleSystem.startLifetime = 6;

		engine.whistle = Make("Whistle");
		// The object already has the plain Transform from its constructor;
		// GetComponent<RectTransform> finds this second one, while GetComponent<Transform> finds
		// the first.
		engine.whistle.AddComponent<RectTransform>().anchoredPosition = new Vector2(0, 200);
		var whistle = engine.whistle.AddComponent<Whistle>();
		whistle.sound = new AudioClip("whistle");
		whistle.audioSource = engine.whistle.AddComponent<AudioSource>();
		whistle.whistleSteam = Make("Steam", engine.whistle);
		Loop(whistle.whistleSteam, "steam", 0);

		var wheel = Make("Wheel");
		wheel.AddComponent<Rotate>().rotateBy = new Vector3(0, 90, 0);
		// All roots load together, so every Awake runs before any Start.
		Engine.Load(game, targets[0], targets[1], track, engine.whistle, wheel);
	}

	public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

	public static void Run(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			if (words.Length > 0) Console.Write(Command(words));
		}
		catch (Exception e)
		{
			// Reflection wraps exceptions thrown by invoked methods in TargetInvocationException,
			// so the inner message is shown when there is one.
			Console.WriteLine("error: " + (e.InnerException ?? e).Message);
		}
	}

	static string Command(string[] words)
	{
		// The trailing space stops a word that only begins a command from matching it.
		var usage = usages.FirstOrDefault(u => u.StartsWith(words[0] + " "));
		if (usage == null) return "unknown command " + words[0] + "\n";
		if (usage.Split(' ').Length != words.Length) return "usage: " + usage + "\n";
		switch (words[0])
		{
			case "mouse":
				Input.mousePosition = new Vector3(0, float.Parse(words[1]), 0);
				return "";
			case "wait":
				for (int i = (int)Math.Ceiling(float.Parse(words[1]) / Step); i > 0; i--) Engine.Frame(Step);
				return "";
		}

		var target = Find(words[1]);
		if (target == null) return "no object " + words[1] + "\n";
		switch (words[0])
		{
			case "press":
				target.SendMessage(words[2]);
				return "";
			case "track":
				if (!Enum.TryParse(words[2], out TrackableBehaviour.Status status)) return "no status " + words[2] + "\n";
				target.GetComponent<TrackableBehaviour>().SetStatus(status);
				return "";
		}

		// The third word is a component's simple type name, or GameObject for the object itself.
		// The reply repeats the arguments, so show Whistle RectTransform anchoredPosition answers
		// Whistle RectTransform anchoredPosition = followed by the value's ToString.
		object owner = words[2] == "GameObject" ? target : target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == words[2]);
		if (owner == null) return "no " + words[2] + " on " + words[1] + "\n";
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		var member = owner.GetType().GetMember(words[3], flags).FirstOrDefault();
		if (member == null) return "no member " + words[3] + " on " + words[2] + "\n";
		var value = member is FieldInfo field ? field.GetValue(owner) : ((PropertyInfo)member).GetValue(owner);
		return string.Join(" ", words.Skip(1)) + " = " + value + "\n";
	}
}
