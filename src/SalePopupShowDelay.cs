/*
 * Waits delay seconds after Start, calls SalePopupController.showTimelyPopup with its defaults,
 * then removes only this component, so the check runs once per instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SalePopupShowDelay : MonoBehaviour {

    public float delay;

    // Use this for initialization
    void Start () {
        StartCoroutine(showSalePopup(delay));
	}

    IEnumerator showSalePopup(float delay)
    {
        yield return new WaitForSeconds(delay);
        SalePopupController.showTimelyPopup();
        Destroy(this);
    }
}
