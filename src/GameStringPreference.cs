/*
 * Wraps one PlayerPrefs key as a string whose default is null unless one is given; each set saves
 * PlayerPrefs immediately.
 */
using UnityEngine;

public class GameStringPreference {
	string key;
	string defaultValue;

	public GameStringPreference(string key, string defaultValue = null){
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public string value {
		get {
			return getValue ();
		}
		set {
			setValue (value);
		}
	}

	public string getValue(){
		return PlayerPrefs.GetString (key, defaultValue);
	}

	public void setValue(string value){
		PlayerPrefs.SetString (key, value);
		PlayerPrefs.Save ();
	}
}
