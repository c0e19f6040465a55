/*
 * Toggles a slide-in item panel and keeps its shown or hidden state in PlayerPrefs under "panel",
 * so the panel returns in the same state on the next launch. Start snaps the panel to a fixed x
 * position for that state without playing the move. Later toggles drive the Animator's "show" flag
 * instead.
 */
using UnityEngine;

public class ItemPanelButton : MonoBehaviour
{
    public ItemPanelController panel;
    Animator anim;

    string panelKey = "panel";
    // Use this for initialization
    void Start()
    {
        anim = panel.GetComponent<Animator>();

        if (isShow())
        {
            initShowPanel();
        }
        else
        {
            initHidePanel();
        }
    }

    public void switchPanel()
    {
        if (isShow())
        {
            hidePanel();
        }
        else
        {
            showPanel();
        }
    }

    public void showPanel()
    {
        panel.showPanel(true);
        anim.SetBool("show", true);
        setShow(true);
    }

    public void hidePanel()
    {
        anim.SetBool("show", false);
        setShow(false);
    }

    public void initShowPanel()
    {
        panel.transform.position = new Vector3(-346.2f, panel.transform.position.y, panel.transform.position.z);
        panel.showPanel(true);
        anim.SetBool("show", true);
        setShow(true);
    }

    public void initHidePanel()
    {
        panel.transform.position = new Vector3(126.4f, panel.transform.position.y, panel.transform.position.z);
        anim.SetBool("show", false);
        panel.showPanel(false);
    }

    bool isShow()
    {
        // The default of 1 means the panel starts shown on the first run.
        return PlayerPrefs.GetInt(panelKey, 1) == 1;
    }

    void setShow(bool show)
    {
        PlayerPrefs.SetInt(panelKey, show ? 1 : 0);
        PlayerPrefs.Save();
    }
}
