/*
 * Drives the player's police car: it flashes the roof lights, plays the siren, and turns trigger
 * contacts into either a criminal capture or the player's own crash. Awake finds the child lights
 * and audio sources, and a scene-wide impact particle system, by name. SetGameController must be
 * called before any collision, because OnTriggerEnter and both destroy methods call into the
 * stored controllers. When criminalCrashingEnabled is true, touching a criminal-tagged car scores
 * it and removes it through the traffic generator, while touching ordinary traffic crashes the
 * player. When it is false, any trigger contact crashes the player.
 */
using UnityEngine;

[RequireComponent(typeof(CarController))]
public class PoliceController : MonoBehaviour
{
	public AudioClip soundCarCrash;
	public AudioClip soundCriminalCrash;

	public float policeLightsSpeed=2;
	public float maxPoliceLightsIntensitiy=0.7f;

	private Light lightBlue;
	private Light lightRed;
	private AudioSource sirenAudio;
	private bool isSirenOn = false;
	private CarController carController;
	
	private ParticleSystem impactEmmiter;
	
	private AudioSource effectsAudio;
	
	private GameController gameController;
	private PoliceGameController policeGameController;
	
	public bool criminalCrashingEnabled = true;

	// Use this for initialization
	void Awake()
    {
		carController = transform.GetComponent<CarController>();
		impactEmmiter = GameObject.Find("impactEmitter").GetComponent<ParticleSystem>();

		effectsAudio = transform.FindChild("effectsAudio").GetComponent<AudioSource>();

		lightRed = transform.FindChild("redLight").GetComponent<Light>();
		lightBlue = transform.FindChild("blueLight").GetComponent<Light>();

		// Both lights start hidden so what is shown matches isSirenOn starting as false.
		lightRed.gameObject.SetActive(false);
		lightBlue.gameObject.SetActive(false);

		sirenAudio = transform.FindChild("policeSirenAudio").GetComponent<AudioSource>();
	}

	public void SetGameController(PoliceGameController gc)
	{
		policeGameController = gc;
		gameController = gc.transform.GetComponent <GameController> ();
	}

	public void TogglePoliceSiren()
	{
		isSirenOn = !isSirenOn;
		
		if (isSirenOn)
		{
			lightBlue.gameObject.SetActive(true);
			lightRed.gameObject.SetActive(true);
			sirenAudio.Play();
		}
		else
		{
			lightBlue.gameObject.SetActive(false);
			lightRed.gameObject.SetActive(false);
			sirenAudio.Stop();
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (criminalCrashingEnabled)
		{
			if (other.tag.Equals(CriminalController.TAG))
			{
				impactEmmiter.transform.position = other.transform.position;
				impactEmmiter.Emit(10);
				
				effectsAudio.GetComponent<AudioSource>().PlayOneShot(soundCriminalCrash);

				// The criminal car goes back to the generator's pool and frees an active-vehicle
				// slot; the score is then reported to the police game controller.
				gameController.trafficGenerator.onVehicleRemoved(other.transform.GetComponent<TrafficVehicleController>());
				policeGameController.OnCriminalDestroyed();
			}
			else if (other.tag.Equals(TrafficVehicleController.TAG))
			{
				DestroyAndFollow();
			}
		}
		else
		{
			DestroyAndFollow();
		}
	}
	
	public void DestroyAndFollow()
	{
		// Unparenting the camera track leaves the camera at the crash site instead of following
		// the wreck; this is the only step DestroyAndStop does not do.
		carController.GetCameraTrack().parent = null;
		
		Vector3 impactPoint = transform.position;
		// The sparks are placed 2 units ahead of the car along z, near its front.
		impactPoint.z += 2;
		impactEmmiter.transform.position = impactPoint;
		impactEmmiter.Emit(50);
		
		carController.state = CarController.State.DESTROYED;
		effectsAudio.GetComponent<AudioSource>().PlayOneShot(soundCarCrash);
		Pause();
		gameController.OnPlayerDestroyed();
	}
	
	public void DestroyAndStop()
	{
		Vector3 impactPoint = transform.position;
		impactPoint.z += 2;
		impactEmmiter.transform.position = impactPoint;
		impactEmmiter.Emit(50);
		
		carController.state = CarController.State.DESTROYED;
		effectsAudio.GetComponent<AudioSource>().PlayOneShot(soundCarCrash);

		Pause();
		
		gameController.OnPlayerDestroyed();
	}
	
	// Update is called once per frame
	void Update ()
    {
		if (isSirenOn)
		{
			// Both lights pulse between 0 and maxPoliceLightsIntensitiy. The 1.57 offset (a
			// quarter of a sine period) puts blue out of step with red. At a phase of 0, red is 0
			// and blue is about 0.7 with the default maximum.
			lightRed.intensity = maxPoliceLightsIntensitiy*Mathf.Abs(Mathf.Sin(Time.time*policeLightsSpeed));
			lightBlue.intensity = maxPoliceLightsIntensitiy*Mathf.Abs(Mathf.Sin(Time.time*policeLightsSpeed+1.57f));
		}
	}
	
	/// <summary>
	/// Pause stops only the audio and keeps isSirenOn, so Resume restarts the siren only if it was
	/// switched on.
	/// </summary>
	public void Pause()
	{
		sirenAudio.Stop();
	}
	
	public void Resume()
	{
		if (isSirenOn)
		{
			sirenAudio.Play();
		}
	}
}
