/*
 * Drives a pop-up through an Animator "show" bool and raises inspector events around each
 * transition. show activates the object before setting the bool; hide only clears it and leaves
 * the object active, so fullyHide must be called separately to deactivate it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Popup : MonoBehaviour {

    // PRIVATE
    Animator _anim;
    public Animator anim
    {
        get
        {
            // The Animator is looked up on first use and cached.
            if (_anim == null)
                _anim = GetComponent<Animator>();
            return _anim;
        }
    }
    // END PRIVATE

    public Event popupEvent;

    public void show()
    {
        // onPotentialShow fires while the object may still be inactive; onShow fires only after
        // activation and the animator update.
        popupEvent.onPotentialShow.Invoke();
        gameObject.SetActive(true);
        anim.SetBool("show", true);
        popupEvent.onShow.Invoke();
    }

    public void hide()
    {
        popupEvent.onPotentialHide.Invoke();
        anim.SetBool("show", false);
        popupEvent.onHide.Invoke();
    }

    public void fullyHide()
    {
        gameObject.SetActive(false);
    }

    public void DestroyGameObject()
    {
        Object.Destroy(gameObject);
    }

    [System.Serializable]
    public class Event
    {
        public UnityEvent onPotentialShow;
        public UnityEvent onShow;
        public UnityEvent onPotentialHide;
        public UnityEvent onHide;
    }
}
