using UnityEngine;

public class SaleNotificationController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
