/*
 * Fades a light linearly to zero over life seconds. If killAfterLife is set, the object is
 * destroyed once the intensity reaches zero.
 */
using UnityEngine;

namespace PixelArsenal
{
    public class PixelArsenalLightFade : MonoBehaviour
    {
        Light li;
        float initIntensity;
        [Header("Seconds to dim the light")]
        public float life = 0.2f;
        public bool killAfterLife = true;

        void Start()
        {
            if (gameObject.GetComponent<Light>())
            {
                li = gameObject.GetComponent<Light>();
                initIntensity = li.intensity;
            }
            else
            {
                print("No light object found on " + gameObject.name);
            }
        }

        void Update()
        {
            if (gameObject.GetComponent<Light>())
            {
                // Each frame removes that frame's share of the starting intensity, e.g. intensity
                // 2 with life 0.2 drops by 10 per second.
                li.intensity -= initIntensity * (Time.deltaTime / life);

                if (killAfterLife)
                {
                    if (li.intensity <= 0)
                        Destroy(gameObject);
                }
            }
        }
    }
}
