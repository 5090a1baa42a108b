/*
 * Holds a Renderer and a Transform, both hidden in the Inspector; no logic.
 */
using UnityEngine;

public class T4MBillBObjSC : MonoBehaviour {
	[HideInInspector]
	public Renderer Render;
	[HideInInspector]
	public Transform Transf;
}
