/*
 * MonoBehaviour with empty Start and Update; it has no behaviour yet.
 */
using UnityEngine;

public class AimingGuideViewController : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
