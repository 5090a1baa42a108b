using UnityEngine;
using UnityEngine.UI;

public class UIShooterController : MonoBehaviour {

	public Slider healthBar;

	public bool IsFiring;

	public void OnFireDown() {
		IsFiring = true;
	}

	public void OnFireUp() {
		IsFiring = false;
	}
}
