using UnityEngine;

public class VehicleController : MonoBehaviour {

	public static string TAG = "Player";

	public float currentSpeed;
	public float currentSpeedBoost;

	protected Transform cameraTrack;

	public float GetCurrentSpeed() {
		return currentSpeed + currentSpeedBoost;
	}

	public Vector3 GetCameraTrackPosition() {
		return cameraTrack.position;
	}
}
