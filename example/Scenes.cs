// The start's build list: Unity's scenes, prefabs and assets are not in the repository, so each
// scene's objects are built here in code, wired as the scripts' fields expect, with blank
// placeholders for art and sound.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Build methods run while the engine loads a scene, and objects made by Make only wake once the
/// method returns, so fields can be assigned in any order within one Build method.
/// </summary>
public static class Scenes
{
	/// <summary>A fresh engine with the build list, loading the scene in the first frame.</summary>
	public static void Start(string scene)
	{
		// Reset comes first, so objects, resources and build entries from an earlier Start do not
		// remain and the indices below start at 0.
		Engine.Reset();
		// Build indices follow the order of AddToBuild: Intro is 0, Level01 to Level05 are 1 to 5,
		// Instructions is 6, StudioScreen 7, TitleScreen 8 and Loading 9. Loading a scene by index
		// depends on this order.
		SceneManager.AddToBuild("Intro", BuildIntro);
		// All five levels share BuildLevel, so they differ only in name and index.
		for (int i = 1; i <= 5; i++) SceneManager.AddToBuild("Level0" + i, BuildLevel);
		SceneManager.AddToBuild("Instructions", () => Make("Instructions", null, typeof(Instructions)));
		SceneManager.AddToBuild("StudioScreen", BuildStudioScreen);
		SceneManager.AddToBuild("TitleScreen", BuildTitleScreen);
		SceneManager.AddToBuild("Loading", BuildLoading);
		// LoadScene only marks the scene pending, and an unknown name is just logged; the
		// following Frame builds the scene, wakes its objects and runs Start.
		SceneManager.LoadScene(scene);
		Engine.Frame();
	}

