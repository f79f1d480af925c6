/*
 * Drives a level through the Play helpers and the Engine clock to check crate damage and
 * launching, combo scoring, the punch queue, collision sound choice, and that bad or empty input
 * leaves play running. Each test starts from CalmLevel, then feeds damage, button presses or
 * impacts, advances time in seconds and asserts on physics, HUD text, component state or captured
 * output.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>The rules that play in a level rests on, and the harmless mistakes they allow.</summary>
public class RuleTests
{
	[Fact]
	public void DamageAddsUpWithinTheWindowAndLaunchesAtTheThreshold()
	{
		CalmLevel();
		var crate = Get<PhysicsDamageObject>("Crate3");
		var body = crate.GetComponent<Rigidbody>();
		Vector3 from = crate.transform.position - Vector3.forward;
		// Hits of 4 at 0, 1 and 4.5 seconds still leave the crate at rest.
		crate.Damage(from, 4);
		Engine.Run(1);
		crate.Damage(from, 4);
		Engine.Run(3.5f);
		crate.Damage(from, 4);
		Engine.Frame();
		Assert.Equal(Vector3.zero, body.velocity);
		// Two hits of 1 in the same frame on top of that launch it upward faster than 4.
		crate.Damage(from, 1);
		crate.Damage(from, 1);
		Engine.Frame();
		Assert.True(body.velocity.y > 4);
		Engine.Run(1.5f);
		// A lone 9 landing 1.5 seconds after the launch leaves the crate at rest again.
		crate.Damage(from, 9);
		Engine.Frame();
		Assert.Equal(Vector3.zero, body.velocity);
	}

	[Fact]
	public void KillsRaiseTheComboMultiplierUntilItLapsesAndEachTypeScoresItsPoints()
	{
		CalmLevel();
		var board = Object("HUD").GetComponent<Scoreboard>();
		Text score = Get<Text>("ScoreText"), multiplier = Get<Text>("MultiplierText");
		// The first kill shows 80 and raises the multiplier to 2, and a second kill 3.5 seconds
		// later adds 120 and raises it to 3.
		board.AddScore(ScoreType.KILL_COWORKER);
		Assert.Equal(("Score: 80", "Multiplier: 2"), (score.text, multiplier.text));
		Engine.Run(3.5f);
		board.AddScore(ScoreType.KILL_COWORKER);
		Assert.Equal(("Score: 200", "Multiplier: 3"), (score.text, multiplier.text));
		// The multiplier still reads 3 after 3.5 quiet seconds and has dropped to 1 one second
		// later.
		Engine.Run(3.5f);
		Assert.Equal("Multiplier: 3", multiplier.text);
		Engine.Run(1);
		Assert.Equal("Multiplier: 1", multiplier.text);
		// Throw, destroy and hit together add 65 to the 200.
		board.AddScore(ScoreType.THROW_OBJECT);
		board.AddScore(ScoreType.DESTROY_OBJECT);
		board.AddScore(ScoreType.HIT_OBJECT);
		Assert.Equal("Score: 265", score.text);
	}

	[Fact]
	public void TheAttackQueueHoldsTwoPunchesBesidesTheOnePlaying()
	{
		CalmLevel();
		PlayerCombat combat = LevelManager.GetPlayer().mPlayerCombat;
		string output = Output(() =>
		{
			// Four presses one frame apart give one punch playing and two waiting, so the fourth
			// is dropped and three punch sounds play in all.
			for (int i = 0; i < 4; i++)
			{
				Input.PressButton("Attack");
				Engine.Frame();
			}
			Assert.Equal(2, combat.mAttackQueue.Count);
			Engine.Run(2.5f);
		});
		Assert.Equal(3, output.Split("sfx_punch").Length - 1);
		Assert.Empty(combat.mAttackQueue);
	}

	[Fact]
	public void CollisionSoundsGoSoftBelowFourFallBackAndFallSilentAtOneAndAHalf()
	{
		CalmLevel();
		// An impact of 3 plays the soft wood sound, and an impact of 1 plays nothing. An impact of
		// 6 with the hard list emptied falls back to soft.
		Assert.Contains("[audio] Crate3: wood_soft", Impact(3));
		CalmLevel();
		Assert.DoesNotContain("Crate3", Impact(1));
		CalmLevel();
		LevelManager.instance.GetComponent<SoundManager>().sounds["wood"].hardSounds.Clear();
		Assert.Contains("[audio] Crate3: wood_soft", Impact(6));
	}

	[Fact]
	public void AnUnknownSoundTypeAGrabWithNothingInReachAndNoMicrophoneDoNoHarm()
	{
		CalmLevel();
		Assert.Null(LevelManager.instance.GetComponent<SoundManager>().GetRandomSound("glass", true));
		Get<PhysicsSound>("Crate3").soundType = "glass";
		string output = Impact(6);
		Assert.DoesNotContain("Crate3", output);

		// With the crate moved out of reach, Grab parents nothing and the player stays idle.
		GameObject crate = Object("Crate1");
		crate.transform.position = new Vector3(10, 0, -10);
		Input.PressButton("Grab");
		output += Output(() => Engine.Run(0.5f));
		Assert.Null(crate.transform.parent);
		Assert.Equal("Player_Idle", LevelManager.GetPlayer().GetComponent<Animator>().state);

		crate.transform.position = new Vector3(0, 0, 1.2f);
		// With the meter at 14.9, an attack empties it and hides the shout hint. The next attack
		// still punches, and no Blast appears.
		LevelManager.GetPlayer().mPlayerCombat.mRageMeter = 14.9f;
		Input.PressButton("Attack");
		output += Output(() => Engine.Run(1));
		Assert.Equal(0, LevelManager.GetPlayer().mPlayerCombat.mRageMeter);
		Assert.False(Object("HUD").GetComponent<GameUI>().mShoutInfo.activeSelf);
		Input.PressButton("Attack");
		Assert.Contains("sfx_punch", Output(() => Engine.Run(1)));
		Assert.Null(Object("Blast"));
		// Output from all three steps is gathered here, so none of them may have logged an
		// exception.
		Assert.DoesNotContain("[exception]", output);
	}
}
