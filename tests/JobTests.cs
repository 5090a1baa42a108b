/*
 * Plays each game mode through as a player would, using Play. Each test starts with Load or
 * LoadWithoutTraffic, which wipes PlayerPrefs, reseeds the random generator and resets the statics
 * it lists, so prefs and those statics do not carry over from an earlier test. The test then calls
 * UI handlers as button presses, advances time in frames of 1/60 s with Wait, or polls with Until,
 * which fails the test if its condition never holds. Going by what the tests find there, scene 0
 * is the menu, scene 1 the garage and scene 2 the game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job, played through the scenes as a player would.
public class JobTests {
	[Fact]
	public void GarageRefusesThenBuysAndNextLoadsTheChosenCar() {
		Play.Load("police", 1);
		Play.Wait(0.1f);
		var garage = Play.Find<PoliceCarSelectController>();
		// From index 0 this moves to the second car, index 1, which the checks below show is
		// locked and costs more than the wiped starting money.
		garage.OnNextItemClicked();

		garage.OnBuyClicked();
		Assert.Equal("Not enough money!", garage.lblPurchaseMessage.text);
		Assert.False(garage.GetSelectedItemInfo().isUnlocked);
		Assert.True(garage.imgLockpad.activeSelf);

		garage.OnOkClicked();
		// With 700 the purchase leaves 200, so this car costs 500. Unlocking also brings up the
		// Next button, and the money label shows the new balance with a dollar sign.
		PrefsHelper.SetMoney(700);
		garage.OnBuyClicked();
		Assert.Equal("Vehicle unlocked!", garage.lblPurchaseMessage.text);
		Assert.True(garage.btnNext.activeSelf);
		Assert.Equal(200, PrefsHelper.GetMoney());
		Assert.Equal("$200", garage.lblMoney.text);

		garage.OnNextClicked();
		// Next loads the game scene. Until allows up to 2 s of frames for the level switch.
		Play.Until(() => Application.loadedLevel == 2, 2);
		// The spawned car carries the bought car's name, so the choice made in the garage survives
		// the scene load.
		Assert.Equal("interceptor", Play.Car.gameObject.name);
	}

	[Fact]
	public void EndlessRaceBanksMoneyFromDistanceWhenTheCarCrashes() {
		Play.Load("racer", 2);
		Play.Wait(0.1f);
		// The game holds on the start menu until the resume handler is called.
		Assert.True(Play.Game.uiController.startMenu.activeSelf);
		Play.Find<UIController>().OnResumeClicked();
		Play.Find<UIController>().OnGasPressed();
		AudioSource music = Play.Game.musicController.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("inGameMusic", music.clip.name);

		// After gas is pressed, the test waits up to the default 60 s for the traffic to end the
		// run.
		Play.Until(() => Play.Game.state == GameController.State.GAME_OVER);
		// The amount earned must be positive, banked in prefs and shown as "$" plus the amount. No
		// car was destroyed, so the result reads 0 cars.
		int money = Play.Find<ScoreController>().money;
		Assert.True(money > 0);
		Assert.Equal("$" + money, Play.Game.uiController.lblMoney.text);
		Assert.Equal(money, PrefsHelper.GetMoney());
		Assert.Equal("Crashed", Play.Game.uiController.lblGameOverTitle.text);
		Assert.Equal("Crashed 0 cars!", Play.Game.uiController.lblGameOverResult.text);
		Assert.True(Play.Game.uiController.gameOverButtons.activeInHierarchy);
	}

	[Fact]
	public void DrivingButtonsAndTiltMoveTheCar() {
		// With no traffic, nothing can crash the car while its speeds are measured.
		Play.LoadWithoutTraffic("racer");
		var ui = Play.Find<UIController>();
		ui.OnResumeClicked();

		ui.OnGasPressed();
		Play.Wait(2);
		// Two seconds of gas (120 frames) must pass 10. Half a second of brake (30 frames) must
		// cut the speed by more than 2.
		float fast = Play.Car.currentSpeed;
		Assert.True(fast > 10);
		ui.OnBrakePressed();
		Play.Wait(0.5f);
		Assert.True(Play.Car.currentSpeed < fast - 2);

		// Tilting right through acceleration.x must leave the car exactly on the right road edge
		// and touching the fence after 2 s.
		Input.acceleration = new Vector3(0.5f, 0, 0);
		Play.Wait(2);
		Assert.Equal(Play.Car.roadRightX, Play.Car.transform.position.x);
		Assert.True(Play.Car.isTouchingFence);
		Input.acceleration = new Vector3();
		// The camera is expected to sit exactly on the point the car reports for it.
		Assert.Equal(Play.Car.GetCameraTrackPosition(), Play.Game.cameraController.transform.position);

		ui.OnGasPressed();
		ui.OnNitroClicked();
		Play.Wait(1);
		// With nitro, GetCurrentSpeed must exceed the base currentSpeed by more than 2, and one
		// second of use must drain the nitro level below half.
		Assert.True(Play.Car.GetCurrentSpeed() > Play.Car.currentSpeed + 2);
		Assert.True(Play.Car.GetNitroLevel() < 0.5f);

		// Each click toggles the headlights child, so two clicks leave it off again.
		ui.OnHeadlightsClicked();
		Assert.True(Play.Car.transform.FindChild("headlights").gameObject.activeSelf);
		ui.OnHeadlightsClicked();
		Assert.False(Play.Car.transform.FindChild("headlights").gameObject.activeSelf);
	}

	[Fact]
	public void RaceCountsDownAndTheFirstAtTheFinishWins() {
		Play.LoadWithoutTraffic("race");
		var race = Play.Find<RacerGameController>();
		// At load the countdown shows 3 and input is locked. Wait(3.05) runs round(3.05 × 60) =
		// 183 frames, after which it must read GO! with control handed back.
		Assert.Equal("3", race.lblCountDown.text);
		Assert.True(Play.Car.disableUserControl);
		Play.Wait(3.05f);
		Assert.Equal("GO!", race.lblCountDown.text);
		Assert.False(Play.Car.disableUserControl);

		// While paused, neither the player's z nor the opponent's z may change over a whole
		// second.
		race.OnPauseClicked();
		float player = Play.Car.transform.position.z, opponent = race.comController.transform.position.z;
		Play.Wait(1);
		Assert.Equal(player, Play.Car.transform.position.z);
		Assert.Equal(opponent, race.comController.transform.position.z);
		race.OnResumeClicked();

		Play.Find<UIController>().OnGasPressed();
		Play.Find<UIController>().OnNitroClicked();
		// With gas and nitro the player must reach the finish first within 60 s. Starting from
		// wiped prefs, the +$200 prize leaves exactly 200.
		Play.Until(() => race.raceFinishedDialog.activeSelf);
		Assert.Equal("YOU WIN!", race.lblRaceFinishedTitle.text);
		Assert.Equal("+$200", race.lblRaceFinishedResult.text);
		Assert.Equal(200, PrefsHelper.GetMoney());
	}

	[Fact]
	public void RaceIsLostWhenTheOpponentFinishesFirst() {
		// With this seed the race picks the last of the example's two opponent cars.
		Play.LoadWithoutTraffic("race", 3);
		var race = Play.Find<RacerGameController>();
		Assert.Equal("rival", race.comController.gameObject.name);
		// The player never presses gas, so the opponent finishes first; up to 120 s are allowed.
		// The result shows -$100, yet the money from wiped prefs stays 0.
		Play.Until(() => race.raceFinishedDialog.activeSelf, 120);
		Assert.Equal("YOU LOSE!", race.lblRaceFinishedTitle.text);
		Assert.Equal("-$100", race.lblRaceFinishedResult.text);
		Assert.Equal(0, PrefsHelper.GetMoney());
	}

	[Fact]
	public void PoliceRamCriminalsForMoneyAndKillsUntilACivilianIsHit() {
		Play.Load("police", 2);
		// Set right after Load so that, as RuleTests checks, cars spawned from here on are all
		// criminals.
		Play.Game.trafficGenerator.criminalCarsQuota = 100;
		Play.Wait(0.1f);
		Play.Find<PoliceGameController>().OnGameStartClicked();
		Assert.False(Play.Game.uiController.initialPanel.activeSelf);
		Play.Find<UIController>().OnGasPressed();
		Play.Find<UIPoliceController>().OnSirenClicked();
		Assert.True(Play.Car.transform.FindChild("policeSirenAudio").GetComponent<AudioSource>().isPlaying);

		// On each polled frame, ahead takes the nearest car in front within 1.8 of the player's x.
		// The ?? keeps the previous pick once none is found, so after the ram it still names the
		// rammed car.
		TrafficVehicleController ahead = null;
		Play.Until(() => {
			ahead = Play.All<TrafficVehicleController>().Where(v => Mathf.Abs(v.transform.position.x - Play.Car.transform.position.x) < 1.8f && v.transform.position.z > Play.Car.transform.position.z)
				.OrderBy(v => v.transform.position.z).FirstOrDefault() ?? ahead;
			return Play.Find<ScoreController>().destroyedCarsCount == 1;
		});
		// The rammed criminal is deactivated and pays a 400 bonus, shown as +400, while the police
		// car is not destroyed.
		Assert.False(ahead.gameObject.activeSelf);
		Assert.Equal(400, Play.Find<ScoreController>().bonusScore);
		Assert.Equal("+400", Play.Game.uiController.lblMessage.text);
		Assert.NotEqual(CarController.State.DESTROYED, Play.Car.state);

		// With quota 0 only civilians spawn, so the next hit ends the game. The car ends paused,
		// and the stored high score equals the destroyed-car count.
		Play.Game.trafficGenerator.criminalCarsQuota = 0;
		Play.Until(() => Play.Game.state == GameController.State.GAME_OVER);
		Assert.Equal(CarController.State.PAUSED, Play.Car.state);
		Assert.Equal("Crashed!", Play.Game.uiController.lblGameOverTitle.text);
		Assert.Equal(Play.Find<ScoreController>().destroyedCarsCount, PrefsHelper.GetInt("prefs_highscore", 0));
	}

	[Fact]
	public void ShooterFireDestroysCriminalsAndCostsHealthOnCivilians() {
		Play.Load("shooter", 2);
		Play.Game.trafficGenerator.criminalCarsQuota = 100;
		Play.Wait(0.1f);
		Play.Find<PoliceGameController>().OnGameStartClicked();
		Play.Find<UIController>().OnGasPressed();
		Play.Find<UIShooterController>().OnFireDown();

		// Fire must first wound some criminal below 50 health within 20 s, then destroy one within
		// 5 s more. That earns the same 400 bonus while the shooter keeps full health.
		Play.Until(() => Play.All<CriminalDamageController>().Any(c => c.health < 50), 20);
		Play.Until(() => Play.Find<ScoreController>().destroyedCarsCount == 1, 5);
		Assert.Equal(400, Play.Find<ScoreController>().bonusScore);
		var shooter = Play.Car.GetComponent<ShooterController>();
		Assert.Equal(100, shooter.health);
		// One frame after fire is released, the firing sound must be stopped. Fire is pressed
		// again for the civilian phase.
		Play.Find<UIShooterController>().OnFireUp();
		Play.Wait(1f / 60);
		Assert.False(Play.Car.transform.FindChild("firingAudio").GetComponent<AudioSource>().isPlaying);
		Play.Find<UIShooterController>().OnFireDown();

		// With only civilians, fire must cost health until it reaches 0, which ends the game
		// within 5 s of the first loss. The health bar mirrors that value.
		Play.Game.trafficGenerator.criminalCarsQuota = 0;
		Play.Until(() => shooter.health < 100);
		Play.Until(() => Play.Game.state == GameController.State.GAME_OVER, 5);
		Assert.Equal(0, shooter.health);
		Assert.Equal(shooter.health, Play.Find<UIShooterController>().healthBar.value);
	}

	[Fact]
	public void TrafficDrivesInLanesAndLeavesWhenFarFromThePlayer() {
		Play.Load("racer", 2);
		// Set after Load, because Load resets it to false.
		TrafficGenerator.IsTwoWay = true;
		Play.Wait(0.1f);
		Play.Find<UIController>().OnResumeClicked();

		// seen maps each tracked car to its last z. A car that turns inactive counts as removed
		// behind when that z was below the player's.
		int removedBehind = 0;
		var seen = Play.All<TrafficVehicleController>().ToDictionary(v => v, v => v.transform.position.z);
		for (int frame = 0; frame < 600; frame++) {
			Play.Wait(1f / 60);
			float player = Play.Car.transform.position.z;
			foreach (var vehicle in seen.Keys.ToList()) {
				if (!vehicle.gameObject.activeSelf) {
					removedBehind += seen[vehicle] < player ? 1 : 0;
					seen.Remove(vehicle);
				}
			}
			foreach (var vehicle in Play.All<TrafficVehicleController>()) {
				// Every car must sit exactly on a lane x. Lanes 0 and 1 face -z and the rest face
				// +z, so with two-way traffic the left lanes are oncoming.
				int lane = System.Array.IndexOf(TrafficGenerator.lanePositions, vehicle.transform.position.x);
				Assert.True(lane >= 0);
				Assert.Equal(lane < 2 ? -1 : 1, Mathf.RoundToInt(vehicle.transform.forward.z));
				// A car not in seen is a new spawn and must appear 30 to 51 ahead of the player.
				// Every car must stay between 10.5 behind and 60.5 ahead.
				if (!seen.ContainsKey(vehicle)) {
					Assert.InRange(vehicle.transform.position.z - player, 30, 51);
				}
				Assert.InRange(vehicle.transform.position.z - player, -10.5f, 60.5f);
				seen[vehicle] = vehicle.transform.position.z;
			}
		}
		// The 600 frames are 10 s, and at least one car must have been removed behind the player
		// in that time.
		Assert.True(removedBehind > 0);
	}

	[Fact]
	public void RoadPartPassedByTheCameraTrackMovesAheadOfTheLast() {
		Play.LoadWithoutTraffic("racer");
		Play.Find<UIController>().OnResumeClicked();
		Play.Find<UIController>().OnGasPressed();
		TerrainPart[] parts = Play.Game.terrainController.terrainParts;
		Assert.Equal(0, parts[0].GetStartPositionZ());

		// Once the camera track passes z 211, part 0 must jump from 0 to 300, which is 100 past
		// part 2's start at 200, and stay active.
		Play.Until(() => Play.Car.GetCameraTrackPosition().z > 211);
		Assert.Equal(300, parts[0].GetStartPositionZ());
		Assert.True(parts[0].gameObject.activeSelf);
		Assert.Equal(200, parts[2].GetStartPositionZ());
	}

	[Fact]
	public void EscapePausesResumeGoesOnAndTheAdBreakEndsInTheCrashMenu() {
		Play.Load("racer", 2);
		Play.Wait(0.1f);
		var ui = Play.Find<UIController>();
		ui.OnResumeClicked();
		ui.OnGasPressed();
		Play.Wait(1);

		// Escape is held for a single frame. That must pause the game, after which the car's z may
		// not change for a second.
		Input.SetKey(KeyCode.Escape, true);
		Play.Wait(1f / 60);
		Input.SetKey(KeyCode.Escape, false);
		Assert.Equal(GameController.State.PAUSED, Play.Game.state);
		Assert.True(ui.pauseMenu.activeSelf);
		float z = Play.Car.transform.position.z;
		Play.Wait(1);
		Assert.Equal(z, Play.Car.transform.position.z);

		// Resume hides the pause menu, and half a second later the car must have moved forward.
		ui.OnResumeClicked();
		Assert.False(ui.pauseMenu.activeSelf);
		Play.Wait(0.5f);
		Assert.True(Play.Car.transform.position.z > z);

		// GAME_OVER_COUNT is a static counter. Starting from 1, the next game over must raise it
		// to 2 and still end with the game-over buttons shown.
		GameController.GAME_OVER_COUNT = 1;
		Play.Until(() => Play.Game.state == GameController.State.GAME_OVER);
		Assert.Equal(2, GameController.GAME_OVER_COUNT);
		Assert.True(ui.gameOverButtons.activeInHierarchy);

		// Quit must return to level 0 and restore a time scale of 1, checked one frame later.
		ui.OnQuitClicked();
		Play.Wait(1f / 60);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void MenuCameraFliesTheRouteAndStartsItAgain() {
		Play.Load("racer", 0);
		Transform camera = Play.Find<FlyCam>().transform;
		int next = 0, reached = 0;
		// The loop runs at most 3600 frames (60 s) and stops at 6 waypoints. A waypoint counts
		// only when it is the next one expected and lies within 10 units. The index wraps, so with
		// 4 waypoints the sixth one reached is index 1 again, which proves the route starts over.
		for (int frame = 0; frame < 60 * 60 && reached < 6; frame++) {
			Play.Wait(1f / 60);
			Vector3 offset = WaypointCam.waypoints[next].position - camera.position;
			if (offset.magnitude < 10) {
				next = (next + 1) % WaypointCam.waypoints.Length;
				reached++;
			}
		}
		Assert.Equal(4, WaypointCam.waypoints.Length);
		Assert.Equal(6, reached);
	}

	[Fact]
	public void NightModeDimsTheMainLight() {
		Play.Load("racer", 2);
		Play.Wait(0.1f);
		Assert.Equal(1, Play.Find<AmbientController>().mainLight.intensity);

		// IS_NIGHT is set after Load, since Load resets it to false. By 0.1 s later the main light
		// must be at 0 instead of 1.
		Play.Load("racer", 2);
		AmbientController.IS_NIGHT = true;
		Play.Wait(0.1f);
		Assert.Equal(0, Play.Find<AmbientController>().mainLight.intensity);
	}
}
