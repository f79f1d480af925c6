/*
 * These tests play the game's levels the way a player would, with no real engine running. Each one
 * first starts a scene, through Scenes.Start or CalmLevel, and then feeds Input with axes,
 * buttons, keys or touches. It moves time forward with Engine.Frame or Engine.Run and then checks
 * positions, animator states, layers, UI text and the captured text of Output. Audio shows up in
 * that text as lines such as "[audio] Player: sfx_punch". The tests count them by splitting on a
 * substring: two hits split into three pieces, so the count is the number of pieces minus one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>A level, played as the start plays it.</summary>
public class LevelTests
{
	/// <summary>
	/// The player and the coworkers are looked up again on every use, so after a scene load they
	/// refer to the new level's objects.
	/// </summary>
	static Player ThePlayer => LevelManager.GetPlayer();
	/// <summary>
	/// Only live, active coworkers that are in the scene, oldest first; Destroy takes effect at the
	/// end of the frame, so destroyed ones drop out once time moves on.
	/// </summary>
	static EnemyBehaviour[] Coworkers => UnityEngine.Object.FindObjectsOfType<EnemyBehaviour>();

	[Fact]
	public void LevelManagerSpawnsAtTheDoorsBetweenItsLimitsUntilMaxLevelEnemies()
	{
		Scenes.Start("Level01");
		Vector3[] doors = LevelManager.instance.spawnNodeObjects.Select(d => d.transform.position).ToArray();
		int spawned = 0;
		for (int round = 0; round < 12; round++)
		{
			EnemyBehaviour[] coworkers = Coworkers;
			// The size check is skipped on the round that takes the total to 25, because that last
			// batch only fills up to the cap. For example, 24 already spawned plus 1 more gives
			// 25, and that round is not checked.
			if (spawned + coworkers.Length < 25) Assert.InRange(coworkers.Length, 3, 12);
			// Each coworker must stand within 0.2 units of one of the spawn doors' positions.
			Assert.All(coworkers, c => Assert.Contains(doors, d => Vector3.Distance(d, c.transform.position) < 0.2f));
			spawned += coworkers.Length;
			foreach (EnemyBehaviour coworker in coworkers)
			{
				coworker.Kill();
				UnityEngine.Object.Destroy(coworker.gameObject);
			}
			Engine.Run(5);
		}
		// Twelve rounds of 5 seconds each give the level time to spawn more, so an exact 25 shows
		// that spawning stops at the cap.
		Assert.Equal(25, spawned);
	}

	[Fact]
	public void AxesMoveAndTurnThePlayerSlowerWithBodiesAttachedAndTheCameraFollows()
	{
		CalmLevel();
		Transform player = ThePlayer.transform;
		Animator legs = ThePlayer.GetLowerbodyAnimator();
		Input.SetAxis("Horizontal", 1);
		Engine.Run(1);
		// A full right axis for one second moves the player about 1.5 units along +x, with a yaw
		// of 90 degrees.
		Assert.InRange(player.position.x, 1.4f, 1.6f);
		Assert.InRange(player.rotation.eulerAngles.y, 89, 91);
		Assert.Equal("Player_Run", legs.state);
		Assert.True(Object("Camera").transform.position.x > 1);

		// One body on two joints halves the pace: the next second covers only 0.7 to 0.8 units.
		ThePlayer.mJointList[0].connectedBody = new GameObject("Body", typeof(Rigidbody)).GetComponent<Rigidbody>();
		ThePlayer.mJointList[1].connectedBody = ThePlayer.mJointList[0].connectedBody;
		float x = player.position.x;
		Engine.Run(1);
		Assert.InRange(player.position.x - x, 0.7f, 0.8f);

		Input.SetAxis("Horizontal", 0);
		Engine.Run(0.2f);
		Assert.Equal("Player_Idle", legs.state);
		// Dropped from a height of 3, the player is still in the air one second later and rests at
		// exactly 0 after two more.
		player.position = new Vector3(0, 3, 0);
		Engine.Run(1);
		Assert.InRange(player.position.y, 0.1f, 2.9f);
		Engine.Run(2);
		Assert.Equal(0f, player.position.y);
	}

	[Fact]
	public void CameraShakeFadesAway()
	{
		CalmLevel();
		var camera = Object("Camera").GetComponent<CameraController>();
		camera.ShakeCamera(3);
		Engine.Frame();
		// One frame after a shake of 3, the value reads 2 to three decimal places, and within half
		// a second it has faded below 0.001.
		Assert.Equal(2f, camera.camShake, 3);
		Engine.Run(0.5f);
		Assert.True(camera.camShake < 0.001f);
	}

	[Fact]
	public void TouchStickMovesThePlayerAndTheTouchButtonsPunchAndGrab()
	{
		Scenes.Start("Intro");
		// The scene loads on the next frame, so one Engine.Frame runs before the level's objects
		// are looked up.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Level01");
		Engine.Frame();
		Transform knob = Object("Movestick").transform;
		Input.SetTouch(new Touch { fingerId = 0, position = new Vector2(200, 200), phase = TouchPhase.Began });
		Engine.Frame();
		Input.SetTouch(new Touch { fingerId = 0, position = new Vector2(300, 200), phase = TouchPhase.Moved });
		Engine.Run(1);
		// The finger went from (200, 200) to (300, 200), but the knob stands at (250, 200),
		// halfway between the two. When the touch ends, the knob goes back to where the touch
		// began.
		Assert.Equal(new Vector3(250, 200, 0), knob.position);
		Assert.True(ThePlayer.transform.position.x > 1);
		Input.SetTouch(new Touch { fingerId = 0, position = new Vector2(300, 200), phase = TouchPhase.Ended });
		Engine.Frame();
		Assert.Equal(new Vector3(200, 200, 0), knob.position);

		// The crate is placed 1.2 units straight ahead of the player, inside the punch's reach.
		Object("Crate1").transform.position = ThePlayer.transform.position + ThePlayer.transform.forward * 1.2f;
		Engine.Frame();
		Assert.Contains("sfx_punch", Output(() => { Object("AButton").GetComponent<AButton>().OnPress(); Engine.Run(1); }));
		Object("BButton").GetComponent<BButton>().OnPress();
		Assert.Equal("Holder", Object("Crate1").transform.parent.name);
	}

	[Fact]
	public void AttackPunchesWhatIsInTheHitBoxScoresFillsRageAndSounds()
	{
		CalmLevel();
		Input.PressButton("Attack");
		string output = Output(() => Engine.Run(1));
		Assert.Contains("[audio] Player: sfx_punch_soft", output);
		Assert.Equal("Score: 10", Get<Text>("ScoreText").text);
		float rage = ThePlayer.mPlayerCombat.mRageMeter;
		// After one punch, the rage is either 5 × 0.25 = 1.25 or 7.5 × 0.25 = 1.875.
		Assert.Contains(rage, new[] { 5 * 0.25f, 7.5f * 0.25f });
		// The rage bar's x position grows linearly with rage over a range of 15. For example, a
		// rage of 1.25 gives 1300 + 300 × 1.25 / 15 = 1325.
		Assert.Equal(1300 + 300 * rage / 15, Object("RageFill").transform.position.x, 2);
		Assert.InRange(Get<MeshRenderer>("Crate1").material.color.g, 0.9f, 1);
		// The first punch tints the crate but leaves it exactly where it was placed.
		Assert.Equal(new Vector3(0, 0, 1.2f), Object("Crate1").transform.position);

		// Away from the origin, the second punch still launches the crate along the punch.
		ThePlayer.transform.position += new Vector3(20, 0, 0);
		Object("Crate1").transform.position += new Vector3(20, 0, 0);
		Input.PressButton("Attack");
		Engine.Run(1);
		Vector3 launch = Get<Rigidbody>("Crate1").velocity;
		// After being moved 20 units along x, the crate still flies along +z with almost no x
		// speed, so the launch direction does not depend on the distance from the origin.
		Assert.True(Mathf.Abs(launch.x) < 0.01f && launch.z > 3);
	}

	[Fact]
	public void GrabTakesTheNearestPropIntoTheHandAndAttackThrowsIt()
	{
		CalmLevel();
		// At (0.5, 0, 1.5), Crate2 is about 1.58 units away. That is farther than Crate1's 1.2
		// units at (0, 0, 1.2), so the grab must pick Crate1.
		Object("Crate2").transform.position = new Vector3(0.5f, 0, 1.5f);
		Input.PressButton("Grab");
		Engine.Frame();
		GameObject crate = Object("Crate1");
		Assert.Equal("Holder", crate.transform.parent.name);
		Assert.Equal(LayerMask.NameToLayer("PlayerIsHolding"), crate.layer);
		Assert.True(crate.GetComponent<Rigidbody>().isKinematic);

		Input.PressButton("Attack");
		Engine.Frame();
		// An Attack right after the grab does not throw; only the Attack pressed half a second
		// later does.
		Assert.Equal("Holder", crate.transform.parent.name);
		Engine.Run(0.5f);
		Input.PressButton("Attack");
		Engine.Frame();
		Assert.Null(crate.transform.parent);
		Assert.Equal(LayerMask.NameToLayer("DamageableProp"), crate.layer);
		// The throw sets the velocity to exactly 1 up and 10 forward.
		Assert.Equal(new Vector3(0, 1, 10), crate.GetComponent<Rigidbody>().velocity);
		Assert.Equal("Player_Throw", ThePlayer.GetComponent<Animator>().state);
		Engine.Run(1);
		Assert.True(crate.transform.position.z > 5);
	}

	[Fact]
	public void DamageTintsTheObjectLaunchesItAndItsLayerResetsWhenStill()
	{
		CalmLevel();
		var crate = Get<PhysicsDamageObject>("Crate3");
		// The hit comes from one unit behind the crate along forward, with a damage of 10.
		crate.Damage(crate.transform.position - Vector3.forward, 10);
		Material material = Get<MeshRenderer>("Crate3").material;
		Assert.Equal(Color.red, material.color);
		Assert.True(Object("Camera").GetComponent<CameraController>().camShake >= 0.25f);
		Engine.Frame();
		// After one frame, the velocity has already lost one 1/60-second step of gravity, so
		// adding back 9.81 / 60 gives the launch of (0, 5, 5).
		Assert.Equal(new Vector3(0, 5, 5), crate.GetComponent<Rigidbody>().velocity + new Vector3(0, 9.81f / 60, 0));
		Engine.Run(1.5f);
		// After 1.5 seconds, the red tint has faded back to nearly full green.
		Assert.InRange(material.color.g, 0.9f, 1);

		crate.ForceFlying(new Vector3(0, 1, 8));
		crate.ReturnToNormalLayerWhenStill();
		Engine.Run(0.1f);
		// Still moving after 0.1 s, the crate keeps the DamageableProp layer; half a second later
		// it is back on Default.
		Assert.Equal(LayerMask.NameToLayer("DamageableProp"), crate.gameObject.layer);
		Engine.Run(0.5f);
		Assert.Equal(LayerMask.NameToLayer("Default"), crate.gameObject.layer);
	}

	[Fact]
	public void CoworkersTakeTheirModesMaterialsTargetsAndGaits()
	{
		Scenes.Start("Level01");
		Engine.Frame();
		EnemyBehaviour[] coworkers = Coworkers;
		foreach (AIController.AIMode mode in System.Enum.GetValues(typeof(AIController.AIMode)))
			Assert.Contains(coworkers, c => c.mAIController.mState == mode);
		Vector3[] fleeSpots = LevelManager.instance.enemyFleeSpots.Select(s => s.transform.position).ToArray();
		foreach (EnemyBehaviour coworker in coworkers)
		{
			AIController.AIMode mode = coworker.mAIController.mState;
			// Each mode has its own face material: AGGRESSIVE uses NPCFaceMat2, FLEEING uses
			// NPCFaceMat1, and every other mode uses NPCFaceMat3.
			string face = mode == AIController.AIMode.AGGRESSIVE ? "NPCFaceMat2" : mode == AIController.AIMode.FLEEING ? "NPCFaceMat1" : "NPCFaceMat3";
			Assert.Equal(face, coworker.mFace.GetComponent<Renderer>().sharedMaterial.name);
			Assert.StartsWith("NPCHairMat", coworker.mHair.sharedMaterial.name);
			Assert.StartsWith("NPCBodyMat", coworker.GetComponentsInChildren<Renderer>().First(r => r.name == "GeorgeRigScene_Body").sharedMaterial.name);
			Assert.Equal(mode == AIController.AIMode.AGGRESSIVE ? "NPC_Walking" : "NPC_Run", coworker.GetComponent<Animator>().state);
			if (mode == AIController.AIMode.AGGRESSIVE) Assert.Equal(ThePlayer.transform.position, coworker.mAIController.target);
			if (mode == AIController.AIMode.FLEEING) Assert.Contains(coworker.mAIController.target, fleeSpots);
		}
	}

	[Fact]
	public void AnAggressiveCoworkerTacklesAndLatchesOntoThePlayer()
	{
		Scenes.Start("Loading");
		UnityEngine.SceneManagement.SceneManager.LoadScene("Level01");
		Engine.Frame();
		// This ends every coroutine the level manager has running, and then all coworkers but the
		// tackler are destroyed.
		LevelManager.instance.StopAllCoroutines();
		EnemyBehaviour tackler = Coworkers.First(c => c.GetComponent<AIController>().mState == AIController.AIMode.AGGRESSIVE);
		foreach (EnemyBehaviour other in Coworkers.Where(c => c != tackler)) UnityEngine.Object.Destroy(other.gameObject);
		// A coworker 3 units away starts its tackle on the very next frame, moves at speed 5 and
		// is on the DontCollide layer.
		tackler.transform.position = new Vector3(3, 0, 0);
		Engine.Frame();
		Assert.Equal("NPC_Tackle_Jump", tackler.GetComponent<Animator>().state);
		Assert.Equal(LayerMask.NameToLayer("DontCollide"), tackler.gameObject.layer);
		Assert.Equal(5f, tackler.GetComponent<NavMeshAgent>().speed);

		string output = Output(() => Engine.Run(0.5f));
		Assert.Contains("[audio] Player: player_hit_soft", output);
		Assert.Contains("[audio] Coworker(Clone): npc_hard", output);
		// The tackler's arms take two of the player's joints, starting with joint 0, and it goes
		// limp as a ragdoll.
		Assert.Equal(2, ThePlayer.NumAttachedBodies());
		Assert.Equal(tackler.mArmJoints[0].GetComponent<Rigidbody>(), ThePlayer.mJointList[0].connectedBody);
		Assert.False(tackler.GetComponent<Animator>().enabled);
		Assert.False(tackler.GetComponent<Collider>().enabled);
		// Each hit in the tackle scores. The player is hit only once, and 2.5 seconds later the
		// tackler is still latched on.
		Assert.Equal("Score: 80", Get<Text>("ScoreText").text);
		Assert.Equal(1, output.Split("player_hit").Length - 1);
		Engine.Run(2.5f);
		Assert.Equal(2, ThePlayer.NumAttachedBodies());
		Assert.False(tackler.GetComponent<Animator>().enabled);

		// With every joint taken, the next tackler lunges without a joint to aim at and falls once.
		for (int i = 2; i < 6; i++) ThePlayer.mJointList[i].connectedBody = Get<Rigidbody>("Crate" + (i - 1));
		EnemyBehaviour late = StandingCoworker(new Vector3(0, 0, 3));
		late.GetComponent<AIController>().mState = AIController.AIMode.AGGRESSIVE;
		output = Output(() => Engine.Run(0.5f));
		Assert.DoesNotContain("[exception]", output);
		Assert.False(late.GetComponent<Animator>().enabled);
		// With no joint free, the late tackler still hits and sounds once and goes limp, and no
		// exception is logged.
		Assert.Equal(1, output.Split("player_hit").Length - 1);
		Assert.Equal(1, output.Split("npc_hard").Length - 1);
	}

	/// <summary>A passive coworker from the level's own spawn door, standing at the given place.</summary>
	static EnemyBehaviour StandingCoworker(Vector3 at)
	{
		// The coworker is spawned through the level's first spawn door from the level's own enemy
		// prefab. Its position and its AI target are set to the same point, and its mode to
		// PASSIVE.
		var coworker = (EnemyBehaviour)Object("SpawnPointDoor1").GetComponent<SpawnPointDoor>().Spawn(LevelManager.instance.enemyPrefab);
		coworker.transform.position = coworker.GetComponent<AIController>().target = at;
		coworker.GetComponent<AIController>().mState = AIController.AIMode.PASSIVE;
		return coworker;
	}

	[Fact]
	public void PunchesHurtCoworkersAndAPunchDuringTheTackleKills()
	{
		CalmLevel();
		EnemyBehaviour coworker = StandingCoworker(new Vector3(0, 0, 1.5f));
		// The crate is moved out of reach so that the punch lands on the coworker 1.5 units ahead.
		Object("Crate1").transform.position = new Vector3(10, 0, 10);
		Engine.Frame();
		Input.PressButton("Attack");
		string output = Output(() => Engine.Run(0.3f));
		Assert.Contains("[audio] Coworker(Clone): npc_soft", output);
		Assert.StartsWith("NPC_Hit", coworker.GetComponent<Animator>().state);
		// One punched coworker is worth 20 points.
		Assert.Equal("Score: 20", Get<Text>("ScoreText").text);

		coworker.mAIController.mState = AIController.AIMode.AGGRESSIVE;
		Engine.Frame();
		Assert.Equal("NPC_Tackle_Jump", coworker.GetComponent<Animator>().state);
		coworker.Damage(ThePlayer.transform.position, 5);
		Engine.Frame();
		Assert.False(coworker.GetComponent<Animator>().enabled);
		Assert.True(coworker.GetComponent<Rigidbody>().velocity.magnitude > 1);
		// A hit taken during the tackle ragdolls the coworker and scores twice 40, on top of the
		// earlier 20.
		Assert.Equal("Score: " + (20 + 40 * 2), Get<Text>("ScoreText").text);
		Engine.Run(1);
		Assert.Equal(0, ThePlayer.NumAttachedBodies());
	}

	[Fact]
	public void AFastPropSplattersBloodOnACoworker()
	{
		CalmLevel();
		EnemyBehaviour coworker = StandingCoworker(new Vector3(-3, 0, 8));
		Engine.Frame();
		// The crate is thrown 10 units per second along +z with a slight lift, toward the coworker
		// standing at (-3, 0, 8).
		Get<PhysicsDamageObject>("Crate3").ForceFlying(new Vector3(0, 2, 10));
		string output = Output(() => Engine.Run(0.5f));
		Assert.Contains("[audio] Coworker(Clone): npc_soft", output);
		Assert.NotNull(Object("BloodSplatter(Clone)"));
		// The blood appears at the coworker, between z = 7 and z = 8.
		Assert.InRange(Object("BloodSplatter(Clone)").transform.position.z, 7, 8);
		Vector3 launch = coworker.GetComponent<Rigidbody>().velocity;
		Assert.True(Mathf.Abs(launch.x) < 0.01f && launch.z > 3);
	}

	[Fact]
	public void GrabbedCoworkersRagdollAndAKnockedDownOneStandsUpTwoSecondsLaterAndWalksBack()
	{
		CalmLevel();
		EnemyBehaviour grabbed = StandingCoworker(new Vector3(-12, 0, 12));
		var spot = new Vector3(0.4f, 0, 5);
		EnemyBehaviour coworker = StandingCoworker(spot);
		Engine.Frame();
		grabbed.Grab();
		var body = grabbed.GetComponent<Rigidbody>();
		// While grabbed, the body has no gravity and no collisions, but it is not kinematic, so
		// its physics stays active.
		Assert.False(body.useGravity || body.detectCollisions || body.isKinematic);
		Assert.False(grabbed.mArmJoints[0].GetComponent<Rigidbody>().isKinematic);
		Assert.False(grabbed.GetComponent<Animator>().enabled);
		grabbed.Release();
		Assert.True(body.useGravity && body.detectCollisions);

		Input.PressButton("Grab");
		Engine.Run(0.5f);
		// The player grabs, and the throw goes down +z into the coworker standing 5 units ahead.
		Input.PressButton("Attack");
		Engine.Run(0.5f);
		Assert.False(coworker.GetComponent<Animator>().enabled || coworker.GetComponent<Collider>().enabled || coworker.GetComponent<NavMeshAgent>().enabled);
		// The stand-in's bodies do not tip over: it lies as it would have fallen.
		coworker.transform.rotation = Quaternion.Euler(90, 0, 0);
		Engine.Run(1.5f);
		Assert.False(coworker.GetComponent<Animator>().enabled);
		Engine.Run(0.9f);
		Assert.True(coworker.GetComponent<Animator>().enabled && coworker.GetComponent<Collider>().enabled && coworker.GetComponent<NavMeshAgent>().enabled);
		// About two seconds after the knockdown, the coworker's parts are switched back on.
		// Halfway through standing up, its tilt is still between 30 and 60 degrees.
		Assert.InRange(coworker.transform.rotation.eulerAngles.x, 30, 60);
		float away = Vector3.Distance(coworker.transform.position, spot);
		Engine.Run(0.6f);
		Assert.Equal(0f, coworker.transform.rotation.eulerAngles.x);
		Assert.Equal("NPC_Run", coworker.GetComponent<Animator>().state);
		// After standing up, it runs back toward its spot and gets more than a unit closer within
		// 0.6 seconds.
		Assert.True(Vector3.Distance(coworker.transform.position, spot) < away - 1);
	}

	[Fact]
	public void AFullRageMeterRecordsTheScreamFreesTheBodiesAndSetsOffTheShockblast()
	{
		CalmLevel();
		// 88200 mono samples at 44100 Hz make a two-second scream at a constant level of 0.5.
		AudioClip scream = AudioClip.Create("scream", 88200, 1, 44100, false);
		scream.SetData(Enumerable.Repeat(0.5f, 88200).ToArray(), 0);
		Microphone.Plug("Microphone", scream);
		ThePlayer.mJointList[0].connectedBody = Object("Crate4").GetComponent<Rigidbody>();
		// At 14.9 rage, a single punch fills the meter. Moving the player and the crate together
		// by 6 along x keeps the crate within reach.
		ThePlayer.mPlayerCombat.mRageMeter = 14.9f;
		ThePlayer.transform.position += new Vector3(6, 0, 0);
		Object("Crate1").transform.position += new Vector3(6, 0, 0);
		Input.PressButton("Attack");
		Engine.Run(0.5f);
		GameObject shout = UnityEngine.Object.FindObjectOfType<GameUI>().mShoutInfo;
		Assert.True(shout.activeSelf);
		Input.PressButton("Attack");
		// While the shout is being recorded, Attack does not punch, and the latched body stays in
		// place.
		Assert.DoesNotContain("sfx_punch", Output(() => Engine.Run(1.4f)));
		Assert.Equal(1, ThePlayer.NumAttachedBodies());

		Engine.Run(0.4f);
		Assert.False(shout.activeSelf);
		// When the shout ends, every latched body is freed and the blast grows and fades. The
		// blast pushes Crate2 back, and it is gone about 0.9 seconds later.
		Assert.Equal(0, ThePlayer.NumAttachedBodies());
		Transform blast = Object("Blast").transform;
		Assert.True(blast.localScale.x > 1);
		Assert.True(blast.GetComponent<MeshRenderer>().material.color.a < 1);
		Engine.Run(0.4f);
		Assert.True(Object("Crate2").transform.position.x < 3);
		Engine.Run(0.5f);
		Assert.Null(Object("Blast"));
	}

	[Fact]
	public void MoreThanFourLatchedBodiesKillThePlayerZeroTheScoreAndLoadLoading()
	{
		CalmLevel();
		var holder = UnityEngine.Object.FindObjectOfType<PersistentScoreHolder>();
		holder.currentScore = 500;
		Rigidbody arm = new GameObject("Arm", typeof(Rigidbody)).GetComponent<Rigidbody>();
		for (int i = 0; i < 4; i++) ThePlayer.mJointList[i].connectedBody = arm;
		// Four latched bodies are not yet fatal, even when they all share one arm.
		Assert.DoesNotContain("playerGruntDeath", Output(() => Engine.Frame()));
		ThePlayer.mJointList[4].connectedBody = arm;
		string output = Output(() => Engine.Run(1.9f));
		Assert.Equal(1, output.Split("[audio] Player: playerGruntDeath0").Length - 1);
		Assert.Equal(0, holder.currentScore);
		// The death grunt plays once and the score drops to zero, but the level stays loaded for
		// about two seconds before Loading starts.
		Assert.Equal("Level01", Scene);
		Engine.Run(0.2f);
		Assert.Equal("Loading", Scene);
	}

	[Fact]
	public void TheClockCountsDownInMinutesAndPaddedSecondsAndKillsThePlayerAtZero()
	{
		CalmLevel();
		Engine.Run(20);
		// After 20 seconds the clock reads 1:09, and after 60 more it reads 0:09, with the seconds
		// padded to two digits.
		Assert.Equal("1:09", Get<Text>("Clock").text);
		Engine.Run(60);
		Assert.Equal("0:09", Get<Text>("Clock").text);
		Assert.Contains("playerGruntDeath", Output(() => Engine.Run(10)));
		// Within the last ten seconds, the player dies and the clock object is gone.
		Assert.Null(Object("Clock"));
	}

	[Fact]
	public void TheScorePulsesAndIsKeptIntoTheNextLevel()
	{
		CalmLevel();
		Text score = Get<Text>("ScoreText");
		UnityEngine.Object.FindObjectOfType<Scoreboard>().AddScore(ScoreType.HIT_COWORKER);
		Assert.Equal("Score: 20", score.text);
		// Each score change pops the text to 1.5 times its size, and it shrinks back to about 1
		// within a second.
		Assert.Equal(1.5f, score.transform.localScale.x);
		Engine.Run(1);
		Assert.InRange(score.transform.localScale.x, 1, 1.01f);
		Input.PressKey(KeyCode.F7);
		Engine.Run(0.1f);
		Assert.Equal("Level02", Scene);
		UnityEngine.Object.FindObjectOfType<Scoreboard>().AddScore(ScoreType.HIT_OBJECT);
		// Level02 starts from the 20 points scored in Level01, and one hit object adds 10.
		Assert.Equal("Score: 30", Get<Text>("ScoreText").text);
	}

	[Fact]
	public void CollisionsSoundByImpactSpeed()
	{
		CalmLevel();
		// An impact at speed 6 counts as hard for both crates involved.
		string hard = Impact(6);
		Assert.Contains("[audio] Crate3: wood_hard", hard);
		Assert.Contains("[audio] Crate2: wood_hard", hard);
	}

	[Fact]
	public void DoorsOpenWhileACharacterIsInsideAndCloseAfter()
	{
		CalmLevel();
		Transform door1 = Object("Door1").transform, door2 = Object("Door2").transform;
		ThePlayer.transform.position = new Vector3(0, 0, -8);
		Engine.Run(1);
		// With the player at z = -8, the two doors swing open to about 90 and 270 degrees,
		// opposite ways. Once the player is back at the origin, the doors close again.
		Assert.InRange(door1.rotation.eulerAngles.y, 89, 90.1f);
		Assert.InRange(door2.rotation.eulerAngles.y, 269.9f, 271);
		ThePlayer.transform.position = Vector3.zero;
		Engine.Run(1);
		Assert.InRange(door1.rotation.eulerAngles.y, 0, 1);
	}

	[Fact]
	public void TheExitBoxAndF7LoadTheNextLevelAndLevel05WrapsToLevel01()
	{
		CalmLevel();
		// Standing at z = 20 puts the player in the exit box, which loads the next level within
		// 0.1 seconds.
		ThePlayer.transform.position = new Vector3(0, 0, 20);
		Engine.Run(0.1f);
		Assert.Equal("Level02", Scene);
		Input.PressKey(KeyCode.F7);
		Engine.Run(0.1f);
		Assert.Equal("Level03", Scene);
		CalmLevel("Level05");
		Input.PressKey(KeyCode.F7);
		// F7 in Level05 wraps around to Level01.
		Engine.Run(0.1f);
		Assert.Equal("Level01", Scene);
	}

	[Fact]
	public void KeptObjectsOutliveTheIntroAndTheShadowStaysFlatAbove()
	{
		Scenes.Start("Intro");
		UnityEngine.SceneManagement.SceneManager.LoadScene("Level01");
		Engine.Frame();
		// The intro's own objects are gone after the load, while the kept ones survive.
		Assert.Null(Object("Emoji"));
		Assert.NotNull(Object("Music"));
		Assert.NotNull(Object("AndroidUI"));
		Assert.NotNull(Object("PersistentScoreHolder"));
		Assert.Equal(ThePlayer.GetComponent<Animator>(), ThePlayer.GetComponent<HumanoidAnimator>().mAnimator);

		Input.SetAxis("Horizontal", 1);
		Engine.Run(0.5f);
		Transform shadow = Object("ShadowProjector").transform;
		Assert.Equal(ThePlayer.transform.position.x, shadow.position.x, 3);
		// Only y and z are compared, by fixing x on both sides: the shadow hangs at a height of
		// 1.5 with z = 0 and points straight down.
		Assert.Equal(new Vector3(1.5f, 1.5f, 0), new Vector3(1.5f, shadow.position.y, shadow.position.z));
		Assert.InRange(ThePlayer.transform.rotation.eulerAngles.y, 80, 90);
		Assert.Equal(new Vector3(0, -1, 0), shadow.forward);
	}

	[Fact]
	public void TheHitBoxTracksWhatEntersAndLeavesItAndTheJointsFillInOrder()
	{
		CalmLevel();
		PlayerCombat combat = ThePlayer.mPlayerCombat;
		Collider crate = Get<Collider>("Crate1");
		Assert.True(combat.IsIntersecting(crate));
		// The hit box lists only colliders of objects that have the asked-for component type.
		Assert.Equal(new[] { crate }, combat.ListIntersectedObjectsOfType(typeof(PhysicsDamageObject)));
		crate.transform.position = new Vector3(10, 0, 10);
		Engine.Frame();
		Assert.False(combat.IsIntersecting(crate));

		Rigidbody body = crate.GetComponent<Rigidbody>();
		Assert.Equal(ThePlayer.mJointList[0], ThePlayer.GetRandomAttachableJoint());
		ThePlayer.mJointList[0].connectedBody = body;
		ThePlayer.mJointList[2].connectedBody = body;
		// The attachable joint is the lowest free one. With joints 0 and 2 taken, that is joint 1.
		// One body on two joints counts as two attached bodies.
		Assert.Equal(ThePlayer.mJointList[1], ThePlayer.GetRandomAttachableJoint());
		Assert.Equal(2, ThePlayer.NumAttachedBodies());
		ThePlayer.ReleaseAllAttachedBodies();
		Assert.Equal(0, ThePlayer.NumAttachedBodies());
	}
}
