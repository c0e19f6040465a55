/*
 * Exposes a public method that destroys this GameObject, so it can be wired to UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;

public class Destroyer : MonoBehaviour
{
    public void destroy()
    {
        Destroy(gameObject);
    }
}
