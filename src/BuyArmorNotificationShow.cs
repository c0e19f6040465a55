/*
 * Empty component: Start does nothing and there is no state.
 */
using UnityEngine;

public class BuyArmorNotificationShow : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }
}
