/*
 * Fires a burst of projectiles, one per angle in ShotAngles, first one second after Start and then
 * every ShotPeriod seconds. Each projectile is a clone of Tenis launched from ShotPoint with
 * Force. Once it passes EndPoint on the x axis, it is frozen, hidden and its particles are
 * stopped. It is destroyed when its tween of ShotPeriod seconds ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class TenisTrialAnimationController : MonoBehaviour {

    public float ShotPeriod;
    public float Force;
    public float[] ShotAngles;
    public Transform ShotPoint;
    public Transform EndPoint;
    public ArrowController Tenis;

	// Use this for initialization
	void Start () {
        InvokeRepeating("Shot", 1, ShotPeriod);	
	}
	
	public void Shot () {
        foreach(float angle in ShotAngles)
        {
            ArrowController NewTenis = Instantiate(Tenis, transform, false);
            NewTenis.transform.position = ShotPoint.position;
            NewTenis.transform.rotation = Quaternion.Euler(0, 0, angle);
            // Clearing the trails stops a clone from drawing a streak from where it was created to
            // ShotPoint.
            foreach (TrailRenderer trail in NewTenis.GetComponentsInChildren<TrailRenderer>(true))
            {
                trail.Clear();
            }
            NewTenis.gameObject.SetActive(true);
            NewTenis.shot(Force);

            TweenAction act = TweenAction.addTweenAction(NewTenis.gameObject, delegate (float value)
            {
                if (NewTenis.transform.position.x > EndPoint.position.x)
                {
                    NewTenis.GetComponentInChildren<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                    NewTenis.GetComponentInChildren<Image>().enabled = false;
                    foreach (ParticleSystem particle in NewTenis.GetComponentsInChildren<ParticleSystem>(true))
                    {
                        particle.Stop();
                    }
                }
            }, new Vector2(0, 1), ShotPeriod);

            // Each projectile lives for one ShotPeriod, so the previous burst is being removed as
            // the next one fires.
            act.onFinish = delegate
            {
                Destroy(NewTenis.gameObject);
            };
        }
    }


}
