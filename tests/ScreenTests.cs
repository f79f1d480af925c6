/*
 * Starts each pre-level scene on its own and advances the Engine clock to check when it hands over
 * to the next scene and what its objects do on the way. The tests cover the timed switches, the
 * UFO's slide, the title logo, the camera pan and truck, the intro emoji fades, and the loading
 * screen waiting for Attack.
 */
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The screens before the levels.</summary>
public class ScreenTests
{
	[Fact]
	public void InstructionsLoadStudioScreenAfterFiveSeconds()
	{
		Scenes.Start("Instructions");
		// The switch must fall between 4.9 and 5.1 seconds.
		Engine.Run(4.9f);
		Assert.Equal("Instructions", Scene);
		Engine.Run(0.2f);
		Assert.Equal("StudioScreen", Scene);
	}

	[Fact]
	public void UfoSlidesLeftStopsAndTitleScreenFollowsTwoSecondsLater()
	{
		Scenes.Start("StudioScreen");
		// The UFO's x is already settled at 1.2 seconds and unchanged at 2.8, and the title screen
		// is up by 3.1.
		Engine.Run(1.2f);
		Assert.Equal(-5208f, Object("UFO").transform.position.x);
		Engine.Run(1.6f);
		Assert.Equal(-5208f, Object("UFO").transform.position.x);
		Engine.Run(0.3f);
		Assert.Equal("TitleScreen", Scene);
	}

	[Fact]
	public void TitleScreenDropsLogoPansDownDrivesTruckOffThenLoadsIntro()
	{
		Scenes.Start("TitleScreen");
		// The logo must land exactly once in the first four seconds, and a PressA scale other than
		// one shows it is tweening.
		string landing = Output(() => Engine.Run(4));
		Assert.Equal(1, landing.Split("[audio] GameLogo: logo_land").Length - 1);
		Assert.True(Object("GameLogo").transform.position.y <= Screen.height / 2 + 15);
		Assert.NotEqual(Vector3.one, Object("PressA").transform.localScale);
		float cloud = Object("Cloud2").transform.position.x;

		// One second after a click, logo and prompt are gone, the camera has moved down, the truck
		// is right of zero and the cloud has moved right.
		Input.Click();
		string pressed = Output(() => Engine.Run(1));
		Assert.Contains("[audio] StartGame: click", pressed);
		Assert.Contains("[audio] One shot audio: truck_start", pressed);
		Assert.Null(Object("GameLogo"));
		Assert.Null(Object("PressA"));
		Assert.True(Object("Main Camera").transform.position.y <= -4.4f);
		Assert.True(Object("SemiTruck").transform.position.x > 0);
		Assert.True(Object("Cloud2").transform.position.x > cloud);

		Engine.Run(5.1f);
		Assert.Equal("Intro", Scene);
	}

	[Fact]
	public void IntroShowsTheEmojiSequenceThenTheTruckLeavesForLevel01()
	{
		// Emoji1 starts transparent and is opaque with the sting by 15.1 seconds. By 40.1 Emoji6
		// has faded and the truck is left of zero, and Level01 follows by 52.7.
		Scenes.Start("Intro");
		Assert.Equal(0f, Get<SpriteRenderer>("Emoji1").color.a);
		Assert.Contains("[audio] Emoji: intro_sting", Output(() => Engine.Run(15.1f)));
		Assert.Equal(1f, Get<SpriteRenderer>("Emoji1").color.a);
		Engine.Run(25);
		Assert.Equal(0f, Get<SpriteRenderer>("Emoji6").color.a);
		Assert.True(Object("SemiTruck").transform.position.x < 0);
		Engine.Run(12.6f);
		Assert.Equal("Level01", Scene);
	}

	[Fact]
	public void LoadingWaitsThenAttackLoadsLevel01WhileTheIconsTween()
	{
		Scenes.Start("Loading");
		// After 12.1 seconds the scene still waits while the icon turns and the prompt scales, and
		// Attack then loads Level01 within 0.1 seconds.
		Engine.Run(12.1f);
		Assert.Equal("Loading", Scene);
		Assert.NotEqual(0f, Object("LoadingIcon").transform.rotation.eulerAngles.z);
		Assert.NotEqual(Vector3.one, Object("PressA").transform.localScale);
		Input.PressButton("Attack");
		Engine.Run(0.1f);
		Assert.Equal("Level01", Scene);
	}
}
