/*
 * Sets up the single-car race mode and is also the base class for the opponent race. Awake turns
 * on distance scoring, enters STARTED, creates the selected car and connects it to the game,
 * terrain, traffic and camera controllers. Start gives the car an initial speed and switches the
 * game to READY.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(UIController))]
[RequireComponent(typeof(GameController))]
public class RacerGameControllerNoOpponent : MonoBehaviour {
    public bool isInTestMode = false;
    public int testModeCarIndex = 0;

    public Transform[] playerCars;

    public GameController gameController;
    public UIController uiController;

    void Awake()
    {
				gameController = transform.GetComponent<GameController>();
				gameController.distanceScoreEnabled = true;
		
				gameController.changeState(GameController.State.STARTED);

		uiController = transform.GetComponent<UIController>();

        // Test mode overwrites the global car choice, so testModeCarIndex must be a valid index
        // into playerCars.
        if (isInTestMode)
        {
            VehicleSelectController.SELECTED_VEHICLE_INDEX = testModeCarIndex;
        }

        Transform playerCarTransform = Instantiate(playerCars[VehicleSelectController.SELECTED_VEHICLE_INDEX].transform) as Transform;
        CarController carController = playerCarTransform.GetComponent<CarController>();
        // RacerController keeps the game controller from this call but holds a race reference only
        // when this object is a RacerGameController.
        playerCarTransform.GetComponent<RacerController>().SetGameController(this);

				gameController.carController = carController;
				gameController.terrainController.playerController = carController;
				gameController.trafficGenerator.SetVehicleController(carController);
		
				gameController.cameraController.target = carController.GetCameraTrack();

        carController.isInTestMode = isInTestMode;
    }

	void Start()
	{
		// The car starts already moving at 7.5 before the game reaches READY.
		gameController.carController.currentSpeed = 7.5f;
		
		gameController.changeState(GameController.State.READY);
	}
}
