using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CameraController1 : MonoBehaviour {

	public Transform target;
	public AudioSource audioSource;

	void Awake() {
		audioSource = GetComponent<AudioSource>();
	}

	void LateUpdate() {
		transform.position = target.position;
		transform.rotation = target.rotation;
	}
}
