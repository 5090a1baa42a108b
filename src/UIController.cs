using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {

	public Text lblSpeed;
	public Text lblMoney;
	public Text lblKillsCount;
	public Text lblMessage;
	public Text lblGameOverTitle;
	public Text lblGameOverResult;
	public Button btnPause;

	public GameObject initialPanel;
	public GameObject startMenu;
	public GameObject pauseMenu;
	public GameObject gameOverMenu;
	public GameObject gameOverButtons;

	private GameController gameController;

	void Awake() {
		gameController = GetComponent<GameController>();
	}

	public void ShowMessage(string text) {
		lblMessage.text = text;
		lblMessage.gameObject.SetActive(true);
		StartCoroutine(HideMessage());
	}

	IEnumerator HideMessage() {
		yield return new WaitForSeconds(1);
		lblMessage.gameObject.SetActive(false);
	}

	public void SetInitialPanel(bool showInitialPanel, bool showStartMenu) {
		initialPanel.SetActive(showInitialPanel);
		startMenu.SetActive(showStartMenu);
	}

	public void ShowStartMenu() {
		ClearMenus();
		startMenu.SetActive(true);
	}

	public void ShowPauseMenu() {
		ClearMenus();
		pauseMenu.SetActive(true);
	}

	public void ClearMenus() {
		startMenu.SetActive(false);
		pauseMenu.SetActive(false);
		gameOverMenu.SetActive(false);
	}

	// The crash menu without its buttons, until the game break is over.
	public void ShowGameOverMenuBasic() {
		ClearMenus();
		gameOverMenu.SetActive(true);
		gameOverButtons.SetActive(false);
	}

	public void OnGameBreakCallback() {
		gameOverButtons.SetActive(true);
	}

	public void OnResumeClicked() {
		gameController.changeState(GameController.State.RESUMED);
	}

	public void OnPauseClicked() {
		gameController.changeState(GameController.State.PAUSED);
	}

	public void OnQuitClicked() {
		Time.timeScale = 1;
		Application.LoadLevel(0);
	}

	// The on-screen driving buttons: the car is made at run time, so they reach it through here.
	public void OnGasPressed() {
		gameController.carController.PressGas();
	}

	public void OnBrakePressed() {
		gameController.carController.PressBrake();
	}

	public void OnPedalsReleased() {
		gameController.carController.ReleasePedals();
	}

	public void OnLeftPressed(bool pressed) {
		gameController.carController.leftPressed = pressed;
	}

	public void OnRightPressed(bool pressed) {
		gameController.carController.rightPressed = pressed;
	}

	public void OnNitroClicked() {
		gameController.carController.RunNitro();
	}

	public void OnHeadlightsClicked() {
		gameController.carController.ToggleHeadlights();
	}
}
