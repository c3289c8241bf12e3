/*
 * Empty MonoBehaviour: Start and Update have no bodies, so it does nothing.
 */
using UnityEngine;

public class ElseIfBuild : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
