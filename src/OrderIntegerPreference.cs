/*
 * Caches an int in PlayerPrefs tagged with an order string; getValue calls newValue again only
 * when the value key is missing or the stored order differs from what order returns now, so the
 * value changes once per change of order and is reused otherwise.
 */
using System;
using UnityEngine;

public class OrderIntegerPreference {
	System.Func<int> newValue;
	System.Func<string> order;
	string key;

	string valueKey;
	string orderKey;

	int defaultValue;

	public OrderIntegerPreference(System.Func<int> newValue, System.Func<string> order, string key, int defaultValue){
		this.newValue = newValue;
		this.order = order;
		this.key = key;
		this.defaultValue = defaultValue;

		// The value and its order live under two keys derived from key.
		valueKey = key + "value";
		orderKey = key + "order";
	}

	public int getValue(){
		string _order = order.Invoke ();
		if (!PlayerPrefs.HasKey (valueKey) || !PlayerPrefs.GetString (orderKey).Equals (_order)) {
			UpdateValue (newValue.Invoke(), _order);
		}
		return PlayerPrefs.GetInt (valueKey, defaultValue);
	}

	void UpdateValue(int newValue, string order){
		PlayerPrefs.SetInt(valueKey, newValue);
		PlayerPrefs.SetString (orderKey, order);
		PlayerPrefs.Save ();
	}
}
