/*
 * Drives the player's car along a road that runs down the local Z axis: input sets a driving state
 * and a lateral offset, and the state sets the forward speed. Pedal calls and tilt input are
 * stored in fields, and each Update then reads them to move the car sideways, clamp it between the
 * fences, tilt the body, set engine pitch, drive the skid trails and wheels, and apply nitro
 * before moving it forward. Awake finds the named child objects and leaves the car PAUSED, so
 * nothing moves until Resume sets NORMAL. Pause, Resume and Reset switch the state from outside.
 */
using UnityEngine;

public class CarController : VehicleController {
	/// <summary>
	/// When set, arrow keys are read after the pedal flags each frame, so the keys decide the
	/// state.
	/// </summary>
	public bool isInTestMode;
	public bool disableUserControl = false;
	public bool disableSound = false;
	
	/// <summary>
	/// Awake overwrites this with the "WFL" child, so any value set in the Inspector is replaced.
	/// </summary>
	public Transform wheelFL;
	private Transform wheelFR;
	private Transform wheelRL;
	private Transform wheelRR;
	
	/// <summary>
	/// PAUSED makes Update and LateUpdate return at once. DESTROYED stops the engine sound and
	/// moves only the camera track. The other three pick which speed rule UpdatePositionX applies.
	/// </summary>
	public enum State {
		ACCELERATING,
		BRAKING,
		NORMAL,
		PAUSED,
		DESTROYED
	};

	private AudioSource engineAudio;
	private AudioSource effectsAudio;
	
	public AudioClip soundFenceHit;
	public AudioClip soundTireSkid;
	private TrailRenderer rightSkid;
	private TrailRenderer leftSkid;
	private Light headlights;
	
	/// <summary>
	/// Lateral bounds of the road. The car's X is clamped to them, and UpdateRotation compares X to
	/// them exactly.
	/// </summary>
	public float roadLeftX;
	public float roadRightX;
	/// <summary>
	/// Increases by a tenth of the distance travelled at currentSpeed, without the nitro boost, and
	/// is accumulated in FixedUpdate.
	/// </summary>
	public float currentDistance;
	public float currentBonus;

	public bool tiltSteeringEnabled = true;
	/// <summary>
	/// Speed floor for every clamp. Below minSpeed + 1, coasting stops slowing the car down.
	/// </summary>
	private float minSpeed = 7;
	/// <summary>
	/// This and the other two deceleration values are negative, so adding them times deltaTime
	/// lowers the speed.
	/// </summary>
	private float brakeDeccelerationZ = -10;
	private float fenceDeccelerationZ = -5;
	private float deceleration = -2;
	/// <summary>
	/// Multiplies the raw tilt before it is clamped to the accelerometer range. A tilt of 0.5
	/// becomes 0.2, which is inside ±0.3.
	/// </summary>
	public float steeringSpeedFactor = 0.4f;
	protected float zRotationFactor = 1.2f;
	Vector3 initPosition;
	
	public float accelerationZ = 2;
	public float maxSpeed = 32;
	
	/// <summary>
	/// Lateral offset added to X every frame, so it works as a sideways speed per frame and not as
	/// a position. Button presses add to it, and LateUpdate pulls it toward the clamped tilt.
	/// </summary>
	protected float xAxis;

	protected float minAccelerometerX;
	protected float maxAccelerometerX;

	protected float xSmoothSpeed;
	bool gasPressed;
	bool brakePressed;
	public bool leftPressed;
	public bool rightPressed;
	
	public bool isTouchingFence = false;
	public bool isBraking = false;

	protected float xRotation;
	protected float yRotation;
	protected float zRotation;
	Quaternion initialRotation;

	private int vertical;

	/// <summary>
	/// Speed thresholds in ascending order. Each pair of neighbours bounds one gear band for the
	/// engine pitch.
	/// </summary>
	public float[] gearRatio;

	public AudioClip nitroSound;
	public ParticleSystem nitroEmitter;
	public bool IsNitroRunning = false;
	/// <summary>
	/// Used as a rate: each frame the boost and the nitro level move this fraction times deltaTime
	/// toward their targets.
	/// </summary>
	private float nitroRunningOutTime = 0.5f;
	private float nitroSpeedBoostTarget = 25;
	private float nitroLevel;

	public State state;
	
	public void SetNitroLevel(float level) {
		// Caps the level at 1 but puts no floor on it.
		nitroLevel = level > 1 ? 1 : level;
	}
	
	public float GetNitroLevel() {
		return nitroLevel;
	}
	
	public AudioSource GetEffectsAudio() {
		return this.effectsAudio;
	}

	public void SetBrakeDeceleration(float d) {
		this.brakeDeccelerationZ = d;
	}
	
	public float GetBrakeDeceleration() {
		return this.brakeDeccelerationZ;
	}

