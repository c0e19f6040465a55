/*
 * Shows a popup with a title, body text and one button per label, each cloned from a hidden
 * template. The first click passes the pressed button's index to OnFinish and hides the popup.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class YesNoPopup : MonoBehaviour
{
    public Transform ButtonPrefab;
    public Text Title;
    public Text Content;
    public static void ShowPopup(string title, string content, string[] Buttons, Action<int> OnFinish)
    {
        YesNoPopup NewPopup = FuncGO.InstantiatePopup<YesNoPopup>("YesNoPopup");
        NewPopup.Title.text = title;
        NewPopup.Content.text = content;
        NewPopup.ButtonPrefab.gameObject.SetActive(false);
        // Shared by every button's closure, so only the first click counts, even if several
        // buttons are pressed before the popup finishes hiding.
        bool Clicked = false;
        for (int i = 0; i < Buttons.Length; i++)
        {
            // A per-iteration copy for the closure to capture, so the second button reports 1
            // rather than the loop's final value.
            int _i = i;
            Transform NewButton = Instantiate(NewPopup.ButtonPrefab, NewPopup.ButtonPrefab.parent, false);
            Button b = NewButton.GetComponent<Button>();
            Text t = NewButton.GetComponentInChildren<Text>();
            t.text = Buttons[i];
            b.onClick.AddListener(() =>
            {
                if (Clicked)
                {
                    return;
                }
                Clicked = true;
                OnFinish(_i);
                NewPopup.popup.hide();
            });
            NewButton.gameObject.SetActive(true);
        }
    }

    public Popup popup;


    void Start()
    {
        
    }
}
