/*
 * Moves this object endlessly through WaypointCam's static waypoints. It turns gradually toward
 * the current waypoint and steps forward at a fixed speed. When the waypoint gets close it moves
 * on to the next one, looping back to the first.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour
{
	public float rotateSpeed = 1f;
	public float moveSpeed = 10f;
	public float magnitudeMax = 10f;

	int currentWaypoint;

	void Update()
	{
		if (WaypointCam.waypoints.Length > 0) {
		
			// Waypoint in local space; its magnitude is the distance in local units, measured
			// before this frame's move.
			Vector3 relativePoint = transform.InverseTransformPoint (new Vector3 (WaypointCam.waypoints [currentWaypoint].position.x, WaypointCam.waypoints [currentWaypoint].position.y, WaypointCam.waypoints [currentWaypoint].position.z));
			Vector3 waypointPoint = new Vector3 (WaypointCam.waypoints [currentWaypoint].position.x, WaypointCam.waypoints [currentWaypoint].position.y, WaypointCam.waypoints [currentWaypoint].position.z);

			Quaternion rotation = Quaternion.LookRotation (waypointPoint - transform.position);
			// Slerp by deltaTime times rotateSpeed covers a fraction of the remaining turn, e.g.
			// about 1/60 per frame at 60 fps with speed 1.
			transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * rotateSpeed);

			Vector3 forward = transform.TransformDirection (Vector3.forward);
			transform.position += forward * moveSpeed * Time.deltaTime;

			if (relativePoint.magnitude < magnitudeMax) {
				currentWaypoint++;

				// Wraps to the first waypoint after the last one, so the path loops forever.
				if (currentWaypoint >= WaypointCam.waypoints.Length) {
					currentWaypoint = 0;
				}
			}

		}
	}
}
