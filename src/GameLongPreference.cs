/*
 * Stores a long in PlayerPrefs as its decimal string, since PlayerPrefs has no long type; the
 * default is kept as a string and parsed through FuncStr.parseLong on each read.
 */
using UnityEngine;

public class GameLongPreference {
	string key;
	string defaultValue;

	public GameLongPreference(string key, long defaultValue = 0){
		this.key = key;
		this.defaultValue = defaultValue.ToString();
	}

	public long value {
		get {
			return getValue ();
		}
		set {
			setValue (value);
		}
	}

	public long getValue(){
		return FuncStr.parseLong (PlayerPrefs.GetString (key, defaultValue));
	}

	public void setValue(long value){
		PlayerPrefs.SetString (key, value.ToString());
		PlayerPrefs.Save ();
	}
}
