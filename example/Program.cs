// Does the engine's part: builds the game's four scenes in code, in their plainest form (named
// placeholder materials and clips, no art), then plays them from typed input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	// "N [Button ...] [Axis=value ...]" runs N frames; "dump" prints the scene.
	public static void Main() {
		// Scenes must be registered before the first Load; otherwise Load only prints that no
		// scene has that name, and every later command runs on an empty engine.
		Scenes.Register();
		Engine.Load("CharacterSelection");
		string line;
		// Reads until standard input ends. Each line is either dump or a run command, and a line
		// that cannot be read is reported without running any frame.
		while ((line = Console.ReadLine()) != null) {
			// Empty entries are dropped, so extra spaces are harmless and a blank line is skipped.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "dump") {
				Console.Write(Engine.Picture());
				continue;
			}
			List<string> buttons = new List<string>();
			Dictionary<string, float> axes = new Dictionary<string, float>();
			// The frame count must parse as a non-negative int. "0" runs nothing, and "-1" or "x"
			// is reported as unreadable.
			bool read = int.TryParse(words[0], out int frames) && frames >= 0;
			// The loop stops at the first word that fails, leaving read false.
			for (int i = 1; i < words.Length && read; i++) {
				string[] axis = words[i].Split('=');
				// A word without '=' is a button. A word such as "Horizontal1=-1" splits into an
				// axis name and its value. The value is parsed with the invariant culture, so
				// "0.5" reads the same in any locale. "a=b=c", a bad number or an axis named twice
				// makes the whole line unreadable.
				if (axis.Length == 1) buttons.Add(axis[0]);
				else read = axis.Length == 2 && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value) && axes.TryAdd(axis[0], value);
			}
			// For example, "10 Jump1 Horizontal1=-1" runs ten frames, with Jump1 down on the first
			// frame only and the axis at -1 throughout.
			if (read) Engine.Run(frames, buttons, axes);
			else Console.WriteLine("cannot read: " + line);
		}
	}
}

public static class Scenes {
	/// <summary>
	/// Load and Application.LoadLevel look up these names. A builder runs only when its scene
	/// loads, after the previous scene's objects that were not kept are destroyed.
	/// </summary>
	public static void Register() {
		Engine.Register("CharacterSelection", CharacterSelection);
		Engine.Register("Scene1", Scene1);
		Engine.Register("Score", Score);
		Engine.Register("Credits", Credits);
	}

	/// <summary>
	/// The parent is set before localPosition, so position is relative to the parent. With no
	/// parent, it is the world position.
	/// </summary>
	static GameObject make(string name, Vector3 position, Transform parent = null, string tag = "Untagged") {
		GameObject o = new GameObject(name) { tag = tag };
		o.transform.parent = parent;
		o.transform.localPosition = position;
		return o;
	}