	public void RunNitro() {
		// Nitro cannot start again while it runs, or when under 0.05 is left, which is the same
		// level at which UpdateNitro turns it off.
		if (IsNitroRunning || nitroLevel < 0.05f) {
			return;
		}

		if (nitroSound != null) {
			// The nitro loop plays on the shared effects source, which UpdateNitro stops when the
			// nitro runs out.
			effectsAudio.clip = nitroSound;
			effectsAudio.loop = true;
			effectsAudio.Play();
		}

		IsNitroRunning = true;
	}

	public void PressGas() {
		// Gas and brake exclude each other. The flag stays set until another pedal call, and
		// detectTouchInput turns it into a state every frame.
		gasPressed = true;
		brakePressed = false;
	}

	public void PressBrake() {
		gasPressed = false;
		brakePressed = true;
	}

	public void ReleasePedals() {
		gasPressed = false;
		brakePressed = false;
	}

	// Use this for initialization
	void Awake () {
		tag = VehicleController.TAG;

		// Every child looked up without a null check must exist: cameraTrack, both skid trails,
		// the four wheels, engineAudio, effectsAudio and headlights. Only nitro_emitter is
		// optional.
		cameraTrack = this.transform.FindChild("cameraTrack");

		rightSkid = this.transform.FindChild("rightSkid").GetComponent<TrailRenderer>();
		leftSkid = this.transform.FindChild("leftSkid").GetComponent<TrailRenderer>();

		if (this.transform.FindChild("nitro_emitter") != null) {
			nitroEmitter = this.transform.FindChild("nitro_emitter").GetComponent<ParticleSystem>();
		}
		wheelFL = this.transform.FindChild("WFL");
		wheelFR = this.transform.FindChild("WFR");
		wheelRL = this.transform.FindChild("WBL");
		wheelRR = this.transform.FindChild("WBR");
		engineAudio = this.transform.FindChild("engineAudio").GetComponent<AudioSource>();
		effectsAudio = this.transform.FindChild("effectsAudio").GetComponent<AudioSource>();
		// When sound is disabled, the engine loop is off; Resume also skips Play in that case.
		engineAudio.loop = !disableSound;
		
		headlights = this.transform.FindChild("headlights").GetComponent<Light>();
		headlights.gameObject.SetActive(false);

		initPosition = this.transform.position;
		initialRotation = this.transform.rotation;
			
		// Limits for the scaled tilt and for how fast xAxis follows it in LateUpdate.
		minAccelerometerX = -0.3f;
		maxAccelerometerX = 0.3f;

		xSmoothSpeed = 5.0f;
		
		leftSkid.enabled = false;
		rightSkid.enabled = false;
		
		isTouchingFence = false;
		isBraking = false;

		// Runs after the defaults above are set, so anything it changes on the controller is kept.
		if (GetComponent<VehicleInfo>() != null) {
			GetComponent<VehicleInfo>().ApplyUpgrades(this);
		}
		// Starts paused, so the car does not move until Resume is called.
		state = State.PAUSED;
	}
	
	public void LateUpdate() {
		if (disableUserControl || state == State.PAUSED) {
			return;
		}

		// With tilt steering off the target is 0, so the Lerp below pulls xAxis back to 0 and the
		// car stops drifting sideways once the buttons are released.
		float accelX = tiltSteeringEnabled ? Input.acceleration.x : 0;
		accelX *= steeringSpeedFactor;

		// Moves xAxis a deltaTime-scaled step toward the clamped tilt. With xSmoothSpeed 5 and
		// deltaTime 0.02, it covers 10% of the gap each frame.
		xAxis = Mathf.Lerp(xAxis, Mathf.Clamp(accelX, minAccelerometerX, maxAccelerometerX), xSmoothSpeed * Time.deltaTime);
	}

	void FixedUpdate () {
		// At 20 units per second for 10 seconds this adds 20, which GameController shows as a
		// distance of 2.
		currentDistance += currentSpeed * Time.deltaTime * 0.1f;
	}
	
