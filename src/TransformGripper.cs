/*
 * Pins gripable to this object's position each frame; LateUpdate runs after every Update, so moves
 * made in Update are overridden.
 */
using UnityEngine;

public class TransformGripper : MonoBehaviour
{

    public Transform gripable;
    
    private void Start()
    {
    }

    private void LateUpdate()
    {
        if (gripable != null)
            gripable.position = transform.position;
    }
}
