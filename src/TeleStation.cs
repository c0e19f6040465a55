/*
 * Station that, on Awake, caches the TeleportController on its parent; its trigger callbacks have
 * empty bodies.
 */
using UnityEngine;

public class TeleStation : MonoBehaviour
{
    TeleportController teleport;
    private void Awake()
    {
        // Requires a parent transform, as the lookup goes through transform.parent.
        teleport = this.transform.parent.GetComponent<TeleportController>();
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D collision)
    {

    }
    void OnTriggerStay2D(Collider2D collision)
    {

    }
    void OnTriggerExit2D(Collider2D collision)
    {

    }
}
