/*
 * Shows how far the player and a computer opponent have driven along the level. Each z position is
 * mapped onto the span between the start and end points, and the result is fed to a slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelIndicatorsController: MonoBehaviour {
	public Transform levelStartPoint;
	public Transform levelEndPoint;

	public Transform player;
	public Transform comPlayer;

	public Slider playerProgress;
	public Slider comPlayerProgress;

	void Update() {
		// With start z 0, end z 1000 and the player at 250, the progress is 0.25. Values outside
		// the slider's range are clamped by the slider.
		float progress = (player.position.z - levelStartPoint.position.z) / (levelEndPoint.position.z - levelStartPoint.position.z);
		playerProgress.value = progress;

		progress = (comPlayer.position.z - levelStartPoint.position.z) / (levelEndPoint.position.z - levelStartPoint.position.z);
		comPlayerProgress.value = progress;
	}

	Transform[] GetChildren(Transform transform){
		Transform[] children = new Transform[transform.childCount];
		for (int i = 0; i < children.Length; i ++){
			children[i] = transform.GetChild(i);
		}
		return children;
	}
}
