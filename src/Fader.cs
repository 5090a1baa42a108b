/*
 * Fades a canvas group in each time the object is enabled: alpha starts at 0.1, eases toward 1,
 * and snaps to 1 once it passes 0.9. Disabling resets alpha to 0.1 for the next fade.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class Fader : MonoBehaviour {

	CanvasGroup canvasGroup;
	bool fadingIn;
	public float speed = 6.5f;
	
	void Awake () {
		canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0.1f;
	}

	void OnEnable() {
		fadingIn = true;
	}

	void OnDisable () {
		fadingIn = false;
		canvasGroup.alpha = 0.1f;
	}

	void Update () {
		if (!fadingIn) {
			return;
		}

		// Each frame closes a fraction of the gap to 1. Past 0.9 the alpha snaps to 1, so the fade
		// ends instead of creeping toward 1.
		canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1, Time.deltaTime * speed);
		if (canvasGroup.alpha > 0.9f) {
			canvasGroup.alpha = 1;
			fadingIn = false;
		}
		
	}
}
