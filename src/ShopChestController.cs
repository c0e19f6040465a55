/*
 * An empty component whose Start does nothing.
 */
using UnityEngine;

public class ShopChestController : MonoBehaviour
{
    void Start()
    {
        
    }
}