	public void Update() {
		if (state == State.DESTROYED) {
			engineAudio.GetComponent<AudioSource>().Stop();
			// The car body stops, but its camera track keeps going forward at the last speed, so
			// the view moves away from the wreck.
			this.cameraTrack.Translate(0, 0, currentSpeed * Time.deltaTime);

			return;
		}
		if (state == State.PAUSED) {
			return;
		}

		// X must be clamped before UpdateRotation runs, because that method tests for an exact
		// match with the fence coordinate.
		UpdatePositionX();

		UpdateRotation();
		UpdateEngineSound();
		UpdateWheels();
		UpdateNitro();

		// Forward movement uses the nitro boost as well as the base speed, so the car moves faster
		// than currentSpeed while nitro is active.
		UpdatePositionZ();
	}
	private void UpdatePositionZ() {
		transform.Translate(0, 0, (currentSpeed + currentSpeedBoost) * Time.deltaTime);
	}
	private void UpdatePositionX() {
		// With user control disabled, the state and speed are also not updated here, so the car
		// keeps a constant speed.
		if (disableUserControl) {
			return;
		}
		Vector3 position = transform.position;

		// The pedal flags overwrite state every frame. Test mode then lets the arrow keys
		// overwrite it again.
		detectTouchInput();
		if (isInTestMode) {
			detectKeyInput();
		}
		position.x += xAxis;
		
		if (state == State.ACCELERATING) {
			vertical = 1;
			speedUp();
		} else if (state == State.BRAKING) {
			vertical = -1;
			slowDown();
		} else {
			vertical = 0;
			speedNormalize();
		}

		// Clamps X to the fence. The hit sound plays only on the frame the car first reaches the
		// fence, because isTouchingFence stays true until it leaves.
		if (position.x <= roadLeftX) {
			position.x = roadLeftX;
			if (!isTouchingFence && soundFenceHit != null) {
				effectsAudio.GetComponent<AudioSource>().PlayOneShot(soundFenceHit);
			}
			isTouchingFence = true;
		} else if (position.x >= roadRightX) {
			position.x = roadRightX;
			if (!isTouchingFence && soundFenceHit != null) {
				effectsAudio.GetComponent<AudioSource>().PlayOneShot(soundFenceHit);
			}
			isTouchingFence = true;
		}
		else {
			isTouchingFence = false;
		}

		transform.position = position;
	}
	
	void detectKeyInput() {
		// Testing
		if (Input.GetKey(KeyCode.UpArrow)) { //fwd
			state = State.ACCELERATING;
		} else if (Input.GetKey(KeyCode.DownArrow)) { //rev
			state = State.BRAKING;
		} else {
			state = State.NORMAL;
		}
		
		if (Input.GetKey(KeyCode.RightArrow)) { //right
			// Each held key adds 0.01 per frame to the lateral offset. LateUpdate's Lerp toward
			// the tilt target works against this buildup.
			xAxis += 0.01f;
		} 
		if (Input.GetKey(KeyCode.LeftArrow)) { //left
			xAxis += -0.01f;
		} 
	}
	
	void detectTouchInput() {
		if (gasPressed) {
			state = State.ACCELERATING;
		} else if (brakePressed) {
			state = State.BRAKING;
		} else {
			state = State.NORMAL;
		}

		if (rightPressed) { //right
			xAxis += 0.01f;
		} 
		if (leftPressed) { //left
			xAxis += -0.01f;
		} 
	}
	
	void speedUp() {
		// A car below minSpeed is lifted straight to it. For example, at 30 with accelerationZ 2
		// and deltaTime 0.02, the speed becomes 30.04, and it never passes maxSpeed.
		var speed = Mathf.Clamp(currentSpeed + accelerationZ * Time.deltaTime,
		                        minSpeed, maxSpeed);
		
		currentSpeed = speed;
		isBraking = false;
	}

	void slowDown() {
		// At 20 with the default -10 and deltaTime 0.02, the speed becomes 19.8. isBraking then
		// makes UpdateWheels draw both skid marks above 20.
		float speed = Mathf.Clamp(currentSpeed + brakeDeccelerationZ * Time.deltaTime,
		                        minSpeed, maxSpeed);
		
		currentSpeed = speed;
		isBraking = true;
	}

	void fenceSlowDown() {
		float speed = Mathf.Clamp(currentSpeed + fenceDeccelerationZ * Time.deltaTime,
		                          minSpeed, maxSpeed);
		
		currentSpeed = speed;
	}

	void speedNormalize() {
		// Coasting stops slowing the car once it is under minSpeed + 1. A car at 7.5 keeps that
		// speed until it brakes or accelerates.
		if (currentSpeed < minSpeed + 1) {
			return;
		}

		float speed = Mathf.Clamp(currentSpeed + deceleration * Time.deltaTime,
		                          minSpeed, maxSpeed);
		currentSpeed = speed;
		isBraking = false;
	}
	
	public void ToggleHeadlights() {
		if (this.headlights == null) {
			return;
		}
		bool active = !this.headlights.gameObject.activeSelf;
		this.headlights.gameObject.SetActive(active);
	}
	
