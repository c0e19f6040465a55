/*
 * Reports whether the order string has changed since the last Renew, treating a key that was never
 * renewed as new; Renew stores the current order and saves.
 */
using UnityEngine;

public class OrderPreference {
	string key;
	System.Func<string> order;

	public OrderPreference(System.Func<string> order, string key){
		this.order = order;
		this.key = key;
	}

	public bool hasNew(){
		string _order = order.Invoke ();
		if (!PlayerPrefs.HasKey (key) || !PlayerPrefs.GetString (key).Equals (_order)) {
			return true;
		}
		return false;
	}
	public void Renew(){
		PlayerPrefs.SetString (key, order.Invoke ());
		PlayerPrefs.Save ();
	}
}
