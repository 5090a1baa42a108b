using UnityEngine;

public class UIPoliceController : MonoBehaviour {

	private PoliceController policeController;

	public void SetPoliceController(PoliceController policeController) {
		this.policeController = policeController;
	}

	public void OnSirenClicked() {
		policeController.TogglePoliceSiren();
	}
}
