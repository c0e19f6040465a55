/*
 * Scales the EventSystem drag threshold with screen density, once on Start and again whenever this
 * canvas rect changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpdateDragThreshold : MonoBehaviour {

    [SerializeField] private float referencePixelDrag = 8f;

    private void Start() {
        OnRectTransformDimensionsChange();
    }

    private void OnRectTransformDimensionsChange() {
        CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
        if (EventSystem.current != null && canvasScaler != null) {
            // Example: 480 dpi, 100 pixels per unit and a reference of 8 give 38.4, which rounds
            // to 38 px. Nothing changes without a current EventSystem or a CanvasScaler on this
            // object.
            EventSystem.current.pixelDragThreshold = Mathf.RoundToInt(Screen.dpi / canvasScaler.referencePixelsPerUnit * referencePixelDrag);
        }
    }
}
