using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one per process: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the start does: a scene of the build list, input, frames, and what the game shows.</summary>
static class Play
{
	public static string Scene => SceneManager.GetActiveScene().name;
	public static GameObject Object(string name) => GameObject.Find(name);
	public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

	/// <summary>What the game wrote to the console (logs, sounds, scene loads) while it ran.</summary>
	public static string Output(Action run)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { run(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	/// <summary>A level entered from Loading, which keeps the score holder, with no coworkers in it.</summary>
	public static void CalmLevel(string scene = "Level01")
	{
		Scenes.Start("Loading");
		SceneManager.LoadScene(scene);
		Engine.Frame();
		LevelManager.instance.StopAllCoroutines();
		foreach (EnemyBehaviour enemy in UnityEngine.Object.FindObjectsOfType<EnemyBehaviour>()) UnityEngine.Object.Destroy(enemy.gameObject);
		Engine.Frame();
	}

	/// <summary>Crate3 flies sideways into Crate2 at the given speed; what the game wrote meanwhile.</summary>
	public static string Impact(float speed)
	{
		Object("Crate3").transform.position = new Vector3(1.95f, 0.5f, 3);
		Get<PhysicsDamageObject>("Crate3").ForceFlying(new Vector3(speed, 0, 0));
		return Output(() => Engine.Run(0.2f));
	}
}
