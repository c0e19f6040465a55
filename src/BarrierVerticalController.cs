/*
 * Animation hooks for a barrier: End sets the Animator's "End" bool, and Destroy removes this
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class BarrierVerticalController : MonoBehaviour
{
    public Animator Anim;

    // Use this for initialization
    void Start()
    {

    }

    public void End()
    {
        Anim.SetBool("End", true);
    }

    /// <summary>
    /// Named Destroy, so the engine call is written out in full to avoid calling itself.
    /// </summary>
    public void Destroy()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
