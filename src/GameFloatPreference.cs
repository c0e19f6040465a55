/*
 * Wraps one PlayerPrefs key as a float with a default for a missing key; each set writes and saves
 * PlayerPrefs immediately.
 */
using UnityEngine;

public class GameFloatPreference {
	string key;
	float defaultValue;

	public GameFloatPreference(string key, float defaultValue = 0f){
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public float value {
		get {
			return getValue ();
		}
		set {
			setValue (value);
		}
	}

	public float getValue(){
		return PlayerPrefs.GetFloat (key, defaultValue);
	}

	public void setValue(float value){
		PlayerPrefs.SetFloat (key, value);
		PlayerPrefs.Save ();
	}
}
