/*
 * Shows an image while a shot is in progress and, when the shot ends, plays the explosion
 * behaviour's particle effect if more than half a second of real time has passed since this
 * object's first frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrenadeExplodeAnimationController : MonoBehaviour {
    public Image image;
    public ExplodeBehavior BottleBreakAnimation;
    float startTime;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // This records the real time of the first frame. EndShoot measures from here, and it skips
        // the effect while startTime is still 0.
        if (startTime == 0)
        {
 
            startTime = Time.realtimeSinceStartup;
        }
    }

    public void StartShoot()
    {
        image.enabled = true;
    }

    public void EndShoot()
    {
        image.enabled = false;
        float deltaTime = Time.realtimeSinceStartup - startTime;
        if(startTime > 0 && deltaTime > 0.5f)
        {
            BottleBreakAnimation.PlayParticle();
        }
    }
}
