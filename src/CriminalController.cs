/*
 * Marks a traffic vehicle as the criminal or clears the mark. It shows or hides the "criminalMark"
 * child and switches the object's tag, and CriminalDamageController reads that tag to decide
 * whether the vehicle takes damage.
 */
using UnityEngine;

[RequireComponent (typeof (TrafficVehicleController))]
public class CriminalController: MonoBehaviour {
	public static string TAG = "criminal_vehicle";

	public bool isCriminal;
	Transform criminalMark;

	private TrafficVehicleController trafficVehicleController;

	void Awake() {
		this.trafficVehicleController = this.transform.GetComponent<TrafficVehicleController>();
		this.criminalMark = this.transform.FindChild("criminalMark");
	}

	public void SetCriminal(bool isCriminal) {
		this.isCriminal = isCriminal;
		this.criminalMark.gameObject.SetActive(isCriminal);

		if (isCriminal) {
			// The tag is the only state other components test, so both branches must set it.
			gameObject.tag = TAG;
		} else {
			gameObject.tag = TrafficVehicleController.TAG;
		}
		
	}
}
