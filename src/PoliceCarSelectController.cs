/*
 * Stores the chosen vehicle's index in a static field shared across scenes.
 */
using UnityEngine;

public class PoliceCarSelectController: VehicleSelectController {
	
	public override void OnItemSelected(int itemIndex) {
		VehicleSelectController.SELECTED_VEHICLE_INDEX = itemIndex;
	}
}
