/*
 * Drives a computer car through a sibling CarController. Each frame it first checks whether the
 * car has passed the finish z, then, unless control is off, it either brakes or accelerates at
 * random beyond the no-traffic distance, or it accelerates and casts rays forward from two radar
 * points. When a traffic vehicle is ahead it slows to that vehicle's speed and tries to change
 * lane using side raycasts. steeringDirection carries the chosen lane change across frames, so the
 * side already chosen is tried first.
 */
using UnityEngine;

public class AIController : MonoBehaviour {

    public static string TAG = "ai_driver";

    /// <summary>
    /// FinishCheck runs only while this is false.
    /// </summary>
    public bool checkingFinish;

    private bool disableAIControl;

	public RacerGameController racerGameController;

	public Transform frontLeftRadar, frontRightRadar;
	public CarController carController;

	/// <summary>
	/// Defaults to 0, so until SetFinishPositionZ is called the finish fires as soon as the car's z
	/// passes 0.
	/// </summary>
	private float finishPositionZ;
	/// <summary>
	/// Seconds spent stuck behind a traffic vehicle with both sides blocked; grows across frames
	/// until it reaches 2.
	/// </summary>
	private float deadlockTime;

	private SteeringDirection steeringDirection = SteeringDirection.NEUTRAL;

	private bool brakePreviouslyPressed;

	private bool finished;

	public void SetFinishPositionZ(float position) {
		finishPositionZ = position;
	}

    public void EnableControl(bool status) {
        // Turning control off blocks both player input on the car and the AI branch of Update;
        // finish checking still runs because it comes before that return.
        carController.disableUserControl = !status;
        disableAIControl = !status;
    }

    void Awake() {

        // Replaces any Inspector-assigned controller with the component on this object and sets it
        // up to be driven only by this script.
        carController = transform.GetComponent<CarController>();
        carController.isInTestMode = false;
        carController.tiltSteeringEnabled = false;
        carController.disableUserControl = true;
        carController.SetBrakeDeceleration(-25);
        carController.disableSound = true;
        // Sets the GameObject's tag so other scripts can recognise AI cars.
        tag = TAG;
    }

	void Update () {

        if(!checkingFinish) {
            FinishCheck();
        }

		if(disableAIControl) return;

		if(InNoTrafficArea()) {
			// Range with int arguments excludes the upper bound, giving 0–99, so about 20 percent
			// of frames brake and the rest accelerate.
			int choice = Random.Range(0, 100);
			if(choice < 20) carController.PressBrake();
			else carController.PressGas();
			return;
		}

        carController.PressGas();
		float distance = 1f;

		RaycastHit hit;
		// Rays go along world +z for 6 units; the right radar is cast only if the left misses, so
		// hit holds whichever hit first.
		if(Physics.Raycast(frontLeftRadar.position, new Vector3(0, 0, distance), out hit, 6f) || Physics.Raycast(frontRightRadar.position, new Vector3(0, 0, distance), out hit, 6f)) {
			// Any non-traffic obstacle ends the frame with the gas pressed and the steering flags
			// left as they were.
			if(hit.collider.tag != TrafficVehicleController.TAG) return;

			float speedAhead = hit.collider.transform.GetComponent<TrafficVehicleController>().currentSpeed;

			// Brakes only when more than 3 faster, e.g. ahead 10 and self 14 brakes, self 12 does
			// not.
			if(carController.currentSpeed > speedAhead+3f) {
                carController.PressBrake();
            }
			// Within 5 units the speed is set directly, e.g. ahead 10 gives 11, whatever braking
			// did above.
			if(hit.collider.transform.position.z-transform.position.z < 5) {
				carController.currentSpeed = speedAhead+1f;
			}

            // Neutral tries left before right; a car already steering keeps its side if that side
            // is still clear.
            if (steeringDirection == SteeringDirection.NEUTRAL) {

                if(CheckLeftSide()) {
                    carController.rightPressed = false;
                    carController.leftPressed = true;
                    steeringDirection = SteeringDirection.LEFT;
                } else if(CheckRightSide()) {
                    carController.leftPressed = false;
                    carController.rightPressed = true;
                    steeringDirection = SteeringDirection.RIGHT;
					deadlockTime = 0f;
                } else {
                    carController.currentSpeed = speedAhead;
                    steeringDirection = SteeringDirection.NEUTRAL;
					
					// Time accumulates only while both sides stay blocked; after 2 seconds the
					// vehicle ahead is sped up by 1.2, e.g. 10 to 12, and the count restarts.
					deadlockTime += Time.deltaTime;
					if(deadlockTime >= 2f) {
						hit.collider.transform.GetComponent<TrafficVehicleController>().currentSpeed *= 1.2f;
						deadlockTime = 0f;
					}
                }

            } else if (steeringDirection == SteeringDirection.RIGHT) {

                if (CheckRightSide()) {
                    carController.leftPressed = false;
                    carController.rightPressed = true;
                    steeringDirection = SteeringDirection.RIGHT;
                } else if (CheckLeftSide()) {
                    carController.rightPressed = false;
                    carController.leftPressed = true;
                    steeringDirection = SteeringDirection.LEFT;
					deadlockTime = 0f;
                } else {
                    carController.currentSpeed = speedAhead;
                    steeringDirection = SteeringDirection.NEUTRAL;
					
					deadlockTime += Time.deltaTime;
					if(deadlockTime >= 2f) {
						hit.collider.transform.GetComponent<TrafficVehicleController>().currentSpeed *= 1.2f;
						deadlockTime = 0f;
					}
                }

            } else if (steeringDirection == SteeringDirection.LEFT) {

                if (CheckLeftSide()) {
                    carController.rightPressed = false;
                    carController.leftPressed = true;
                    steeringDirection = SteeringDirection.LEFT;
                } else if (CheckRightSide()) {
                    carController.leftPressed = false;
                    carController.rightPressed = true;
                    steeringDirection = SteeringDirection.RIGHT;
					deadlockTime = 0f;
                } else {
                    carController.currentSpeed = speedAhead;
                    steeringDirection = SteeringDirection.NEUTRAL;
					
					deadlockTime += Time.deltaTime;
					if(deadlockTime >= 2f) {
						hit.collider.transform.GetComponent<TrafficVehicleController>().currentSpeed *= 1.2f;
						deadlockTime = 0f;
					}
                }
            }

		} else {
			// With nothing ahead, steering is released and the state returns to neutral.
			carController.leftPressed = false;
			carController.rightPressed = false;
			carController.PressGas();
			steeringDirection = SteeringDirection.NEUTRAL;
		}

	}

