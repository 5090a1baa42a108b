using UnityEngine;

public abstract class VehicleSelectController : ItemSelectController {

	public static int SELECTED_VEHICLE_INDEX = 0;

	public override string PurchaseSuccessMessage() {
		return "Vehicle unlocked!";
	}

	public override string PurchaseFailedMessage() {
		return "Not enough money!";
	}
}
