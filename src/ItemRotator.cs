using UnityEngine;

public class ItemRotator : MonoBehaviour {
	public float speed = 35;

	// Update is called once per frame
	void Update () {
		transform.Rotate(Vector3.up * Time.deltaTime * speed);
	}
}
