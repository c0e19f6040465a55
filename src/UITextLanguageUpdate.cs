/*
 * Once, in Awake, replaces a Text's content with the localized string for textID, keeping the old
 * text if the result is blank, then removes this component. Without a Text, it returns early and
 * the component stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextLanguageUpdate : MonoBehaviour
{
    public string textID;

    void Awake()
    {
        Text text = GetComponent<Text>();
        if (text == null)
        {
            return;
        }

        string txt = GameLanguage.gameTexts.getText(textID);
        if (txt.Trim().Length != 0)
        {
            text.text = txt;
        }

        Destroy(this);
    }
}
