/*
 * Wraps one PlayerPrefs key as an int; the default is public so callers can read or change it, and
 * each set saves PlayerPrefs immediately.
 */
using UnityEngine;

public class GameIntegerPreference {
	string key;
	public int defaultValue;

	public GameIntegerPreference(string key, int defaultValue = 0){
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public int value {
		get {
			return getValue ();
		}
		set {
			setValue (value);
		}
	}

	public int getValue(){
		return PlayerPrefs.GetInt (key, defaultValue);
	}

	public void setValue(int value){
		PlayerPrefs.SetInt (key, value);
		PlayerPrefs.Save ();
	}
}
