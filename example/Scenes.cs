// The host's scenes, built in code as the editor would have saved them. Art is absent: empty
// objects and named AudioClips stand in for it.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes {
	public static readonly string[] Modes = { "racer", "race", "police", "shooter" };

	// The garage's cars, in garage order; the game has one player car for each.
	static readonly string[] carIds = { "patrol", "interceptor", "muscle" };
	static readonly int[] carPrices = { 0, 500, 2000 };

	/// <summary>Scene 0 the menu, 1 the garage, 2 the game of the mode.</summary>
	public static void Register(string mode) {
		SceneManager.sceneBuilders.Clear();
		SceneManager.sceneBuilders.Add(Menu);
		SceneManager.sceneBuilders.Add(Garage);
		SceneManager.sceneBuilders.Add(() => Game(mode));
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		var gameObject = new GameObject(name);
		gameObject.transform.parent = parent;
		gameObject.transform.localPosition = new Vector3(x, y, z);
		return gameObject;
	}

	static T Make<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component {
		return Make(name, parent, x, y, z).AddComponent<T>();
	}

	static Text Label(string name, Transform parent = null, bool active = true) {
		Text label = Make<Text>(name, parent);
		label.gameObject.SetActive(active);
		return label;
	}

	static GameObject Panel(string name, bool active, params string[] buttons) {
		GameObject panel = Make(name);
		foreach (string button in buttons) {
			Make<Button>(button, panel.transform);
		}
		panel.SetActive(active);
		return panel;
	}

	static void Menu() {
		GameObject route = Make("route", null, 0, 5, 0);
		route.AddComponent<WaypointCam>();
		Make("waypoint1", route.transform, 0, 0, 60);
		Make("waypoint2", route.transform, 60, 0, 60);
		Make("waypoint3", route.transform, 60, 0, 0);
		Make<FlyCam>("menuCamera", null, 0, 5, -30);
	}

	static void Garage() {
		PoliceCarSelectController garage = Make<PoliceCarSelectController>("garage");
		garage.itemsHolder = Make("itemsHolder").transform;
		for (int i = 0; i < carIds.Length; i++) {
			VehicleInfo info = Make<VehicleInfo>(carIds[i], garage.itemsHolder);
			info.id = carIds[i];
			info.price = carPrices[i];
			info.isUnlocked = i == 0;
			info.gameObject.AddComponent<ItemRotator>();
			info.gameObject.SetActive(i == 0);
		}
		garage.lblCost = Label("lblCost");
		garage.lblMoney = Label("lblMoney");
		garage.imgLockpad = Make<Image>("imgLockpad").gameObject;
		garage.btnBuy = Make<Button>("btnBuy").gameObject;
		garage.btnNext = Make<Button>("btnNext").gameObject;
		Panel("itemButtons", true, "btnPreviousItem", "btnNextItem", "btnBack");
		garage.dialogPurchase = Panel("dialogPurchase", true, "btnOk");
		garage.dialogPurchase.AddComponent<Fader>();
		garage.lblPurchaseMessage = Label("lblPurchaseMessage", garage.dialogPurchase.transform);
		garage.dialogLoading = Label("lblLoading").gameObject;
		garage.dialogLoading.GetComponent<Text>().text = "Loading...";
	}

	static void Game(string mode) {
		bool race = mode == "race", police = mode == "police" || mode == "shooter";

		Make<ParticleSystem>("impactEmitter");
		// Sparks fly up, so they hit nothing.
		Make<ParticleSystem>("hitEmitter").transform.rotation = Quaternion.Euler(-90, 0, 0);
		Make<AudioSource>("audio");
		Make<Light>("light").gameObject.AddComponent<AmbientController>();

		GameObject game = Make("game");
		UIController ui = game.AddComponent<UIController>();
		GameController gameController = game.AddComponent<GameController>();
		gameController.cameraController = Make<CameraController1>("camera");
		gameController.musicController = Make<InGameMusicController>("music");
		gameController.musicController.inGameMusic = new AudioClip("inGameMusic");

		gameController.terrainController = Make<TerrainController>("terrain");
		gameController.terrainController.terrainParts = new TerrainPart[3];
		for (int i = 0; i < 3; i++) {
			TerrainPart part = Make<TerrainPart>("terrainPart" + i, gameController.terrainController.transform, 0, 0, i * 100);
			part.startPoint = Make("startPoint", part.transform);
			part.endPoint = Make("endPoint", part.transform, 0, 0, 100);
			gameController.terrainController.terrainParts[i] = part;
		}

		TrafficGenerator traffic = gameController.trafficGenerator = Make<TrafficGenerator>("traffic");
		traffic.criminalCars = police;
		traffic.vehicles = new TrafficVehicleController[6];
		traffic.totalVehiclesCount = traffic.vehicles.Length;
		for (int i = 0; i < traffic.vehicles.Length; i++) {
			GameObject car = Make("trafficCar" + i, traffic.transform);
			car.tag = TrafficVehicleController.TAG;
			Box(car).isTrigger = true;
			traffic.vehicles[i] = car.AddComponent<TrafficVehicleController>();
			car.AddComponent<CriminalController>();
			car.AddComponent<CriminalDamageController>();
			Make("criminalMark", car.transform).SetActive(false);
			Make<Image>("healthBar", Make("Canvas", car.transform).transform);
			car.SetActive(false);
		}

		ui.lblSpeed = Label("lblSpeed");
		ui.lblMoney = Label("lblMoney");
		ui.lblKillsCount = Label("lblKillsCount");
		ui.lblMessage = Label("lblMessage", null, false);
		ui.btnPause = Make<Button>("btnPause");
		Panel("drivingButtons", true, "btnGas", "btnBrake", "btnLeft", "btnRight", "btnNitro", "btnHeadlights");
		ui.initialPanel = Panel("initialPanel", police, "btnStartChase");
		ui.startMenu = Panel("startMenu", false, "btnStart");
		ui.pauseMenu = Panel("pauseMenu", false, "btnResume", "btnQuit");
		ui.gameOverMenu = Panel("gameOverMenu", false);
		ui.lblGameOverTitle = Label("lblGameOverTitle", ui.gameOverMenu.transform);
		ui.lblGameOverResult = Label("lblGameOverResult", ui.gameOverMenu.transform);
		ui.gameOverButtons = Make<Button>("btnQuit", ui.gameOverMenu.transform).gameObject;

		GameObject prefabs = Make("prefabs");
		prefabs.SetActive(false);
		Transform[] playerCars = carIds.Select(id => PlayerCar(id, prefabs.transform, mode)).ToArray();
		if (police) {
			game.AddComponent<UIPoliceController>();
			game.AddComponent<PoliceGameController>().playerCars = playerCars;
			Make<Button>("btnSiren");
		} else if (race) {
			RacerGameController racer = game.AddComponent<RacerGameController>();
			racer.playerCars = playerCars;
			RacerGame(racer, ui, prefabs.transform);
		} else {
			game.AddComponent<RacerGameControllerNoOpponent>().playerCars = playerCars;
		}
		if (mode == "shooter") {
			ShooterGameController shooter = game.AddComponent<ShooterGameController>();
			shooter.weapons = new Transform[] { Make("machineGun", prefabs.transform).transform };
			shooter.weaponSounds = new AudioClip[] { new AudioClip("machineGun") };
			game.GetComponent<UIShooterController>().healthBar = Make<Slider>("healthBar");
			Make<Button>("btnFire");
		}
	}

	static void RacerGame(RacerGameController racer, UIController ui, Transform prefabs) {
		racer.countdownPanel = Make("countdownPanel");
		racer.lblTitle = Label("lblTitle", racer.countdownPanel.transform);
		racer.lblCountDown = Label("lblCountDown", racer.countdownPanel.transform);
		racer.countdownPanel.SetActive(false);
		racer.lblGiveUpMessage = Label("lblGiveUpMessage", ui.gameOverMenu.transform, false);
		racer.lblPauseGiveUpMessage = Label("lblPauseGiveUpMessage", ui.pauseMenu.transform, false);
		racer.raceFinishedDialog = Panel("raceFinishedDialog", true, "btnContinue");
		racer.lblRaceFinishedTitle = Label("lblRaceFinishedTitle", racer.raceFinishedDialog.transform);
		racer.lblRaceFinishedResult = Label("lblRaceFinishedResult", racer.raceFinishedDialog.transform);
		racer.raceFinishedDialog.SetActive(false);

		LevelIndicatorsController indicators = racer.gameObject.AddComponent<LevelIndicatorsController>();
		indicators.levelStartPoint = Make("levelStart").transform;
		indicators.levelEndPoint = Make("levelEnd", null, 0, 0, 500).transform;
		indicators.playerProgress = Make<Slider>("playerProgress");
		indicators.comPlayerProgress = Make<Slider>("comPlayerProgress");

		racer.comCars = new AIController[] { Opponent("opponent", prefabs), Opponent("rival", prefabs) };
	}

	static AIController Opponent(string name, Transform prefabs) {
		GameObject opponent = Car(name, prefabs, -1.2f);
		AIController ai = opponent.AddComponent<AIController>();
		ai.frontLeftRadar = Make("frontLeftRadar", opponent.transform, -0.8f, 0.5f, 3).transform;
		ai.frontRightRadar = Make("frontRightRadar", opponent.transform, 0.8f, 0.5f, 3).transform;
		return ai;
	}

	static BoxCollider Box(GameObject car) {
		BoxCollider box = car.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.25f, 0);
		box.size = new Vector3(1.8f, 1.5f, 4);
		return box;
	}

	// A car with every child that CarController's Awake looks up.
	static GameObject Car(string name, Transform parent, float x) {
		GameObject car = Make(name, parent, x);
		Box(car);
		CarController carController = car.AddComponent<CarController>();
		carController.gearRatio = new float[] { 10, 18, 26, 34 };
		carController.roadLeftX = -4.2f;
		carController.roadRightX = 4.2f;
		Make("cameraTrack", car.transform, 0, 3, -7);
		Make<TrailRenderer>("rightSkid", car.transform);
		Make<TrailRenderer>("leftSkid", car.transform);
		foreach (string wheel in new[] { "WFL", "WFR", "WBL", "WBR" }) {
			Make(wheel, car.transform);
		}
		Make<AudioSource>("engineAudio", car.transform).clip = new AudioClip("engine");
		Make<AudioSource>("effectsAudio", car.transform);
		Make<Light>("headlights", car.transform);
		return car;
	}

	static Transform PlayerCar(string id, Transform parent, string mode) {
		GameObject car = Car(id, parent, 1.2f);
		car.AddComponent<VehicleInfo>().id = id;
		if (mode == "racer" || mode == "race") {
			car.AddComponent<RacerController>();
			return car.transform;
		}
		car.AddComponent<PoliceController>();
		Make<Light>("redLight", car.transform);
		Make<Light>("blueLight", car.transform);
		Make<AudioSource>("policeSirenAudio", car.transform).clip = new AudioClip("siren");
		if (mode == "shooter") {
			car.AddComponent<ShooterController>();
			Make("shootingPoint", car.transform, 0, 0.5f, 2.5f);
			Make<ParticleSystem>("bulletsEmitter", car.transform);
			Make<AudioSource>("firingAudio", car.transform).clip = new AudioClip("machineGun");
		}
		return car.transform;
	}
}
