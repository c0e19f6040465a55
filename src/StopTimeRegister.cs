/*
 * Freezes game time while any instance is enabled: each instance adds itself to a static list on
 * enable and removes itself on disable, then timeScale is set to 0 when the list is non-empty and
 * 1 when it empties. Any other timeScale value set elsewhere is overwritten on each change.
 */
using UnityEngine;
using System.Collections.Generic;

public class StopTimeRegister: MonoBehaviour{
    
	void OnEnable(){
		instances.Add (this);
		UpdateTimeScale ();
	}

	void OnDisable(){
		instances.Remove (this);
		UpdateTimeScale ();
	}

	void UpdateTimeScale(){
		if (instances.Count > 0)
			Time.timeScale = 0;
		else
			Time.timeScale = 1;
	}

	public static List<StopTimeRegister> instances = new List<StopTimeRegister> ();
}
