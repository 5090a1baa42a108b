/*
 * Empty MonoBehaviour; attaching it adds no behaviour, only a marker component.
 */
using UnityEngine;

public class T4MPartSC : MonoBehaviour {
}
