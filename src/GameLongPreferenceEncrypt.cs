/*
 * Stores a long in PlayerPrefs as a decimal string passed through EncryptString.Encrypt, and
 * reverses both steps on read with Decrypt and FuncStr.parseLong; each write saves at once.
 */
using UnityEngine;

public class GameLongPreferenceEncrypt {
	string key;
	string defaultValue;

	public GameLongPreferenceEncrypt(string key, long defaultValue = 0){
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
		return FuncStr.parseLong (EncryptString.Decrypt(PlayerPrefs.GetString (key, defaultValue)));
	}

	public void setValue(long value){
		PlayerPrefs.SetString (key, EncryptString.Encrypt(value.ToString()));
		PlayerPrefs.Save ();
	}
}
