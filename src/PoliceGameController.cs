/*
 * Sets up the police game mode. Awake puts the game into STARTED, creates the selected player car
 * and wires it into the game, terrain, traffic, camera and police UI controllers.
 * OnGameStartClicked then hides the start panel and resumes play. OnCriminalDestroyed is the
 * scoring callback each time the police car takes out a criminal.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GameController))]
[RequireComponent(typeof(UIController))]
public class PoliceGameController : MonoBehaviour {
    public bool isInTestMode = false;
    public int testModeCarIndex = 0;

    public Transform[] playerCars;
    public bool tiltSteering = true;

    private GameController gameController;
    private UIController uiController;
    private ScoreController scoreController;

    void Awake()
    {
        gameController = transform.GetComponent<GameController>();
        gameController.changeState(GameController.State.STARTED);

        scoreController = transform.GetComponent<ScoreController>();

        uiController = transform.GetComponent<UIController>();

        // In test mode the global selection is overwritten, so testModeCarIndex must be a valid
        // index into playerCars.
        if (isInTestMode)
        {
            VehicleSelectController.SELECTED_VEHICLE_INDEX = testModeCarIndex;
        }

        Transform playerCarTransform = Instantiate(playerCars[VehicleSelectController.SELECTED_VEHICLE_INDEX].transform) as Transform;
        CarController carController = playerCarTransform.GetComponent<CarController>();
        // The car gets this controller before any collision can happen, since its trigger handler
        // calls back into it.
        playerCarTransform.GetComponent<PoliceController>().SetGameController(this);

        transform.GetComponent<UIPoliceController>().SetPoliceController(playerCarTransform.GetComponent<PoliceController>());

        carController.tiltSteeringEnabled = tiltSteering;

        gameController.carController = carController;
        gameController.terrainController.playerController = carController;
        gameController.trafficGenerator.SetVehicleController(carController);

        // The camera follows the car's camera-track transform, which the car detaches when it
        // crashes.
        gameController.cameraController.target = carController.GetCameraTrack();

        carController.isInTestMode = isInTestMode;
    }

    public void OnGameStartClicked()
    {
        transform.GetComponent<UIController>().SetInitialPanel(false, false);
        gameController.changeState(GameController.State.RESUMED);
    }

    public void OnCriminalDestroyed()
    {
		scoreController.destroyedCarsCount++;
        // Each criminal counts once toward the destroyed total and adds a 400-point bonus, which
        // the floating message mirrors.
        gameController.AddBonusScore(400);

        uiController.ShowMessage("+400");
    }

    public PoliceController GetPoliceController()
    {
        // This reads the car that Awake stored in the game controller, so it is only valid after
        // Awake has run.
        return gameController.carController.transform.GetComponent<PoliceController>();
    }
}
