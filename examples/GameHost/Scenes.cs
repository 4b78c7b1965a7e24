// The game's start, part one: the assets the scripts load and the four scenes they name, built in
// code on the engine stand-in with the names, tags, layers and inspector values the scripts look up.
using System;
using System.IO;
using UnityEngine;

public static partial class GameHost {
	/// <summary>
	/// Registers the assets and scene builders; the save folder is SAVE_DIR or the host's own.
	/// </summary>
	public static void Setup() {
		// The save folder is SAVE_DIR when that variable is set, and otherwise a "save" folder
		// beside the host's own files.
		EngineHost.persistentDataPath = Environment.GetEnvironmentVariable("SAVE_DIR") ?? Path.Combine(AppContext.BaseDirectory, "save");
		// CreateDirectory does nothing when the folder already exists, so later writes of save.txt
		// under it find the folder on a first run as well as on later ones.
		Directory.CreateDirectory(EngineHost.persistentDataPath);

		// Each sound is registered under "Sounds/" plus its name, and the clip carries the same
		// name.
		foreach (string sound in new[] { "collision", "jump", "star", "die", "chain", "Rotate" }) {
			EngineHost.AddAsset("Sounds/" + sound, new AudioClip { name = sound });
		}
		EngineHost.AddAsset("Textures/Effect/star", new Texture2D { name = "star" });
		EngineHost.AddAsset("Textures/Effect/player", new Texture2D { name = "player" });

		// The particle prefab is a bare object given a ParticleSystem and a Renderer, then
		// registered under its load path.
		GameObject particle = Make("Particle", null, 0, 0, 0);
		particle.AddComponent<ParticleSystem>();
		particle.AddComponent<Renderer>();
		EngineHost.AddAsset("Prefabs/Effect/Particle", particle);
		foreach (string name in new[] { "Chain", "ChainArrow", "ChainArrowDown" }) {
			EngineHost.AddAsset("Prefabs/" + name, Make(name, null, 0, 0, 0, typeof(Renderer)));
		}

		// The level button is built once as a registered asset: its label and five sprite children
		// are made under its transform, so they belong to that one object.
		GameObject levelButton = Make("LevelButton", null, 0, 0, 0, typeof(LevelButtonInfo), typeof(UIButtonMessage), typeof(BoxCollider));
		Make("label", levelButton.transform, 0, 0, 0, typeof(UILabel));
		foreach (string name in new[] { "lock", "easy", "hard", "perfect", "Background" }) {
			Make(name, levelButton.transform, 0, 0, 0, typeof(UISprite));
		}
		EngineHost.AddAsset("Prefabs/Scene/LevelButton", levelButton);

		// Each scene name maps to the method that builds its objects; "Game" and "Level" are the
		// names GameManager.SceneChange passes to Application.LoadLevel.
		EngineHost.AddScene("Main", BuildMain);
		EngineHost.AddScene("World", BuildWorld);
		EngineHost.AddScene("Level", BuildLevel);
		EngineHost.AddScene("Game", BuildGame);
	}

