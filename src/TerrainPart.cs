/*
 * Marks a segment's extent with start and end markers and reports their z values; the start
 * marker's local z lets TerrainController line segments up.
 */
using UnityEngine;

public class TerrainPart : MonoBehaviour {
	public GameObject startPoint;
	public GameObject endPoint;
	
	public float Length()
	{
		return endPoint.transform.position.z-startPoint.transform.position.z;
	}
	
	public float GetEndPositionZ()
	{
		return endPoint.transform.position.z;
	}
	
	public float GetStartPositionZ()
	{
		return startPoint.transform.position.z;
	}
	
	public float GetStartDelta()
	{
		return startPoint.transform.localPosition.z;
	}
}
