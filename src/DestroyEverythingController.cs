/*
 * Destroys any object that enters this object's 2D trigger or collides with its 2D collider.
 */
using UnityEngine;

public class DestroyEverythingController : MonoBehaviour
{
    void Start()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Destroy(other.gameObject);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Destroy(collision.gameObject);
    }
}
