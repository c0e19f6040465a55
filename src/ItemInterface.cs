/*
 * First-come ownership: setOwner succeeds only while owner is still null.
 */
using UnityEngine;

public class ItemInterface : MonoBehaviour
{
    public GameObject owner;

    public virtual bool setOwner(GameObject newOwner)
    {
        if (owner != null)
            return false;

        owner = newOwner;

        return true;
    }
}