	/// <summary>
	/// This also works for CharacterController, which derives from Collider. Size is in local units
	/// and is scaled by localScale when bounds are taken.
	/// </summary>
	static T collider<T>(GameObject o, Vector3 size, bool trigger) where T : Collider, new() {
		T c = o.AddComponent<T>();
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	static Text text(string name, Vector3 position, string value = "") {
		Text t = make(name, position).AddComponent<Text>();
		t.text = value;
		return t;
	}

	// The scene data sets serialized private fields too.
	static void set(object script, string field, object value) {
		// For an unknown field name, GetField returns null and SetValue then throws a
		// NullReferenceException, so the names passed here must match the scripts' fields exactly.
		script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
	}

	/// <summary>
	/// The curve rises from 0 to 1 at time 0.5 and falls back to 0 at 1. With the linear curve,
	/// Evaluate(0.25) gives 0.5.
	/// </summary>
	static AnimationCurve pulse() {
		return new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
	}

	static void CharacterSelection() {
		GameObject sound = make("FxManager", Vector3.zero);
		FxManager fx = sound.AddComponent<FxManager>();
		// Each public AudioSource field gets its own new source on this object, and each public
		// AudioClip field gets a clip named after the field.
		foreach (FieldInfo f in typeof(FxManager).GetFields()) {
			if (f.FieldType == typeof(AudioSource)) f.SetValue(fx, sound.AddComponent<AudioSource>());
			// Clip length sets how long a source counts as playing: 240 s for names starting with
			// "bg", 5 s for fx_countdown and 0.5 s for the rest.
			if (f.FieldType == typeof(AudioClip)) f.SetValue(fx, new AudioClip(f.Name, f.Name.StartsWith("bg") ? 240 : f.Name == "fx_countdown" ? 5 : 0.5f));
		}
		make("GameData", Vector3.zero).AddComponent<CGameData>();
		make("GameIntroManager", Vector3.zero).AddComponent<GameIntroManager>();
		for (int i = 1; i <= 4; i++) {
			// The cards sit at x = i * 3 - 7.5, which gives -4.5, -1.5, 1.5 and 4.5.
			CCard card = make("Card" + i, new Vector3(i * 3 - 7.5f, 0, 0)).AddComponent<CCard>();
			card.playerNumber = i.ToString();
			set(card, "_CardCurve", pulse());
		}
	}

	static void Scene1() {
		// Camera.main searches for the MainCamera tag.
		GameObject view = make("Main Camera", new Vector3(0, 3, -15), null, "MainCamera");
		view.AddComponent<Camera>();
		FollowCharacters follow = view.AddComponent<FollowCharacters>();
		follow.followPlayers = follow.followItems = true;
		follow.horizontalPush = follow.verticalPush = 0.5f;
		follow.minimalDistance = -12;

		// The floor's top is at y 0 (centre -1, height 2), and the floor spans x -10 to 10. A body
		// 1 wide still lands on it while its centre is within 10.5 of 0.
		collider<Collider>(make("Floor", new Vector3(0, -1, 0)), new Vector3(20, 2, 4), false);
		// The trap is a trigger spanning y -14 to -10 and far wider than the floor, so a fighter
		// that walks off either edge falls into it.
		collider<Collider>(make("Trap", new Vector3(0, -12, 0), null, CGameConstant.TAG_TRAP), new Vector3(200, 4, 20), true);
		GameObject stone = make("RitualStone", new Vector3(0, 1, 0), null, "RitualStone");
		collider<Collider>(stone, new Vector3(1, 2, 1), true);
		stone.AddComponent<RitualStone>();

		CGameManager game = make("GameManager", Vector3.zero).AddComponent<CGameManager>();
		game._spawnList = new List<GameObject>();
		game.spawnItemList = new List<GameObject>();
		for (int i = 0; i < 4; i++) {
			// Spawn points are at x -6, -2, 2 and 6, at height 3. Item points are at x -8, -4, 4
			// and 8, at height 1.
			game._spawnList.Add(make("Spawn" + (i + 1), new Vector3(i * 4 - 6, 3, 0)));
			game.spawnItemList.Add(make("ItemPoint" + (i + 1), new Vector3(i < 2 ? i * 4 - 8 : i * 4 - 4, 1, 0)));
		}
		game.timer = text("timer", new Vector3(0, 8, 0), "3:00");
		// The texts score1 to score4 sit at x -6, -2, 2 and 6. Each player has three slots half a
		// unit apart, named slot, player and slot number (slot12 is player 1's second slot). The
		// slots are hidden when the scene is built.
		for (int p = 1; p <= 4; p++) {
			set(game, "score" + p, text("score" + p, new Vector3(p * 4 - 10, 7, 0), "0"));
			for (int s = 1; s <= 3; s++) {
				GameObject slot = make("slot" + p + s, new Vector3(p * 4 - 11 + s * 0.5f, 6, 0));
				set(game, "slot" + p + s, slot.AddComponent<Image>());
				slot.SetActive(false);
			}
		}

		GameObject witch = make("Witch", Vector3.zero, null, "Player");
		// The body is 2 high and centred 1 above its feet, so a fighter standing on the floor has
		// y 1.
		collider<CharacterController>(witch, new Vector3(1, 2, 1), false);
		CCharacterController fighter = witch.AddComponent<CCharacterController>();
		fighter._MatArray = new List<Material> { new Material("red"), new Material("green"), new Material("yellow"), new Material("cyan"), new Material("demon") };
		// These names form paths such as witch_mesh/meshes/HeadGear_001, which Transform.Find
		// resolves.
		GameObject mesh = make("witch_mesh", Vector3.zero, witch.transform);
		mesh.AddComponent<Animator>();
		GameObject meshes = make("meshes", Vector3.zero, mesh.transform);
		make("Witch_body_1", Vector3.zero, meshes.transform).AddComponent<SkinnedMeshRenderer>();
		for (int h = 1; h <= 5; h++) make("HeadGear_00" + h, new Vector3(0, 1, 0), meshes.transform);
		// The hitbox is a trigger one unit ahead of the body, so it reports overlaps with other
		// fighters' controllers.
		GameObject hitbox = make("AttackHitbox", new Vector3(1, .46f, 0), witch.transform);
		collider<Collider>(hitbox, new Vector3(1, 1, 1), true);
		hitbox.AddComponent<CPlayerAttackHitbox>();
		fighter.particleAttack = make("ParticleAttack", Vector3.zero, witch.transform).AddComponent<ParticleSystem>();
		fighter.particleSpawn = make("ParticleSpawn", Vector3.zero, witch.transform).AddComponent<ParticleSystem>();
		fighter.particleDie = make("ParticleDie", Vector3.zero, witch.transform).AddComponent<ParticleSystem>();
		fighter.playerMarker = make("PlayerMarker", new Vector3(0, 1.5f, 0), witch.transform).AddComponent<ParticleSystem>();
		// As a prefab, the witch runs no scripts and no physics. Instantiate copies it, and fields
		// such as particleAttack that point inside it are remapped to the copy's own children.
		Engine.MakePrefab(witch);
		game._playerPrefab = witch;

		GameObject item = make("Item", Vector3.zero, null, "Item");
		collider<Collider>(item, new Vector3(1, 1, 1), true);
		item.AddComponent<ItemPiece>();
		foreach (string model in new[] { "ITEMCraneo", "ITEMOjo", "ITEMRata" })
			make(model, Vector3.zero, item.transform).SetActive(false);
		Engine.MakePrefab(item);
		game._itemPrefab = item;
	}

	static void Score() {
		// Each score card is a root object at x = p * 3 - 7.5, with its image as a child one unit
		// above it. Its score text is a separate root object one unit below the card's line.
		CScoreLevelManager score = make("ScoreLevelManager", Vector3.zero).AddComponent<CScoreLevelManager>();
		for (int p = 1; p <= 4; p++) {
			GameObject card = make("ScoreCard" + p, new Vector3(p * 3 - 7.5f, 0, 0));
			card.AddComponent<CScoreCard>();
			set(score, "_player" + p, card);
			set(score, "p" + p + "Img", make("p" + p + "Img", new Vector3(0, 1, 0), card.transform).AddComponent<Image>());
			set(score, "p" + p + "Txt", text("p" + p + "Txt", new Vector3(p * 3 - 7.5f, -1, 0), "0"));
		}
		score.anyKeyText = text("anyKeyText", new Vector3(0, -3, 0), "Press any key");
		score.anyKeyText.gameObject.SetActive(false);
		set(score, "_CardMove", pulse());
	}

	static void Credits() {
		make("Credits", Vector3.zero).AddComponent<CCredits>();
		text("CreditsText", new Vector3(0, 0, 0), "Credits");
	}
}
