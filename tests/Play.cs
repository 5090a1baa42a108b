using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Engine state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes as the host does: frames of 1/60 s, handlers as buttons call them.</summary>
static class Play {
	public static void Load(string mode, int scene, int seed = 7) {
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		Input.acceleration = new Vector3();
		UnityEngine.Random.InitState(seed);
		VehicleSelectController.SELECTED_VEHICLE_INDEX = 0;
		GameController.GAME_OVER_COUNT = 0;
		TrafficGenerator.IsTwoWay = false;
		AmbientController.IS_NIGHT = false;
		Scenes.Register(mode);
		SceneManager.LoadScene(scene);
		Engine.Frame(1f / 60);
	}

	public static void Wait(float seconds) {
		for (int i = (int)Math.Round(seconds * 60); i > 0; i--) {
			Engine.Frame(1f / 60);
		}
	}

	/// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
	public static void Until(Func<bool> condition, float seconds = 60) {
		for (int i = (int)(seconds * 60); i > 0 && !condition(); i--) {
			Engine.Frame(1f / 60);
		}
		Assert.True(condition());
	}

	public static T Find<T>() {
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault();
	}

	public static T[] All<T>() {
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	public static GameController Game { get { return Find<GameController>(); } }
	public static CarController Car { get { return Game.carController; } }

	/// <summary>Loads the game scene with the traffic generator switched off.</summary>
	public static void LoadWithoutTraffic(string mode, int seed = 7) {
		Load(mode, 2, seed);
		Game.trafficGenerator.maxActiveVehicles = -1;
		Engine.Frame(1f / 60);
	}
}