	/// <summary>
	/// The parent is set before the position, so x, y and z are relative to the parent, or world
	/// values when the parent is null; components are added in the order given.
	/// </summary>
	private static GameObject Make(string name, Transform parent, float x, float y, float z, params Type[] components) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		foreach (Type type in components) {
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>
	/// A button that sends "click" to target, with a label child.
	/// </summary>
	private static GameObject Button(string name, Transform parent, float x, float y, GameObject target, string text) {
		// The BoxCollider lets the host's "click" command accept the button, because "click"
		// refuses objects without an enabled collider.
		GameObject button = Make(name, parent, x, y, 0, typeof(BoxCollider), typeof(UIButtonMessage));
		button.GetComponent<UIButtonMessage>().target = target;
		Make("Label", button.transform, 0, 0, 0, typeof(UILabel)).GetComponent<UILabel>().text = text;
		return button;
	}

	private static Transform UIRoot() {
		// Each UI scene starts with a camera tagged MainCamera and a scaled root, so a child at x
		// -150 lands at -150 × 0.004 = -0.6 world units.
		Make("Main Camera", null, 0, 0, -20, typeof(Camera)).tag = "MainCamera";
		Transform root = Make("UI Root", null, 0, 0, 0).transform;
		root.localScale = new Vector3(0.004f, 0.004f, 0.004f);
		return root;
	}

	private static T Block<T>(string name, Transform map, float x, float y, float z, params Type[] components) where T : Component {
		// The "block" tag set below is what GameManager and StarSwitch search with
		// FindGameObjectsWithTag, so every block made here takes part in reset, clear and star
		// counting.
		GameObject block = Make(name, map, x, y, z, components);
		block.tag = "block";
		block.AddComponent<Renderer>();
		// A BoxCollider is added only when no collider came with the components, so Star and Saw
		// keep the SphereCollider passed in.
		if (block.GetComponent<Collider>() == null) {
			block.AddComponent<BoxCollider>();
		}
		T script = block.AddComponent<T>();
		// Turning blocks stand at Y 180, the turn their reset() restores.
		if (script is RivisionBlock) {
			block.transform.localEulerAngles = new Vector3(0, 180, 0);
		}
		return script;
	}

	private static void MakePlayer(float x, float y) {
		GameObject player = Make("Player", null, x, y, 0, typeof(Renderer), typeof(SphereCollider), typeof(Rigidbody), typeof(Player));
		// The "Player" tag is what StarSwitch.OnTriggerEnter and the host's Contact look for.
		player.tag = "Player";
		player.layer = 8;
	}

	private static void BuildMain() {
		Transform root = UIRoot();
		MainButtons mainButtons = Make("MainButtons", null, 0, 0, 0).AddComponent<MainButtons>();
		Transform menu = Make("MenuButtons", null, 0, 0, 0).transform;
		Button("Start", menu, 0, 1, mainButtons.gameObject, "START");
		Button("Option", menu, 0, -1, mainButtons.gameObject, "OPTION");
		Transform option = Make("OptionButtons", null, 0, 0, -0.625f).transform;
		option.localScale = new Vector3(2, 2, 2);
		Button("Sound", option, 0, 1, mainButtons.gameObject, "SOUND");
		Button("Effect", option, 0, 0, mainButtons.gameObject, "EFFECT");
		Button("Back", option, 0, -1, mainButtons.gameObject, "BACK");
		Make("Rotater", root, 0, 0, 0);

		// The title map: MainMapRotater reads cells from local x 0..24 and y 0..-14.
		Transform map = Make("Map", null, -3, 3, 0, typeof(MainMapRotater)).transform;
		Block<Normal>("Normal", map, 1, -1, 0);
		Block<Normal>("Normal", map, 2, -1, 0);
		// This block shares the cell of the one before at z 1, so it sits one unit behind it.
		Block<Normal>("Normal", map, 2, -1, 1);
		Block<Normal>("Normal", map, 3, -2, 0);
		MakePlayer(-1, 3);

		CachingLoad caching = Make("CachingLoad", null, 0, 0, 0).AddComponent<CachingLoad>();
		// MAP_SERVER, when set, replaces the default server, and BundleURL is built from whichever
		// DOMAIN results.
		caching.DOMAIN = Environment.GetEnvironmentVariable("MAP_SERVER") ?? "http://127.0.0.1:8000/~mapserver";
		caching.BundleURL = caching.DOMAIN + "/maps/5/easy/1.unity3d";
		caching.AssetName = string.Empty;
		caching.version = 1;
	}

	private static void BuildWorld() {
		Transform root = UIRoot();
		// The container sits at x -1000 and its buttons at 1000 + 500 × i, so World1 is at root x
		// 0, World2 at 500 and World3 at 1000.
		WorldButtons worldButtons = Make("WorldButtons", root, -1000, 0, 0, typeof(ScrollWorld)).AddComponent<WorldButtons>();
		worldButtons.WorldName = new[] { "Forest", "Desert", "Snow" };
		for (int i = 0; i < worldButtons.WorldName.Length; i++) {
			Button("World" + (i + 1), worldButtons.transform, 1000 + 500 * i, 0, worldButtons.gameObject, "").AddComponent<WorldButtonInfo>();
		}
		Button("Back", root, -300, -200, worldButtons.gameObject, "BACK").AddComponent<WorldButtonInfo>();
	}

	private static void BuildLevel() {
		Transform root = UIRoot();
		LevelButtons levelButtons = Make("LevelButtons", root, 0, 0, 0).AddComponent<LevelButtons>();
		levelButtons.easyButton = Button("Easy", root, -150, -250, levelButtons.gameObject, "EASY");
		// -1 and -2 are the easy and hard values that GameManager.SelectedDiffcult expects; Back
		// keeps the default of 0.
		levelButtons.easyButton.AddComponent<LevelButtonInfo>().levelNumber = -1;
		levelButtons.hardButton = Button("Hard", root, 150, -250, levelButtons.gameObject, "HARD");
		levelButtons.hardButton.AddComponent<LevelButtonInfo>().levelNumber = -2;
		Button("Back", root, -350, -250, levelButtons.gameObject, "BACK").AddComponent<LevelButtonInfo>();
	}

	private static void BuildGame() {
		Transform root = UIRoot();
		// GameObject.Find reaches the camera that UIRoot has just made in this scene.
		GameObject.Find("Main Camera").AddComponent<AutoScreenSize>();
		Transform map = Make("Map", null, 0, 0, 0, typeof(MapRotater)).transform;

		// A chain that hooks Hook through the star switch and the saw.
		Chain chain = Block<Chain>("Chain", map, -4, -3, 0);
		chain.RIGHT = true;
		chain.time = 0.3f;
		Block<StarSwitch>("StarSwitch", map, -2, -3, 0);
		// The Saw brings its own SphereCollider, so Block adds no BoxCollider to it.
		Saw saw = Block<Saw>("Saw", map, -1, -3, 0, typeof(SphereCollider));
		saw.movable = new Saw.GizmoMovable { speed = 1, start = new Vector3(-0.3f, 0, 0), end = new Vector3(0.3f, 0, 0) };
		Make("Blade", saw.transform, 0, 0, 0);
		Block<Normal>("Hook", map, 1, -3, 0);

		Block<Normal>("Normal", map, -6, -5, 0);
		Block<Jump>("Jump", map, -4, -5, 0);
		Block<Left>("Left", map, -2, -5, 0);
		Block<Right>("Right", map, 0, -5, 0);
		Block<Drop>("Drop", map, 2, -5, 0, typeof(Rigidbody));
		// Power gets its list of powerable blocks through GameManager.addPlayer, which hands one
		// shared list to every Power that carries the block tag.
		Power power = Block<Power>("Power", map, 4, -5, 0, typeof(AudioSource));
		power.onTexture = new Texture2D { name = "power on" };
		power.offTexture = new Texture2D { name = "power off" };
		Spark spark = Block<Spark>("Spark", map, 6, -5, 0);
		spark.onTexture = new Texture2D { name = "spark on" };
		spark.offTexture = new Texture2D { name = "spark off" };

		Block<Dash>("Dash", map, -6, -1, 0);
		// Behind shares the cell of Dash at z 1.
		Block<Normal>("Behind", map, -6, -1, 1);
		// Two stars are built, so GameManager.eatStar clears the level at the second star eaten,
		// when eatStarCount 2 reaches a star count of 2.
		foreach (float x in new[] { -3f, 3f }) {
			Star star = Block<Star>("Star", map, x, -1, 0, typeof(SphereCollider));
			star.onTexture = new Texture2D { name = "star on" };
			star.offTexture = new Texture2D { name = "star off" };
			Make("StarModel", star.transform, 0, 0, 0, typeof(Renderer));
		}
		Block<RivisionBlock>("RivisionBlock", map, 0, -1, 0);
		Block<HorizonLeft>("HorizonLeft", map, -8, 1, 0);
		Block<HorizonRight>("HorizonRight", map, 8, 1, 0);
		Block<FlipVertical>("FlipVertical", map, 6, 1, 0);

		// The platform is tagged Platform and not block, so GameManager's block loops skip it.
		GameObject platform = Make("Platform", null, -10, -1, 0, typeof(BoxCollider), typeof(Renderer), typeof(CrunchPlatformColliders));
		platform.tag = "Platform";
		platform.GetComponent<BoxCollider>().center = new Vector3(0.25f, 0, 0);
		platform.GetComponent<BoxCollider>().size = new Vector3(3, 1, 1);
		// Built after the platform, so Player.Start records the place the platform sets it to.
		MakePlayer(-10, 1);

		// The timer label starts its LabelTimer at 60.
		GameObject panel = Make("Panel", root, 0, 0, 0, typeof(UIPanel), typeof(ResetPanel));
		Make("Timer", panel.transform, 0, 220, 0, typeof(UILabel), typeof(LabelTimer)).GetComponent<LabelTimer>().timer = 60;
		Make("LookAtCamera", null, 10, 5, 0, typeof(Renderer), typeof(LookAtCamera));
		Make("Rotatable", null, -10, 5, 0, typeof(Renderer), typeof(Rotatable));
	}
}