	void UpdateRotation() {
		xRotation = 0;
		// Yaw and roll grow with speed. With xAxis 0.1 at speed 20, the yaw is 0.1 × 66 = 6.6, and
		// the roll is 0.1 × 74 = 7.4 with the default factor.
		yRotation = xAxis * (50 + currentSpeed * 0.8f);
		zRotation = xAxis * (50 + currentSpeed * zRotationFactor);

		Quaternion rotation;
		// At a fence, while still steering into it, the body is held straight instead of tilting
		// against the barrier.
		if (transform.position.x == roadLeftX && zRotation < 0)
		{
			rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}
		else if (transform.position.x == roadRightX && zRotation > 0)
		{
			rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}
		else
		{
			rotation = Quaternion.Euler(new Vector3(-xRotation, yRotation, zRotation));
		}
		
		// Slerp clamps its t to 1, so a t of 2 sets the target rotation directly in the same
		// frame.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 2.0f);
	}
	
	void UpdateWheels() {
		// A skid starts on yaw beyond ±6 above speed 15, or on braking above speed 20. The sound
		// plays only when the trail is first enabled, so each skid is heard once.
		if (yRotation > 6 && currentSpeed > 15.0f) {
			if (!leftSkid.enabled) {
				effectsAudio.GetComponent<AudioSource>().PlayOneShot(soundTireSkid);
			}
			leftSkid.enabled = true;
		} else if (yRotation < -6 && currentSpeed > 15.0f) {
			if (!rightSkid.enabled) {
				effectsAudio.GetComponent<AudioSource>().PlayOneShot(soundTireSkid);
			}
			rightSkid.enabled = true;
		} else if (isBraking && currentSpeed > 20) {
			if (!leftSkid.enabled) {
				effectsAudio.GetComponent<AudioSource>().PlayOneShot(soundTireSkid);
			}
			leftSkid.enabled = true;
			rightSkid.enabled = true;
		} else {
			leftSkid.enabled = false;
			rightSkid.enabled = false;
		}

		// Each wheel turns by currentSpeed degrees per frame around its local X axis.
		wheelFL.Rotate(currentSpeed, 0, 0, Space.Self);
		wheelFR.Rotate(currentSpeed, 0, 0, Space.Self);
		wheelRL.Rotate(currentSpeed, 0, 0, Space.Self);
		wheelRR.Rotate(currentSpeed, 0, 0, Space.Self);
	}
	
	void UpdateNitro() {
		if (IsNitroRunning) {
			// The boost moves toward 25 by a fraction of the gap, and the level decays the same
			// way. At deltaTime 0.02 the factor is 0.01, so a full tank falls below 0.05 after
			// about 300 frames, roughly 6 seconds.
			currentSpeedBoost = Mathf.Lerp(currentSpeedBoost, nitroSpeedBoostTarget, nitroRunningOutTime * Time.deltaTime);
			nitroLevel = Mathf.Lerp(nitroLevel, 0, nitroRunningOutTime * Time.deltaTime);
			if (nitroLevel < 0.05f) {
				effectsAudio.loop = false;
				effectsAudio.Stop();
				nitroLevel = 0;
				IsNitroRunning = false;
			}
		} else {
			// When nitro is off, the boost fades back toward 0 at the same rate instead of
			// dropping at once.
			currentSpeedBoost = Mathf.Lerp(currentSpeedBoost, 0, nitroRunningOutTime * Time.deltaTime);
		}

		if (nitroEmitter != null) {
			nitroEmitter.enableEmission = IsNitroRunning;
		}
	}

	void UpdateEngineSound() {
		int gear;
		float gearMinSpeed = 0.0f;
		float gearMaxSpeed = 0f;
		// Finds the first threshold above the current speed. With thresholds {10, 20, 30}, a speed
		// of 15 stops at gear 1.
		for (gear = 0; gear < gearRatio.Length; gear++)
			if (gearRatio[gear] > currentSpeed) break;
		
		if (gear == 0)
		{
			gearMinSpeed = 0;
			gearMaxSpeed = gearRatio [gear];
		} 
		else
		{
			gearMinSpeed = gearRatio [gear - 1];
			gearMaxSpeed = gearRatio [gear];
		}
		// The pitch runs from 1 to 2 across each gear band. With band 10–20 and speed 15, it is
		// (15 − 10) / 10 + 1 = 1.5, and it drops back to 1 at each shift.
		float pitch = ((currentSpeed-gearMinSpeed) / (gearMaxSpeed-gearMinSpeed))+1f;
	
		engineAudio.GetComponent<AudioSource>().pitch = pitch;
	}
	
	public void Reset() {
		state = State.NORMAL;
		// Puts the car back at its Awake position and makes it drivable, but leaves rotation,
		// speed and distance unchanged.
		transform.position = initPosition;
	}
	
	public void Pause() {
		engineAudio.GetComponent<AudioSource>().Stop();
		state = State.PAUSED;
	}
	
	public void Resume() {
		if (!disableSound) {
			engineAudio.GetComponent<AudioSource>().Play();
		}
		state = State.NORMAL;
	}
	
	public Transform GetCameraTrack() {
		return this.cameraTrack;
	}
}
