/*
 * Shows damage as "-" followed by the value through SetText; Start schedules its own destruction
 * through FuncGO.delayCoroutine with a delay of 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class BloodCountController : MonoBehaviour
{

	public Text text;

	// Use this for initialization
	void Start()
	{
		StartCoroutine(FuncGO.delayCoroutine(delegate
		{
			Object.Destroy(gameObject);
		}, 2));
	}

	public void SetText(int Blood)
	{
		text.text = "-" + Blood;
	}

}
