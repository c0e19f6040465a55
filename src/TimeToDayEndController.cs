/*
 * Shows the time left until local midnight as H:MM:SS, refreshed once a second from Start, and
 * only while the object is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeToDayEndController : MonoBehaviour {
	Text _text;
	Text text{
		get {
			if (_text == null)
				_text = GetComponentInChildren<Text> ();
			return _text;
		}
	}

	void Start () {
		InvokeRepeating ("UpdateView", 0, 1);
	}

	public void UpdateView(){
		if(!gameObject.activeInHierarchy)
			return;

		// Tomorrow's midnight minus now, e.g. at 21:15:30 the span is 2:44:30.
		System.DateTime deadline = new System.DateTime (System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day).AddDays (1);
		System.DateTime now = System.DateTime.Now;
		System.TimeSpan time = deadline.Subtract (now);

		text.text = string.Format ("{0:D}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
	}
}
