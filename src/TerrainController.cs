/*
 * Makes an endless road by recycling terrain parts in a ring. Reset lays every part end to end.
 * When the camera track passes 10 units beyond the part being driven, Update moves the next part
 * in the ring onto the end of the last active part and shows it. playerController must be set
 * before the first Update.
 */
using UnityEngine;

public class TerrainController : MonoBehaviour {
	public VehicleController playerController;

	public TerrainPart[] terrainParts;
	
	private int lastActiveTerrainPartIndex;
	
	private float switchTerrainDeltaZ = 10;
	
	// Use this for initialization
	void Start ()
    {
		if (terrainParts.Length<2)
		{
			Debug.LogError("there must be at least 2 terrain parts");
			gameObject.SetActive(false);
			return;
		}
		
		Reset();
	}
	
	public void Reset()
	{
		for (int i=0;i<terrainParts.Length;i++)
		{
			bool isActive = true;
			
			// Part 0 keeps its start, and each later part starts at the previous part's end.
			// Subtracting the start marker's local z turns that target into a transform position.
			// For example, with the previous end at 50 and a start delta of -5, the part moves to
			// 55, so an unrotated, unscaled start marker sits at 50.
			float trackStart = i < 1 ? 
				terrainParts[i].GetStartPositionZ() : 
					terrainParts[i-1].GetEndPositionZ();
			
			terrainParts[i].transform.position = new Vector3(
				terrainParts[i].transform.position.x,
				terrainParts[i].transform.position.y,
				trackStart - terrainParts[i].GetStartDelta());
			
			terrainParts[i].gameObject.SetActive(isActive);
		}
		
		// With 1 as the last active part, GetDrivingTerrainIndex reports part 0 as the one being
		// driven.
		lastActiveTerrainPartIndex = 1;
	}
	
	
	// Update is called once per frame
	void Update()
	{
		if (playerController.GetCameraTrackPosition().z > terrainParts[GetDrivingTerrainIndex()].GetEndPositionZ() + switchTerrainDeltaZ)
		{
			// With three parts: from 1 the next is 2 and part 0 is hidden; from 2 it wraps to 0;
			// from 0 it goes to 1. The last two steps hide nothing.
			int nextIndex = (lastActiveTerrainPartIndex+1) % terrainParts.Length;
			if (nextIndex > 1)
			{
				terrainParts[lastActiveTerrainPartIndex-1].gameObject.SetActive(false);
			}
			
			Vector3 nextTerrainPos = terrainParts[nextIndex].transform.position;
			nextTerrainPos.z = terrainParts[lastActiveTerrainPartIndex].GetEndPositionZ() - terrainParts[nextIndex].GetStartDelta();
			terrainParts[nextIndex].transform.position = nextTerrainPos;
			terrainParts[nextIndex].gameObject.SetActive(true);
			
			lastActiveTerrainPartIndex = nextIndex;
		}
    }
	
	private int GetDrivingTerrainIndex()
	{
		int retVal = lastActiveTerrainPartIndex-1;
		
		// The driving part is the one before the last active part, wrapping around: a last index
		// of 0 gives Length-1.
		retVal = retVal < 0 ? 
			terrainParts.Length-1 : 
				retVal;
		
		return retVal;
	}
}