    private bool CheckLeftSide() {
		// A car within 0.75 units of the road's left edge x is never allowed to move left.
		if(Mathf.Abs(carController.transform.position.x - carController.roadLeftX) < 0.75f) return false;

        int recalculateStepX = 1;
        // Five rays fan to the left from ahead to behind, with reaches 5, 2.5, 2, 2.5 and 3; any
        // hit blocks the move, but the farthest forward ray blocks only above speed 15.
        if (Physics.Raycast(frontLeftRadar.position, new Vector3(-recalculateStepX, 0, 2), 5f) && carController.GetCurrentSpeed() > 15) {
            return false;
        }
        if (Physics.Raycast(frontLeftRadar.position, new Vector3(-recalculateStepX, 0, 1), 2.5f)) {
            return false;
        }
        if (Physics.Raycast(frontLeftRadar.position, new Vector3(-recalculateStepX, 0, 0), 2f)) {
            return false;
        }
        if (Physics.Raycast(frontLeftRadar.position, new Vector3(-recalculateStepX, 0, -1), 2.5f)) {
            return false;
        }
        if (Physics.Raycast(frontLeftRadar.position, new Vector3(-recalculateStepX, 0, -2), 3f)) {
            return false;
        }

        return true;
    }

    private bool CheckRightSide() {
		// Mirrors CheckLeftSide toward the road's right edge and with rays pointing to +x.
		if(Mathf.Abs(carController.transform.position.x - carController.roadRightX) < 0.75f) return false;

        int recalculateStepX = 1;
        if (Physics.Raycast(frontRightRadar.position, new Vector3(recalculateStepX, 0, 2), 5f) && carController.GetCurrentSpeed() > 15) {
            return false;
        }
        if (Physics.Raycast(frontRightRadar.position, new Vector3(recalculateStepX, 0, 1), 2.5f)) {
            return false;
        }
        if (Physics.Raycast(frontRightRadar.position, new Vector3(recalculateStepX, 0, 0), 2f)) {
            return false;
        }
        if (Physics.Raycast(frontRightRadar.position, new Vector3(recalculateStepX, 0, -1), 2.5f)) {
            return false;
        }
        if (Physics.Raycast(frontRightRadar.position, new Vector3(recalculateStepX, 0, -2), 3f)) {
            return false;
        }

        return true;
    }

	private bool InNoTrafficArea() {
		// Past this z the car ignores traffic logic entirely.
		return transform.position.z > racerGameController.GetNoTrafficDistance();
	}

	private void FinishCheck() {
		if(finished) return;

		// Reports the finish once with argument false; the finished flag stops repeat calls on
		// later frames.
		if(transform.position.z > finishPositionZ) {
			racerGameController.OnFinishEnter(false);
			finished = true;
		}
	}

	private enum SteeringDirection { LEFT, RIGHT, NEUTRAL }
}
