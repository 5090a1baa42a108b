/*
 * Runs one game session: it turns state changes into time scale, menu, music and car pause/resume
 * actions, and notifies a single optional listener. Each frame it turns the car's distance into
 * distance score and money, then writes speed, money and kills to the HUD. A player crash leads to
 * GAME_OVER after one second. GAME_OVER finalises the score, fills the result labels and
 * alternates between a native break call and the menu callback.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(UIController))]
[RequireComponent(typeof(ScoreController))]
public class GameController : MonoBehaviour {

	public bool adsDisabled = false;

	public enum State {
		STARTED,
		READY,
		RESUMED,
		PAUSED,
		GAME_OVER,
		RACE_FINISHED
	}

	/// <summary>
	/// Only one listener is held, and SetStateChangeListener replaces any earlier one.
	/// </summary>
	public interface StateChangeListener {
		void OnStateChanged(State state);
	}

	public CameraController1 cameraController;
	public CarController carController;
	public TerrainController terrainController;
	public TrafficGenerator trafficGenerator;
	public InGameMusicController musicController;

	public UIController uiController;
	ScoreController scoreController;

	public State state;

	public bool distanceScoreEnabled = true;
	private StateChangeListener stateChangeListener;

	public static int GAME_OVER_COUNT = 0;

	public void SetStateChangeListener(StateChangeListener listener) {
		this.stateChangeListener = listener;
	}

	void Awake() {
		NativeHandler.EnableTestMode(gameObject);

		uiController = gameObject.GetComponent<UIController>();
		scoreController = gameObject.GetComponent<ScoreController>();

		InitMusic();
	}

	void Update() {

		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape does nothing on the start menu or after game over. In every other state it
			// pauses.
			if (state == State.READY || state == State.GAME_OVER) {
				return;
			}
			
			changeState(State.PAUSED);			
		}

		if (distanceScoreEnabled) {
			scoreController.distance = Mathf.RoundToInt(carController.currentDistance * 0.1f);
			// Money is bonus plus 25 per distance unit. A car distance of 20 gives a distance of 2
			// and money of bonus + 50.
			scoreController.money = scoreController.bonusScore + Mathf.RoundToInt(scoreController.distance * 25);
		}
	
		UpdateHUD();
	}

	void UpdateHUD() {
		// speed
		uiController.lblSpeed.text = "" + Mathf.RoundToInt(carController.GetCurrentSpeed() * 3.6f - 5.2f) + " km/h";
		uiController.lblMoney.text = "$" + scoreController.money;
		uiController.lblKillsCount.text = "kills: " + scoreController.destroyedCarsCount;
	}
	
	void InitMusic() {
		if (musicController != null) {
			musicController.GetComponent<AudioSource>().clip = musicController.inGameMusic;
		}
	}
	
	void Reset() {
		carController.Reset();
		terrainController.Reset();
	}

	public void AddBonusScore(int bonus) {
		if (!distanceScoreEnabled) {
			return;
		}
		scoreController.bonusScore += bonus;

		uiController.ShowMessage("+$" + bonus);
	}

	public void OnPlayerDestroyed() {
		StartCoroutine("WaitForGameOver");
	}

	IEnumerator WaitForGameOver() {
		// WaitForSeconds uses scaled time, so the wait only ends while Time.timeScale is above 0.
		yield return new WaitForSeconds(1.0f);

		changeState(State.GAME_OVER);
	}


	public void changeState(State state) {
		this.state = state;

		// The listener hears about the change before any of the side effects below run.
		if (stateChangeListener != null) {
			stateChangeListener.OnStateChanged(state);
		}

		switch (state) {
			case State.STARTED: {
				Time.timeScale = 0;
				break;
			}

			case State.READY: {
				uiController.ShowStartMenu();
				Time.timeScale = 0;
				carController.Pause();
				break;
			}

			case State.RESUMED: {
				Time.timeScale = 1;
				uiController.ClearMenus();
				if (musicController != null) {
					musicController.Play();
				}
				carController.Resume();
				break;
			}

			case State.PAUSED: {
				Time.timeScale = 0;
				carController.Pause();
				uiController.ShowPauseMenu();
				if (musicController != null) {
					musicController.Pause();
				}
				break;
			}

			case State.GAME_OVER: {
				Time.timeScale = 0;
				carController.Pause();

				scoreController.OnGameOver();

				PrepareGameResult();
				
				GAME_OVER_COUNT++;

				if (!adsDisabled) {
					uiController.ShowGameOverMenuBasic();
					// The counter is incremented first, so the first game over (count 1) calls the
					// menu callback directly and the second (count 2) goes through the native
					// break. The two then alternate.
					switch (GAME_OVER_COUNT % 2) {
						case 0:
							NativeHandler.OnGameBreak();
							break;
						case 1:
							uiController.OnGameBreakCallback();
							break;
					}
				} else {
					uiController.OnGameBreakCallback();
				}
				break;
			}

			case State.RACE_FINISHED: {
				Time.timeScale = 0;
				break;
			}
		}
	}

	void PrepareGameResult() {
		if (scoreController.IsHighScore()) {
			// The two titles differ only by the exclamation mark, which signals a new high score.
			uiController.lblGameOverTitle.text = "Crashed!";
		} else {
			uiController.lblGameOverTitle.text = "Crashed";
		}

		uiController.lblGameOverResult.text = scoreController.GetFinalScoreMessage();
	}
}
