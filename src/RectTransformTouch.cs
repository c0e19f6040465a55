/*
 * Turns mouse presses inside this object's RectTransform into events. onTouchDown fires when the
 * left button goes down inside the rect. onClicked fires when the button is released inside after
 * such a press.
 */
using UnityEngine;
using UnityEngine.Events;

public class RectTransformTouch : MonoBehaviour {
    public UnityEvent onTouchDown;
    public UnityEvent onClicked;
    private RectTransform rectTransform;
    private bool inTouchDown;

	void Start () {
        rectTransform = GetComponent<RectTransform>();
        if (rectTransform == null) {
            // Without a RectTransform the component removes itself.
            Destroy(this);
        }
    }
	
	void Update () {
		if (Input.GetMouseButtonDown(0))
        {
            // The screen point is mapped to world space through the main camera, then into this
            // object's local space, where rect is expressed.
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (rectTransform.rect.Contains(transform.InverseTransformPoint(mousePos)))
            {
                onTouchDown.Invoke(); 
                inTouchDown = true;
            }
        }
        // inTouchDown is cleared on any release, inside or outside the rect, so a later release
        // needs a new press to count as a click.
        if (Input.GetMouseButtonUp(0) && inTouchDown)
        {
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (rectTransform.rect.Contains(transform.InverseTransformPoint(mousePos)))
            {
                onClicked.Invoke();                
            }
            inTouchDown = false;
        }
    }
}
