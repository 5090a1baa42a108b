/*
 * Handles the player's race car: a trigger contact with traffic crashes it and ends the game. Each
 * frame it checks whether the car has passed the finish line. The finish check stays idle until
 * SetFinishPositionZ has been called. It reports the crossing once, through the racer game
 * controller.
 */
using UnityEngine;

[RequireComponent(typeof(CarController))]
public class RacerController : MonoBehaviour
{
    public AudioClip soundCarCrash;

    private CarController carController;
    private ParticleSystem impactEmmiter;
    private AudioSource effectsAudio;

	private GameController gameController;
	private RacerGameController racerGameController;

	private bool isFinishPositionSet = false;
	private float finishPositionZ;
	private bool finished = false;

    public void SetFinishPositionZ(float position)
    {
		finishPositionZ = position;
		isFinishPositionSet = true;
    }

    void Awake()
    {
        carController = transform.GetComponent<CarController>();
        impactEmmiter = GameObject.Find("impactEmitter").GetComponent<ParticleSystem>();
        effectsAudio = transform.FindChild("effectsAudio").GetComponent<AudioSource>();
    }
	
	void Update()
	{
		FinishCheck();
	}

    public void SetGameController(RacerGameControllerNoOpponent rgc)
    {
		// racerGameController is set only when the given controller is a RacerGameController; for
		// the plain base type it stays null, while gameController is still found.
		racerGameController = rgc as RacerGameController;
        gameController = rgc.transform.GetComponent <GameController> ();
    }
    
    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals(TrafficVehicleController.TAG))
        {
            // The camera track is detached so the camera stays at the crash instead of moving with
            // the destroyed car.
            carController.GetCameraTrack().parent = null;

            Vector3 impactPoint = transform.position;
            impactPoint.z += 2;
            impactEmmiter.transform.position = impactPoint;
            impactEmmiter.Emit(50);

            carController.state = CarController.State.DESTROYED;
            effectsAudio.GetComponent<AudioSource>().PlayOneShot(soundCarCrash);

            gameController.OnPlayerDestroyed();
        }
    }
	
	void FinishCheck()
	{
		// The finished flag makes OnFinishEnter(true) fire only once, even though the car stays
		// past the line on later frames.
		if (finished || !isFinishPositionSet)
		{
			return;
		}

		if (transform.position.z > finishPositionZ)
		{
			racerGameController.OnFinishEnter(true);
			finished = true;
		}
	}
}
