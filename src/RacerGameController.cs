/*
 * Runs a one-on-one race against a computer car, with a money bet. Awake creates the player car
 * and an AI car and wires them into the shared controllers. Start locks both cars, gives each the
 * finish line and a rolling start speed, then runs a countdown that releases control. Finish order
 * is tracked through OnFinishEnter, and the player's own finish triggers the win-or-lose result
 * and the payout. Pause, resume and game over stop or restart both cars together.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GameController))]
[RequireComponent(typeof(UIController))]
public class RacerGameController : RacerGameControllerNoOpponent, GameController.StateChangeListener {
	public static int BETTING_MONEY = 100;

	public Text lblTitle;
	public Text lblCountDown;
	public GameObject countdownPanel;
	public Text lblGiveUpMessage;

	public Text lblPauseGiveUpMessage;

	public GameObject raceFinishedDialog;
	public Text lblRaceFinishedTitle;
	public Text lblRaceFinishedResult;
	
	public AudioClip beepSound;
	public AudioClip beepFinalSound;
	public AudioClip cheeringSound;
	public AudioClip dissapointedSound;

	public int testAICarIndex = 0;
	public AIController comController;
	public AIController[] comCars;

	private bool raceFinished = false;
	private string resultText;
	private float startSpeed = 10;

	/// <summary>
	/// This is a 1-based finishing place that grows each time the AI crosses the line before the
	/// player.
	/// </summary>
	private int playerFinishPosition = 1;

	public float GetNoTrafficDistance()
	{
		// Example: player at z 100 with aheadRemovingDistance 60 gives 160.
		return gameController.carController.transform.position.z + gameController.trafficGenerator.aheadRemovingDistance;
	}

	void Awake()
	{		
		gameController = transform.GetComponent<GameController>();
		gameController.SetStateChangeListener (this);
		// Distance scoring is turned off because the outcome depends only on finishing order.
		gameController.distanceScoreEnabled = false;
		gameController.changeState(GameController.State.STARTED);

		uiController = transform.GetComponent<UIController>();

		// The integer Random.Range excludes its maximum, so the index runs from 0 to
		// comCars.Length-1; test mode then overrides it.
		int comCarIndex = Random.Range (0, comCars.Length);
		if (isInTestMode)
		{
			VehicleSelectController.SELECTED_VEHICLE_INDEX = testModeCarIndex;
			comCarIndex = testAICarIndex;
		}

		Transform playerCarTransform = Instantiate(playerCars[VehicleSelectController.SELECTED_VEHICLE_INDEX].transform) as Transform;
		CarController carController = playerCarTransform.GetComponent<CarController>();
		playerCarTransform.GetComponent<RacerController>().SetGameController(this);

		gameController.carController = carController;
		gameController.terrainController.playerController = carController;
		gameController.trafficGenerator.SetVehicleController(carController);
		gameController.cameraController.target = carController.GetCameraTrack();
		
		comController = (Instantiate(comCars[comCarIndex].transform) as Transform).GetComponent<AIController>();
		comController.racerGameController = this;
		
		transform.GetComponent<LevelIndicatorsController>().player = carController.transform;
		transform.GetComponent<LevelIndicatorsController>().comPlayer = comController.transform;

		carController.isInTestMode = isInTestMode;
	}
	
	void Start()
	{
		// Player input stays disabled until the countdown ends; the AI is held the same way
		// further down.
		gameController.carController.disableUserControl = true;

		gameController.carController.GetComponent<RacerController>().
			SetFinishPositionZ(transform.GetComponent<LevelIndicatorsController>().
			                   levelEndPoint.position.z);
		
		comController.SetFinishPositionZ(transform.GetComponent<LevelIndicatorsController>().
		                                 levelEndPoint.position.z);
		
		comController.EnableControl(false);
		
		gameController.carController.currentSpeed = startSpeed;
		comController.carController.currentSpeed = startSpeed;
		
		// The game resumes before the countdown, so both cars roll at startSpeed while the numbers
		// are shown.
		gameController.changeState(GameController.State.RESUMED);
		comController.carController.Resume();
				
		StartCoroutine(Countdown());
	}
	
	/// <summary>
	/// Three beeps, one second apart, precede the final beep that frees both cars. "GO!" stays up
	/// for 0.3 seconds. The pause button is hidden throughout so the countdown cannot be
	/// interrupted.
	/// </summary>
	IEnumerator Countdown()
	{
		countdownPanel.SetActive(true);
		
		uiController.btnPause.gameObject.SetActive (false);
		
		gameController.cameraController.audioSource.PlayOneShot(beepSound);
		lblCountDown.text = "3";

	yield return new WaitForSeconds(1);
		
		gameController.cameraController.audioSource.PlayOneShot(beepSound);
		lblCountDown.text = "2";

	yield return new WaitForSeconds(1);
		
		gameController.cameraController.audioSource.PlayOneShot(beepSound);
		lblCountDown.text = "1";

	yield return new WaitForSeconds(1);
		
		gameController.cameraController.audioSource.PlayOneShot(beepFinalSound);
		gameController.carController.disableUserControl = false;
		comController.EnableControl(true);
		lblCountDown.text = "GO!";
		
	yield return new WaitForSeconds(0.3f);

		countdownPanel.SetActive(false);
		
		uiController.btnPause.gameObject.SetActive (true);
	}

	public void OnFinishEnter(bool IsPlayer)
	{
		if (IsPlayer)
		{
			raceFinished = true;
			StartCoroutine(FinishCoroutine());
		}
		else if (!raceFinished)
		{
			// This runs only while raceFinished is false, so an AI finish after the player does
			// not change the result. If the AI finishes first, the position becomes 2 and the
			// player loses.
			playerFinishPosition++;
		}
	}

	/// <summary>
	/// The countdown panel is reused to show the result for one second before both cars stop and
	/// the finished dialog opens.
	/// </summary>
	IEnumerator FinishCoroutine()
	{
		countdownPanel.SetActive(true);
		
		lblTitle.text = "Race finished!";

		resultText = string.Empty;

		//DEFINE WIN OR LOSE
		if (playerFinishPosition == 1)
		{
			resultText = "YOU WIN!";
			// Play you win sound
			gameController.cameraController.audioSource.PlayOneShot(cheeringSound);
		}
		else
		{
			resultText = "YOU LOSE!";
			// Play you lose sound
			gameController.cameraController.audioSource.PlayOneShot(dissapointedSound);
		}

		lblCountDown.text = resultText;
		
	yield return new WaitForSeconds(1);

		gameController.carController.Pause();
		comController.carController.Pause();
		
		gameController.changeState (GameController.State.RACE_FINISHED);
		lblRaceFinishedTitle.text = resultText;

		// PLAYER WINS MONEY (x2)
		int award = 0;
		if (playerFinishPosition == 1)
		{
			// A win pays twice the bet, so 100 gives +$200. A loss shows -$100, but only positive
			// awards reach PrefsHelper.AddMoney.
			award = BETTING_MONEY * 2;
		}
		else
		{
			award = -BETTING_MONEY;
		}

		string awardText = award > 0 ? "+$" + award : "-$" + Mathf.Abs(award);
		
		if (award > 0)
		{
			PrefsHelper.AddMoney(award);
		}

		lblRaceFinishedResult.text = awardText;

		raceFinishedDialog.SetActive (true);
	}

	public void OnCrashMenuQuit()
	{
		// Quitting from the crash menu shows the bet as lost before returning to the menu.
		lblGiveUpMessage.text =  "-$" + BETTING_MONEY;
		lblGiveUpMessage.gameObject.SetActive(true);
		
		StartCoroutine(GoToMenu());
	}

	public void OnPauseQuit()
	{
		lblPauseGiveUpMessage.text =  "-$" + BETTING_MONEY;
		lblPauseGiveUpMessage.gameObject.SetActive(true);

		StartCoroutine(GoToMenu());
	}

	IEnumerator GoToMenu()
	{
		// The time scale is reset first, because WaitForSeconds uses scaled time and would never
		// finish with a time scale of 0.
		Time.timeScale = 1;
		
		yield return new WaitForSeconds(1);
		// Index 0 is the first scene in the build settings.
		Application.LoadLevel(0);
	}

	public void OnPauseClicked()
	{
		gameController.carController.Pause();
		comController.carController.Pause();
		
		gameController.changeState(GameController.State.PAUSED);
	}

	public void OnResumeClicked()
	{
		gameController.carController.Resume();
		comController.carController.Resume();
		
		gameController.changeState(GameController.State.RESUMED);
	}
	
	public void OnStateChanged(GameController.State state)
	{
		// GAME_OVER is the only state handled here; both cars are paused so they stop moving.
		if (state == GameController.State.GAME_OVER)
		{
			gameController.carController.Pause();
			comController.carController.Pause();
		}
	}
}
