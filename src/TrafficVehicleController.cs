using UnityEngine;

public class TrafficVehicleController : VehicleController {

	public static new string TAG = "traffic_vehicle";

	public VehicleController playerController;
	public TrafficGenerator trafficGenerator;
	public bool OvertakingEnabled = true;

	private float followDistance = 6;
	private float laneChangeSpeed = 4;

	private int laneIndex;
	private float laneX;

	public void setLane(int laneIndex, float x) {
		this.laneIndex = laneIndex;
		laneX = x;

		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
	}

	public void InitializeNormalDirection() {
		transform.rotation = Quaternion.Euler(0, 0, 0);
	}

	public void InitializeOppositeDirection() {
		transform.rotation = Quaternion.Euler(0, 180, 0);
	}

	void Update() {
		// A car close ahead is followed at its speed, unless this one can move to a clear lane.
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.forward, out hit, followDistance)) {
			TrafficVehicleController vehicleAhead = hit.collider.GetComponent<TrafficVehicleController>();
			if (vehicleAhead != null && !(OvertakingEnabled && ChangeLane())) {
				currentSpeed = vehicleAhead.currentSpeed;
			}
		}

		Vector3 position = transform.position;
		position.x = Mathf.MoveTowards(position.x, laneX, laneChangeSpeed * Time.deltaTime);
		transform.position = position;
		transform.Translate(0, 0, currentSpeed * Time.deltaTime);

		float distance = transform.position.z - playerController.transform.position.z;
		if (distance < -trafficGenerator.backRemovingDistance || distance > trafficGenerator.aheadRemovingDistance) {
			trafficGenerator.onVehicleRemoved(this);
		}
	}

	private bool ChangeLane() {
		if (transform.position.x != laneX) {
			return true;
		}

		foreach (int lane in new int[] { laneIndex - 1, laneIndex + 1 }) {
			if (lane < 0 || lane >= TrafficGenerator.lanePositions.Length) {
				continue;
			}
			// Cast both ways, as a box that holds the start of a line is not seen by it.
			Vector3 back = new Vector3(TrafficGenerator.lanePositions[lane], transform.position.y, transform.position.z - followDistance);
			Vector3 front = back + Vector3.forward * followDistance * 2;
			if (!Physics.Linecast(back, front) && !Physics.Linecast(front, back)) {
				laneIndex = lane;
				laneX = TrafficGenerator.lanePositions[lane];
				return true;
			}
		}
		return false;
	}

	public void Reset() {
		currentSpeed = 0;
		laneX = transform.position.x;
	}
}
