/*
 * Fills an unassigned Text reference from this object's own Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugView : MonoBehaviour
{
    public Text text;
    private void Awake()
    {
        if(text == null)
        {
            text = GetComponent<Text>();
        }
    }
}
