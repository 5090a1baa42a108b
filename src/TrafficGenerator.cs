/*
 * Keeps a pool of traffic cars and, each LateUpdate, tries to place one inactive car in a random
 * lane ahead of the player, up to maxActiveVehicles at once. Start builds four mirrored lane
 * offsets and fills the pool. initTraffic copies playerController into each car, so
 * SetVehicleController must come before Start. onVehicleRemoved deactivates a car and frees a
 * slot. Spawned cars may be marked criminal, and in two-way mode the left lanes drive toward the
 * player.
 */
using UnityEngine;

public class TrafficGenerator : MonoBehaviour {
  public TrafficVehicleController[] vehicles;

  public static float[] lanePositions;
  public int vehicleCount = 0;
  public bool criminalCars = true;
  public int criminalCarsQuota = 25;

  private TrafficVehicleController[] vehiclesPool;
  private VehicleController playerController;

  public int totalVehiclesCount = 20;
  public float minDistanceBetweenVehicles = 5;

  public float minGenerationDistance = 30;
  public float maxGenerationDistance = 50;
  public int maxActiveVehicles = 4;

  public float aheadRemovingDistance = 60;
  public float backRemovingDistance = 10;

  public static bool IsTwoWay = false;

  public void SetVehicleController(VehicleController vc)
  {
    playerController = vc;
  }

  // Use this for initialization
  void Start () {
    lanePositions = new float[4];
    lanePositions[0] = -3.3f;
    lanePositions[1] = -1.2f;
    // The lanes are mirrored around x = 0: -3.3, -1.2, 1.2 and 3.3.
    lanePositions[2] = -lanePositions[1];
    lanePositions[3] = -lanePositions[0];
    vehicleCount = 0;

    initTraffic();
  }
	
	// Update is called once per frame
	void LateUpdate () {
    GenerateVehicle(UnityEngine.Random.Range(0,lanePositions.Length));
	}

	void GenerateVehicle(int laneIndex)
	{
		if (vehicleCount >= maxActiveVehicles)
		{
			return;
		}

		// If the random slot is in use, only the next slot is tried. Otherwise nothing spawns this
		// frame, and the next LateUpdate tries again.
		int index = Random.Range(0, vehiclesPool.Length);
		TrafficVehicleController vehicle = vehiclesPool[index];
		if (vehicle.gameObject.activeSelf)
		{
			if (index < vehiclesPool.Length - 1)
			{
				vehicle = vehiclesPool[index + 1];
			}
			else
			{
				return;
			}
			if (vehicle.gameObject.activeSelf)
			{
				return;
			}
		}

		vehicle.setLane(laneIndex, lanePositions[laneIndex]);
      
		// With the defaults, the car is placed 30 to 50 units ahead of the player.
		float minPos = playerController.transform.position.z + minGenerationDistance;
		float maxPos = playerController.transform.position.z + maxGenerationDistance;
		float pos = UnityEngine.Random.Range(minPos, maxPos);
      
		Vector3 newPos = vehicle.transform.position;
		newPos.z = pos;

		if (IsPositionAvailable (newPos)) {
			vehicle.gameObject.SetActive (true);
			vehicle.transform.position = newPos;
			vehicle.currentSpeed = Random.Range(10, 18);

			// CHECK IF IS CRIMINAL		
			if (criminalCars)
			{
				CriminalController criminalController = vehicle.transform.GetComponent<CriminalController>();
				// The quota is a percentage: Random.Range(0, 100) returns 0 to 99, so 25 marks
				// about one car in four as criminal.
				if (Random.Range(0, 100) < criminalCarsQuota)
				{
					criminalController.SetCriminal(true);
				}
				else
				{
					criminalController.SetCriminal(false);
				}

				CriminalDamageController cdc = vehicle.transform.GetComponent<CriminalDamageController>();
				if (cdc != null)
				{
					cdc.Reset();
				}
			}

			if (IsTwoWay)
			{
				vehicle.OvertakingEnabled = false;

				// Lanes 0 and 1 have negative x offsets, and in two-way mode they carry oncoming
				// traffic.
				if (laneIndex < 2)
				{
					vehicle.InitializeOppositeDirection ();
				}
				else
				{
					vehicle.InitializeNormalDirection ();
				}
			}
			else
			{
				vehicle.InitializeNormalDirection ();
			}

			// The active count grows only when a car is actually placed; it shrinks again in
			// onVehicleRemoved.
			vehicleCount++;
		} else {
			vehicle.gameObject.SetActive (false);
		}
	}

    private bool IsPositionAvailable(Vector3 position)
    {
        Vector3 p1 = position;
        p1.y += 0.5f;
        // With minDistanceBetweenVehicles at 5, the line runs from 10 units behind to 10 units
        // ahead, 0.5 above the spot. Any collider on it blocks the spawn.
        p1.z -= minDistanceBetweenVehicles * 2;

        Vector3 p2 = position;
        p2.y += 0.5f;
        p2.z += minDistanceBetweenVehicles * 2;

        return !Physics.Linecast(p1, p2);
    }

    void initTraffic()
    {
		vehiclesPool = new TrafficVehicleController[totalVehiclesCount];

		for (int i = 0; i < totalVehiclesCount; i++) {
			// The pool holds the vehicles array's own objects, not new instances. With 20 slots
			// over 4 cars, each car fills 5 slots.
			int vehicleIndex = i % vehicles.Length;
			Transform tVehicle = vehicles[vehicleIndex].transform;
			tVehicle.gameObject.SetActive (false);
			
			TrafficVehicleController script = tVehicle.GetComponent<TrafficVehicleController> ();
			script.playerController = playerController;
			script.trafficGenerator = this;
			vehiclesPool [i] = script;
		}
    }

  public void onVehicleRemoved(TrafficVehicleController vehicle) {
    vehicle.gameObject.SetActive(false);
    vehicle.Reset();
    // Lowering the count lets GenerateVehicle spawn another car on a later frame.
    vehicleCount--;
  }
}
