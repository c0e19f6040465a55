/*
 * Freezes the StickmanArcherCharacter this object is parented under for three seconds, then
 * unfreezes it and removes itself. It mirrors its own scale and x position when the archer faces
 * left. The destroyed flag makes repeated destroy calls do nothing.
 */
using UnityEngine;

public class FreezeElement : MonoBehaviour
{
    private StickmanArcherCharacter archer;

    private bool destroyed = false;

    private void Start()
    {
        archer = transform.parent.GetComponent<StickmanArcherCharacter>();

        archer.freeze = true;
        
        if (archer.archer.transform.localScale.x < 0)
        {
            transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);

            transform.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y,
                                                  transform.localPosition.z);
        }

        Invoke("destroy", 3);
    }

    public void destroy()
    {
        if (destroyed)
            return;

        destroyed = true;
        archer.freeze = false;

        Destroy(gameObject);
    }
}
