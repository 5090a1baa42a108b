/*
 * Checks single rules of the game on their own: the opponent's and traffic's steering, criminal
 * marking by quota, garage wrap-around and the high score. Most tests place objects or set fields
 * directly, then step a frame or a second through Play. The high-score test builds its controller
 * without any scene.
 */
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests {
	[Fact]
	public void OpponentSteersLeftAroundTrafficUnlessAtTheRoadEdge() {
		Play.LoadWithoutTraffic("race");
		// After 3.05 s the countdown is over, so the opponent is driving.
		Play.Wait(3.05f);
		AIController opponent = Play.Find<RacerGameController>().comController;
		// With traffic off, the first vehicle is switched on by hand and set 6 ahead of the
		// opponent at the opponent's speed.
		TrafficVehicleController blocker = Play.Game.trafficGenerator.vehicles[0];
		blocker.gameObject.SetActive(true);

		blocker.transform.position = opponent.transform.position + new Vector3(0, 0, 6);
		blocker.currentSpeed = opponent.carController.currentSpeed;
		Play.Wait(1f / 60);
		Assert.True(opponent.carController.leftPressed);
		Assert.False(opponent.carController.rightPressed);

		// Half a unit inside the left edge there is no room on the left, so the opponent must
		// steer right instead.
		opponent.transform.position = new Vector3(opponent.carController.roadLeftX + 0.5f, 0, opponent.transform.position.z);
		blocker.transform.position = opponent.transform.position + new Vector3(0, 0, 6);
		Play.Wait(1f / 60);
		Assert.False(opponent.carController.leftPressed);
		Assert.True(opponent.carController.rightPressed);
	}

	[Fact]
	public void TrafficFollowsASlowerCarOrOvertakesItIntoAClearLane() {
		// In lane 3, car 0 at z 20 doing 15 closes on car 1 at z 25 doing 10. Without overtaking
		// it must slow to 10 and stay in lane. With overtaking it must move to lane 2 and keep 15.
		foreach (bool overtaking in new[] { false, true }) {
			Play.LoadWithoutTraffic("racer");
			Play.Find<UIController>().OnResumeClicked();
			TrafficVehicleController[] cars = Play.Game.trafficGenerator.vehicles;
			for (int i = 0; i < 2; i++) {
				cars[i].gameObject.SetActive(true);
				cars[i].setLane(3, TrafficGenerator.lanePositions[3]);
				cars[i].transform.position = new Vector3(TrafficGenerator.lanePositions[3], 0, 20 + 5 * i);
				cars[i].currentSpeed = 15 - 5 * i;
				cars[i].OvertakingEnabled = overtaking;
			}
			Play.Wait(1);
			Assert.Equal(overtaking ? TrafficGenerator.lanePositions[2] : TrafficGenerator.lanePositions[3], cars[0].transform.position.x);
			Assert.Equal(overtaking ? 15 : 10, cars[0].currentSpeed);
		}
	}

	[Fact]
	public void CriminalQuotaDecidesWhichCarsAreMarked() {
		// With quota 0 every car must be a civilian tagged as traffic, with its mark and canvas
		// hidden. With 100 every car must be a criminal with both shown.
		foreach (int quota in new[] { 0, 100 }) {
			Play.Load("police", 2);
			Play.Game.trafficGenerator.criminalCarsQuota = quota;
			Play.Wait(0.5f);
			CriminalController[] cars = Play.All<CriminalController>();
			Assert.NotEmpty(cars);
			foreach (CriminalController car in cars) {
				Assert.Equal(quota == 100, car.isCriminal);
				Assert.Equal(quota == 100 ? CriminalController.TAG : TrafficVehicleController.TAG, car.tag);
				Assert.Equal(quota == 100, car.transform.FindChild("criminalMark").gameObject.activeSelf);
				Assert.Equal(quota == 100, car.transform.FindChild("Canvas").gameObject.activeSelf);
			}
		}
	}

	[Fact]
	public void GarageItemsWrapBothWays() {
		Play.Load("racer", 1);
		Play.Wait(0.1f);
		var garage = Play.Find<PoliceCarSelectController>();

		// Previous from index 0 wraps to index 2, the muscle car costing 2000, and hides item 0.
		// Next from there wraps back to 0.
		garage.OnPreviousItemClicked();
		Assert.Equal(2, VehicleSelectController.SELECTED_VEHICLE_INDEX);
		Assert.Equal("muscle", garage.GetSelectedItemInfo().id);
		Assert.Equal("Cost: 2000", garage.lblCost.text);
		Assert.False(garage.itemsHolder.GetChild(0).gameObject.activeSelf);

		garage.OnNextItemClicked();
		Assert.Equal(0, VehicleSelectController.SELECTED_VEHICLE_INDEX);
		Assert.True(garage.btnNext.activeSelf);
	}

	[Fact]
	public void HighScoreOnlyWhenBeaten() {
		// Prefs are cleared first, so a count of 2 sets a record.
		PlayerPrefs.DeleteAll();
		ScoreController score = new GameObject("score").AddComponent<ScoreController>();
		score.destroyedCarsCount = 2;
		score.OnGameOver();
		Assert.True(score.IsHighScore());

		// The same count again is no record, nor is a lower one, and the stored best stays 2. The
		// message still reports the latest count.
		score.OnGameOver();
		Assert.False(score.IsHighScore());
		score.destroyedCarsCount = 1;
		score.OnGameOver();
		Assert.False(score.IsHighScore());
		Assert.Equal(2, PrefsHelper.GetInt("prefs_highscore", 0));
		Assert.Equal("Crashed 1 cars!", score.GetFinalScoreMessage());
	}
}
