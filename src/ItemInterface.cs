using UnityEngine;

public class ItemInterface : MonoBehaviour
{
    public GameObject owner;

    public virtual bool setOwner(GameObject gameObject)
    {
        if (owner != null)
            return false;

        owner = gameObject;

        return true;
    }
}