	/// <summary>Only called while a scene is being built, so the components wake once the whole scene stands.</summary>
	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		// A null parent leaves the object at the root.
		var go = new GameObject(name, components);
		go.transform.SetParent(parent);
		return go;
	}
	/// <summary>
	/// Sets the position relative to the parent and returns the object, so calls can chain after
	/// Make.
	/// </summary>
	static GameObject At(this GameObject go, float x, float y, float z = 0)
	{
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}
	/// <summary>
	/// Its sizeDelta is set, so the component types must include RectTransform; every caller passes
	/// it.
	/// </summary>
	static GameObject UI(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
	{
		GameObject go = Make(name, parent, components).At(x, y);
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		return go;
	}
	/// <summary>
	/// One second of mono sound: 44100 samples at 44100 Hz.
	/// </summary>
	static AudioClip Sound(string name) => AudioClip.Create(name, 44100, 1, 44100, false);
	/// <summary>
	/// Each pair stores a state's length in seconds in oneShots; the entry state is set even with
	/// no pairs, as for the lower body.
	/// </summary>
	static Animator Animate(GameObject go, string entryState, params (string state, float length)[] oneShots)
	{
		var animator = go.AddComponent<Animator>();
		animator.entryState = entryState;
		foreach (var (state, length) in oneShots) animator.oneShots[state] = length;
		return animator;
	}

	static void BuildIntro()
	{
		// The Emoji script and its sound sit on the root, and its six sprites are children.
		GameObject root = Make("Emoji", null, typeof(Emoji), typeof(AudioSource));
		root.GetComponent<AudioSource>().clip = Sound("intro_sting");
		var emoji = root.GetComponent<Emoji>();
		var sprites = new GameObject[6];
		// The sprites are 2 apart along x, from Emoji1 at -5 to Emoji6 at 5, all at y 3.
		for (int i = 0; i < 6; i++) sprites[i] = Make("Emoji" + (i + 1), root.transform, typeof(SpriteRenderer)).At(-5 + 2 * i, 3);
		(emoji.emoji1, emoji.emoji2, emoji.emoji3, emoji.emoji4, emoji.emoji5, emoji.emoji6) = (sprites[0], sprites[1], sprites[2], sprites[3], sprites[4], sprites[5]);
		emoji.semiTruck = Make("SemiTruck", null, typeof(SpriteRenderer));
		// A PersistentScoreHolder is made here and again in the Loading scene.
		Make("PersistentScoreHolder", null, typeof(PersistentScoreHolder));

		GameObject ui = Make("AndroidUI", null, typeof(AndroidUI));
		UI("Movestick", ui.transform, 200, 200, 120, 120, typeof(RectTransform), typeof(Movestick));
		UI("AButton", ui.transform, 1750, 200, 120, 120, typeof(RectTransform), typeof(AButton));
		UI("BButton", ui.transform, 1600, 150, 120, 120, typeof(RectTransform), typeof(BButton));
		Make("EventSystem", ui.transform, typeof(EventSystem));

		// DontDestroy's g points at its own object, the music.
		GameObject music = Make("Music", null, typeof(DontDestroy), typeof(AudioSource));
		music.GetComponent<AudioSource>().clip = Sound("music");
		music.GetComponent<DontDestroy>().g = music;
	}

	static void BuildStudioScreen()
	{
		// The UFO starts at (192, 540) with a black sprite colour.
		Make("UFO", null, typeof(UFO), typeof(SpriteRenderer)).At(192, 540).GetComponent<SpriteRenderer>().color = Color.black;
	}

	static void BuildTitleScreen()
	{
		GameObject camera = Make("Main Camera", null, typeof(Camera)).At(0, 0, -10);
		// Tagged MainCamera, as is the level camera.
		camera.tag = "MainCamera";
		var start = Make("StartGame", null, typeof(StartGame), typeof(AudioSource)).GetComponent<StartGame>();
		start.camera = camera;
		start.gameLogo = UI("GameLogo", null, 960, 1500, 800, 300, typeof(RectTransform), typeof(GameLogo), typeof(AudioSource));
		start.gameLogo.GetComponent<GameLogo>().audioClip = Sound("logo_land");
		start.pressATxt = UI("PressA", null, 960, 300, 400, 80, typeof(RectTransform), typeof(Text));
		start.pressATxt.GetComponent<Text>().text = "Press A";
		start.semiTruck = Make("SemiTruck", null, typeof(SpriteRenderer)).At(0, -6);
		// Both clouds start far to the left, at x -3000 and -5000, at different heights.
		start.cloud1 = Make("Cloud1", null, typeof(CloudMover1), typeof(SpriteRenderer)).At(-3000, 900);
		start.cloud2 = Make("Cloud2", null, typeof(CloudMover1), typeof(SpriteRenderer)).At(-5000, 800);
		start.audioClip = Sound("truck_start");
		start.clickSound = Sound("click");
		// click is the AudioSource on StartGame's own object, made with it above.
		start.click = start.GetComponent<AudioSource>();
		// LevelOnTimeout is given Intro as its scene name.
		Make("LevelOnTimeout", null, typeof(LevelOnTimeout)).GetComponent<LevelOnTimeout>().LevelName = "Intro";
	}

	static void BuildLoading()
	{
		Make("LoadingSystem", null, typeof(LoadingSystem));
		// The loading icon is built as UI and handed to Loading's loading field in one chain.
		Make("Loading", null, typeof(Loading)).GetComponent<Loading>().loading = UI("LoadingIcon", null, 960, 540, 200, 200, typeof(RectTransform), typeof(SpriteRenderer));
		GameObject pressA = UI("PressA", null, 960, 200, 400, 80, typeof(RectTransform), typeof(Text));
		pressA.GetComponent<Text>().text = "Press A";
		// LoadingPressA gets the Press A text built just above.
		Make("LoadingPressA", null, typeof(LoadingPressA)).GetComponent<LoadingPressA>().pressA = pressA;
		Make("PersistentScoreHolder", null, typeof(PersistentScoreHolder));
	}

	static void BuildLevel()
	{
		// Resources are registered again on every level build; Register replaces an entry under
		// the same path, so each level's scripts load the copies from this build.
		RegisterPlaceholders();

		// camOffset equals the camera's starting position, (0, 10, -8).
		GameObject camera = Make("Camera", null, typeof(Camera), typeof(CameraController)).At(0, 10, -8);
		camera.tag = "MainCamera";
		camera.GetComponent<CameraController>().camOffset = new Vector3(0, 10, -8);

		GameObject managerObject = Make("LevelManager", null, typeof(LevelManager), typeof(SoundManager));
		var manager = managerObject.GetComponent<LevelManager>();
		// The coworker prefab is registered as a resource and is also handed to LevelManager
		// directly.
		manager.enemyPrefab = BuildCoworker();
		// The two spawn doors are 24 apart at z 12 and the two flee spots are at z -15, all
		// children of LevelManager.
		manager.spawnNodeObjects = new[] { Make("SpawnPointDoor1", managerObject.transform, typeof(SpawnPointDoor)).At(-12, 0, 12), Make("SpawnPointDoor2", managerObject.transform, typeof(SpawnPointDoor)).At(12, 0, 12) };
		manager.enemyFleeSpots = new[] { Make("FleeSpot1", managerObject.transform).At(-15, 0, -15), Make("FleeSpot2", managerObject.transform).At(15, 0, -15) };
		// Each sound type gets one soft and one hard clip; the wood pack is the one the crates
		// name in soundType.
		foreach (string type in new[] { "npc", "sfx_meat", "player_hit", "sfx_punch", "wood" })
		{
			var pack = new SoundManager.SoundPack(type);
			pack.softSounds.Add(Sound(type + "_soft"));
			pack.hardSounds.Add(Sound(type + "_hard"));
			managerObject.GetComponent<SoundManager>().soundPacks.Add(pack);
		}

		BuildPlayer();
		for (int i = 0; i < 4; i++)
		{
			GameObject crate = Make("Crate" + (i + 1), null, typeof(PhysicsDamageObject), typeof(PhysicsSound), typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(MeshRenderer));
			// Picks the i-th position from the array, so Crate1 is at (0, 0, 1.2) and Crate4 at
			// (4, 0, -3).
			crate.transform.position = new[] { new Vector3(0, 0, 1.2f), new Vector3(3, 0, 3), new Vector3(-3, 0, 4), new Vector3(4, 0, -3) }[i];
			crate.GetComponent<PhysicsSound>().soundType = "wood";
			// The collider centre is raised half a unit.
			crate.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
			crate.GetComponent<MeshRenderer>().sharedMaterial = new Material("CrateMat");
			// throwingBody is the crate's own Rigidbody.
			crate.GetComponent<PhysicsDamageObject>().throwingBody = crate.GetComponent<Rigidbody>();
		}

		// The trigger box has height 2 and its centre 1 up, so it spans y 0 to 2; it is 3 wide and
		// 2 deep, at z -8.
		GameObject door = Make("Door", null, typeof(OpeningDoor), typeof(BoxCollider)).At(0, 0, -8);
		door.GetComponent<BoxCollider>().isTrigger = true;
		door.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		door.GetComponent<BoxCollider>().size = new Vector3(3, 2, 2);
		// The leaves Door1 and Door2 are plain children 0.75 to either side of the centre.
		door.GetComponent<OpeningDoor>().door1 = Make("Door1", door.transform).At(-0.75f, 0).transform;
		door.GetComponent<OpeningDoor>().door2 = Make("Door2", door.transform).At(0.75f, 0).transform;

		// The exit trigger stands at z 20, a 2-unit cube spanning y 0 to 2.
		GameObject exit = Make("Exit", null, typeof(NextLevelOnPlayerEnter), typeof(BoxCollider)).At(0, 0, 20);
		exit.GetComponent<BoxCollider>().isTrigger = true;
		exit.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		exit.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);

		GameObject hud = Make("HUD", null, typeof(Scoreboard), typeof(GameUI));
		var scoreboard = hud.GetComponent<Scoreboard>();
		// The score and multiplier texts are stacked 50 apart at the left.
		scoreboard.textScore = UI("ScoreText", hud.transform, 200, 1030, 300, 50, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		scoreboard.textMultiplier = UI("MultiplierText", hud.transform, 200, 980, 300, 50, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		GameObject clock = UI("Clock", hud.transform, 960, 1030, 200, 50, typeof(RectTransform), typeof(Text), typeof(ClockCountDown));
		// ClockCountDown writes to the Text on its own object.
		clock.GetComponent<ClockCountDown>().clockTimeTxt = clock.GetComponent<Text>();
		GameObject rage = UI("RageMeter", hud.transform, 1600, 1030, 300, 40, typeof(RectTransform));
		// RageFill is a child of RageMeter, offset -300 along x, which equals its own width.
		UI("RageFill", rage.transform, -300, 0, 300, 40, typeof(RectTransform), typeof(RageFill));
		GameObject shout = UI("ShoutInfo", hud.transform, 960, 540, 600, 200, typeof(RectTransform), typeof(Text));
		shout.GetComponent<Text>().text = "SHOUT!";
		// ShoutInfo is built inactive, and GameUI keeps it in mShoutInfo.
		shout.SetActive(false);
		hud.GetComponent<GameUI>().mShoutInfo = shout;
	}

	static void BuildPlayer()
	{
		GameObject go = Make("Player", null, typeof(Player), typeof(Movement), typeof(PlayerCombat), typeof(CharacterController), typeof(BoxCollider), typeof(AudioSource), typeof(HumanoidAnimator));
		// Player and coworker both carry the Character tag.
		go.tag = "Character";
		var hitBox = go.GetComponent<BoxCollider>();
		// The trigger is centred 1 ahead along +z and measures 1.5 by 2 by 1.5, so it covers the
		// space in front of the player rather than the player's body.
		hitBox.isTrigger = true;
		hitBox.center = new Vector3(0, 1, 1);
		hitBox.size = new Vector3(1.5f, 2, 1.5f);
		// The full-body animator starts in Player_Idle, and its one-shots last from 0.4 to 0.6 s.
		Animate(go, "Player_Idle", ("Player_Hit_Left", 0.5f), ("Player_Hit_Right", 0.5f), ("Player_Hit_Flip", 0.6f), ("Player_Grab", 0.4f), ("Player_Throw", 0.4f));

		var player = go.GetComponent<Player>();
		// The lower body gets its own animator with no one-shots.
		player.mLowerbodyAnimator = Animate(Make("LowerBody", go.transform), "Player_Idle");
		player.mHipJointGameObject = Make("Hip", go.transform).At(0, 1);
		player.mUpperbodyGameObject = Make("UpperBody", go.transform).At(0, 1.2f);
		// The hand hangs under UpperBody with a Joint, which PlayerCombat gets as mHand; Holder is
		// the hand's child.
		GameObject hand = Make("Hand", player.mUpperbodyGameObject.transform, typeof(Joint)).At(0.4f, 0.3f, 0.6f);
		Make("Holder", hand.transform);
		go.GetComponent<PlayerCombat>().mHand = hand.GetComponent<Joint>();
		player.mJointList = new FixedJoint[6];
		// Six joints in three pairs: even i at x -0.4 and odd i at 0.4, at height 0.6 + 0.4 * (i /
		// 2). So Joint1 and Joint2 sit at 0.6, Joint3 and Joint4 at 1.0, and Joint5 and Joint6 at
		// 1.4.
		for (int i = 0; i < 6; i++)
			player.mJointList[i] = Make("Joint" + (i + 1), go.transform, typeof(FixedJoint)).At(i % 2 == 0 ? -0.4f : 0.4f, 0.6f + 0.4f * (i / 2)).GetComponent<FixedJoint>();
		Make("ShadowProjector", go.transform, typeof(ShadowProjector)).GetComponent<ShadowProjector>().rotation = new Vector3(90, 0, 0);
	}

	/// <summary>The coworker prefab, kept out of the scene until LevelManager instantiates it.</summary>
	static GameObject BuildCoworker()
	{
		GameObject go = Make("Coworker", null);
		// Registering right after Make marks the object as an asset, so scene listings and scene
		// loads leave it alone although it has no parent.
		Resources.Register("Prefabs/Coworker", go);
		go.tag = "Character";
		// The components are added one by one after registration, not through Make's type list.
		foreach (Type type in new[] { typeof(Rigidbody), typeof(BoxCollider), typeof(NavMeshAgent), typeof(AIController), typeof(EnemyBehaviour), typeof(AudioSource) }) go.AddComponent(type);
		Animate(go, "NPC_Idle", ("NPC_Tackle_Jump", 0.8f), ("NPC_Hit", 0.4f), ("NPC_Hit_2", 0.4f));
		// The body is kinematic, and so are the arm bodies below.
		go.GetComponent<Rigidbody>().isKinematic = true;
		go.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		go.GetComponent<BoxCollider>().size = new Vector3(0.8f, 2, 0.8f);
		var enemy = go.GetComponent<EnemyBehaviour>();
		enemy.throwingBody = go.GetComponent<Rigidbody>();
		// mHair holds the hair's Renderer, while mFace holds the face's GameObject.
		enemy.mHair = Make("GeorgeRigScene_Hair", go.transform, typeof(SkinnedMeshRenderer)).At(0, 1.9f).GetComponent<Renderer>();
		Make("GeorgeRigScene_Head", go.transform, typeof(SkinnedMeshRenderer)).At(0, 1.7f);
		Make("GeorgeRigScene_Body", go.transform, typeof(SkinnedMeshRenderer)).At(0, 1);
		enemy.mFace = Make("Face", go.transform, typeof(MeshRenderer)).At(0, 1.7f, 0.2f);
		enemy.mArmJoints = new Joint[2];
		for (int i = 0; i < 2; i++)
		{
			// ArmL is at x -0.5 and ArmR at 0.5, both 1.3 up, each with a FixedJoint and a
			// kinematic Rigidbody; their joints fill mArmJoints in that order.
			GameObject arm = Make(i == 0 ? "ArmL" : "ArmR", go.transform, typeof(FixedJoint), typeof(Rigidbody)).At(i == 0 ? -0.5f : 0.5f, 1.3f);
			arm.GetComponent<Rigidbody>().isKinematic = true;
			enemy.mArmJoints[i] = arm.GetComponent<FixedJoint>();
		}
		// Runs after every renderer exists, so hair, head, body and face all get the default
		// material; a renderer added after this line would not.
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>()) renderer.sharedMaterial = new Material("NPCDefaultMat");
		return go;
	}

	static void RegisterPlaceholders()
	{
		// Four voice clips, playerGruntDeath01 to playerGruntDeath04, under Sound/voice/.
		for (int i = 1; i <= 4; i++) Resources.Register("Sound/voice/playerGruntDeath0" + i, Sound("playerGruntDeath0" + i));
		// Hair gets 4 materials and Body and Face get 3 each; for example,
		// art/Materials/NPCHairMat1 to NPCHairMat4.
		foreach (var (kind, count) in new[] { ("Hair", 4), ("Body", 3), ("Face", 3) })
			for (int i = 1; i <= count; i++) Resources.Register($"art/Materials/NPC{kind}Mat{i}", new Material($"NPC{kind}Mat{i}"));

		GameObject shockblast = Make("Shockblast", null);
		// Only the Shockblast root is registered; its Blast child carries the trigger, the
		// renderer and ShockblastFX.
		Resources.Register("Prefabs/Fx/Shockblast", shockblast);
		GameObject blast = Make("Blast", shockblast.transform, typeof(MeshRenderer), typeof(BoxCollider), typeof(ShockblastFX));
		blast.GetComponent<BoxCollider>().isTrigger = true;
		blast.GetComponent<MeshRenderer>().sharedMaterial = new Material("ShockblastMat");

		GameObject blood = Make("BloodSplatter", null, typeof(SpriteRenderer));
		// BloodSplatter is a lone sprite object, registered as a prefab.
		Resources.Register("Prefabs/Fx/BloodSplatter", blood);
	}
}
