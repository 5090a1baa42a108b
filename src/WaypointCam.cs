/*
 * Gathers every Transform under this object, the object's own included, into a static array that
 * FlyCam reads as waypoints. While draw is on, it also marks each one with spheres in the scene
 * view.
 */
using UnityEngine;

public class WaypointCam : MonoBehaviour
{
	public bool draw = true;
	public Color WaypointsColor = new Color(255.0f / 255.0f, 0 / 255.0f, 0 / 255.0f, 255.0f / 255.0f);
	public static Transform[] waypoints;

	void Awake()
	{
		waypoints = gameObject.GetComponentsInChildren<Transform> ();
	}

	void OnDrawGizmos()
	{
		if (draw) {
		
			// Refilled here so the drawn spheres follow the current children even outside play
			// mode, when Awake has not run.
			waypoints = gameObject.GetComponentsInChildren<Transform> ();

			foreach (Transform waypoint in waypoints) {
				Gizmos.color = WaypointsColor;
				Gizmos.DrawSphere (waypoint.position, 1);
				Gizmos.color = WaypointsColor;
				Gizmos.DrawWireSphere (waypoint.position, 6);
			}
		
		}

	}
}
