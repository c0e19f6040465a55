/*
 * Drives a physics arrow in a 2D Unity scene from launch until it sticks into something. Awake
 * leaves the arrow idle with physics off and adds its colliders to a static list shared by all
 * arrows; shot turns physics on and sets the launch position and velocity. While the arrow flies,
 * Update keeps a short rolling history of its transform and applies torque to turn its nose toward
 * its velocity. On a collision, hit uses that history to estimate the impact point and angle, then
 * scores speed and angle against sharpness; a high enough score pins the arrow with a
 * FixedJoint2D, reparents it and raises onHit. A destroy timer, restarted on each shot and each
 * stick, removes the object.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System;
using System.Collections.Generic;

public class ArrowController : MonoBehaviour
{
	/// <summary>
	/// Carries the damage, the arrow itself and the collision to listeners; serializable so it can
	/// be wired in the inspector.
	/// </summary>
	[System.Serializable]
	public class ArrowEvent:UnityEvent<float,ArrowController,Collision2D>{}
    /// <summary>
    /// When true, hit skips every tag, shield and archer filter, and any recorded collision of a
    /// flying arrow sticks whatever its piercing score.
    /// </summary>
    public bool forceFixed = false;
	/// <summary>
	/// Multiplies the launch velocity built in shot.
	/// </summary>
	public float ShotForceScale = 1;
	/// <summary>
	/// When true, penetration depth uses a factor of 1 instead of the computed piercing score.
	/// </summary>
	public bool alwaysMaxPiercing = false;
	/// <summary>
	/// Sets the stick threshold to 0.1 / sharpness, so sharpness 2 needs a score above 0.05;
	/// infinity makes every hit stick.
	/// </summary>
	public float sharpness = 1;
	/// <summary>
	/// Fraction of the rect width pushed into the target at full score.
	/// </summary>
	public float piercing = 0.3f;
	public float lifeTime = 10;
	public bool arrowFixedIsTrigger = true;
	/// <summary>
	/// Upper bound on the launch speed returned by angleToSpeedToDestination.
	/// </summary>
	public float maxForce = 800;
    public ArrowEvent onHit = new ArrowEvent();
	[System.NonSerialized]
	public int weaponID;
    /// <summary>
    /// When true, a sticking arrow snaps to its recorded rotation and to the estimated hit point
    /// plus penetration.
    /// </summary>
    public bool refixPosition = true;
	public float damage = 100;
    private RectTransform _rectTransform;
    /// <summary>
    /// Gain for the torque that turns the nose toward the flight direction.
    /// </summary>
    private float torqueScale = 150;
    /// <summary>
    /// Collision speed at which the speed part of the piercing score reaches 1.
    /// </summary>
    private float maxVelocity = 800;
    private Rigidbody2D _rigidBody;
    /// <summary>
    /// Raised only around the hit call in OnCollisionEnter2D.
    /// </summary>
    private bool collisionChecking = false;
    public float destroyDelay = 0;
    /// <summary>
    /// At Start, this arrow's colliders stop colliding with every object carrying one of these
    /// tags.
    /// </summary>
    public string[] ignoreTags;
    /// <summary>
    /// A collider or rigidbody with one of these tags makes hit return without sticking, unless
    /// forceFixed is set.
    /// </summary>
    public string[] collidableTags;
	/// <summary>
	/// Makes the "firstCollide" animator trigger fire once per arrow.
	/// </summary>
	private bool firstCollide = false;
    /// <summary>
    /// Archer found under a struck shield's parent; later hits on that archer do not stick.
    /// </summary>
    private StickmanArcherController ignoreArcher;
    /// <summary>
    /// Cached lazily; if no RectTransform exists, every access searches again and returns null.
    /// </summary>
    private RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            if (_rectTransform == null)
            {
                return GetComponent<RectTransform>();
            }
            return _rectTransform;
        }

    }
    /// <summary>
    /// Static, so it is shared by every arrow: Awake adds each arrow's colliders and OnDestroy
    /// removes them.
    /// </summary>
    static List<Collider2D> arrowsCollider = new List<Collider2D>();
    /// <summary>
    /// Cached lazily in the same way as rectTransform.
    /// </summary>
    public Rigidbody2D rigidBody {
        get 
        {
            if (_rigidBody == null)
            {
                _rigidBody = GetComponent<Rigidbody2D>();
            }
            if (_rigidBody == null)
            {
                return GetComponent<Rigidbody2D>();
            }
            return _rigidBody;
        }
    }
    [System.NonSerialized]
    public ArrowStatus status;
    [System.NonSerialized]
    public Animator anim;
    private TransformRecord record;
    [System.NonSerialized]
    private float _realGravityScale = float.NaN;
    public float realGravityScale{
        get
        {
            if(float.IsNaN(_realGravityScale))
            {
                return GetComponent<Rigidbody2D>().gravityScale;
            }
            return _realGravityScale;
        }
    }
	public AudioClip arrowShotSound;
	public AudioClip arrowFixedSound;
	public AudioClip arrowFixedDamageSound;
	private AudioSource audioSource;
    /// <summary>
    /// Idle below needs a Rigidbody2D and a FixedJoint2D on this object, and the record must exist
    /// before the first Update.
    /// </summary>
    private void Awake()
	{
		if(arrowFixedSound == null)
		{
			arrowFixedSound = Resources.Load("arrowConnect",typeof(AudioClip)) as AudioClip;
		}
		if(arrowShotSound == null)
		{
			arrowShotSound = Resources.Load("shoot",typeof(AudioClip)) as AudioClip;
		}
		audioSource = gameObject.GetComponentInChildren<AudioSource>();
		if(audioSource == null)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}
		audioSource.playOnAwake = false;
		audioSource.volume = 0.4f;
        // Three snapshots, all seeded with the current transform, so hit can find a first and a
        // last entry before any frame has run.
        record = new TransformRecord(3, transform);
        anim = GetComponent<Animator>();
        Idle();
        foreach (Collider2D collider in getColliders())
        {
            arrowsCollider.Add(collider);
        }
        _realGravityScale = rigidBody.gravityScale;
    }
    /// <summary>
    /// FindGameObjectsWithTag finds active objects only, so tagged objects that appear after Start
    /// still collide.
    /// </summary>
    void Start()
    {
        ignoreTagsCollision(ignoreTags);
    }
	/// <summary>
	/// Cost grows as arrow colliders × tags × tagged objects × their colliders; the arrow's
	/// colliders include inactive children.
	/// </summary>
	private void ignoreTagsCollision(string[] tags)
	{
        //Ignore collider;
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>(true);
        foreach (Collider2D collider in colliders)
        {
            foreach (string tag in tags)
            {
                GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tag);
                foreach (GameObject obj in gameObjects)
                {
                    Collider2D[] collides = obj.GetComponents<Collider2D>();
                    foreach (Collider2D c in collides)
                    {
                        Physics2D.IgnoreCollision(collider, c);
                    }
                }
            }
        }
    }
    private IEnumerator autoDestroy(float time)
	{
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
    private Collider2D[] getColliders()
    {
        return GetComponentsInChildren<Collider2D>(true);
    }
    public Collider2D CastCollider;
    public bool RaycastCalculate = false;
    void UpdateRaycast()
    { }
    /// <summary>
    /// Paused time (timeScale 0) freezes both the history and the steering.
    /// </summary>
    void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        if (RaycastCalculate)
        {
            UpdateRaycast();
        }
        if (status == ArrowStatus.simulating && !collisionChecking)
        {
            // Shifts the history window by one frame, so the oldest and newest entries span two
            // frames.
            record.updateRecord();
        }
        if (collisionChecking)
        {
            Debug.Log("It Update while collider Enter");
        }
        if (status == ArrowStatus.simulating)
        {
            // Below speed 5 the direction of travel is too small to steer by, so no torque is
            // added.
            if (rigidBody.velocity.magnitude > 5)
            {
                //旋转角度矫正
                float angle = UniversalFunc.vector2toQuaternion(((transform.lossyScale.x < 0) ? -1 : 1) * rigidBody.velocity, 0).eulerAngles.z;
                float originAngle = transform.eulerAngles.z;
                float offset = offsetOfAngle(originAngle, angle);
                // The last three factors are speed × torqueScale × |offset| / 180; at speed 100
                // and offset 90 that is 100 × 150 × 0.5 = 7500, so larger errors and faster arrows
                // turn harder.
                this.rigidBody.AddTorque(UniversalFunc.laydau(offset) * rigidBody.velocity.magnitude * torqueScale * (Mathf.Abs(offset) / 180f), ForceMode2D.Force);
            }
        }
    }
    /// <summary>
    /// Wraps toAngle − fromAngle into [−180, 180): from 350 to 10, −340 + 180 = −160 becomes 200,
    /// and 200 − 180 = 20; from 10 to 350, 520 becomes 160, giving −20.
    /// </summary>
    private float offsetOfAngle(float fromAngle, float toAngle)
    {
        float offset = toAngle - fromAngle + 180;
        if (offset >= 360)
        {
            offset = offset % 360;
        }
        if (offset < 0)
        {
            offset = offset % 360;
            offset += 360;
        }
        offset -= 180;
        return offset;
    }
    /// <summary>
    /// The arrow stays frozen and unjointed until shot.
    /// </summary>
    private void Idle()
    {
        status = ArrowStatus.idle;
        rigidBody.simulated = false;
        GetComponent<FixedJoint2D>().enabled = false;
    }
    /// <summary>
    /// Solves for a launch speed along angle that reaches destPos under the prefab's gravity, caps
    /// it at maxForce and divides by √arrowGravityScale, so a scale of 4 halves it; an unreachable
    /// target or a NaN destination gives NaN.
    /// </summary>
    public float angleToSpeedToDestination(float angle, Vector3 fromPos, Vector3 destPos,float prefabGravityScale, float arrowGravityScale)
    {
        Debug.DrawLine(fromPos, destPos, Color.red, 5);
        if (float.IsNaN(destPos.x) || float.IsNaN(destPos.y))
        {
            return float.NaN;
        }
        Vector2 v = Quaternion.Euler(0, 0, angle) * new Vector2(1, 0);
        Vector2 vector = getForceByVector(v, destPos - fromPos, Physics2D.gravity * prefabGravityScale);
        if (!float.IsNaN(vector.x) && !float.IsNaN(vector.y))
        {
            return Mathf.Min(vector.magnitude, maxForce) / Mathf.Sqrt(arrowGravityScale);
            //发射速度在发射之前计算，因此和预先定制的重量有关
        }
        return float.NaN;
    }
    /// <summary>
    /// Same as above, but starts from the world position of the rect's centre, uses this arrow's
    /// live gravity scale, and does not divide by a gravity root.
    /// </summary>
    public float angleToSpeedToDestination(float angle, Vector3 destPos)
    {
        if (float.IsNaN(destPos.x) || float.IsNaN(destPos.y))
        {
            return float.NaN;
        }
        Vector2 v = Quaternion.Euler(0, 0, angle) * new Vector2(1, 0);
        Vector2 vector = getForceByVector(v, destPos - transform.TransformPoint(rectTransform.rect.center), Physics2D.gravity * rigidBody.gravityScale);
        if (!float.IsNaN(vector.x) && !float.IsNaN(vector.y))
        {
            return Mathf.Min(vector.magnitude,maxForce);
            //发射速度在发射之前计算，因此和预先定制的重量有关
        }
        return float.NaN;
    }
    public void shot(float speed)
    {
		shot(speed,0);
    }
    /// <summary>
    /// forceTime moves the arrow ahead along its ballistic path before physics takes over: position
    /// += v·t + g·t²/2 and velocity += g·t.
    /// </summary>
    public void shot(float speed, float forceTime = 0)
    {
		status = ArrowStatus.simulating;
        rigidBody.simulated = true;
        // Local +x in world space, including rotation and scale, so the launch follows the arrow's
        // facing; it is rescaled to the given speed times ShotForceScale.
        Vector2 vector = transform.TransformPoint(new Vector2(10, 0)) - transform.position;
        float magnitude = speed / vector.magnitude;
        Vector2 force = vector * magnitude * ShotForceScale;
        Vector2[] positionANdVelocity = getPositionAfterTime(transform.position, force, Physics2D.gravity * rigidBody.gravityScale, forceTime);
        transform.position = positionANdVelocity[0];
        rigidBody.velocity = positionANdVelocity[1];
        if (anim != null)
        {
            anim.SetTrigger("shot");
        }
        GetComponent<FixedJoint2D>().enabled = false;
        enableTrigger(false);
        // A negative destroyDelay turns automatic destruction off.
        if (destroyDelay >= 0)
        {
            invokeDestroy(destroyDelay);
        }
        // Slow shots at speed 20 or less play no sound.
        if(arrowShotSound != null && speed > 20)
		{
			audioSource.PlayOneShot(arrowShotSound);
		}
    }
    /// <summary>
    /// Sets the arrow's state to stuck and pins it to the collider's body; the sound depends on
    /// whether the collider sits under a StickmanArcherCharacter.
    /// </summary>
    private void Fixed(Collider2D collider)
    {
        status = ArrowStatus.fixedjoint;
        FixedJoint2D fixedJoint2D = GetComponent<FixedJoint2D>();
        fixedJoint2D.autoConfigureConnectedAnchor = false;
        // With a body, the joint links the arrow's origin to the same point in the body's local
        // space; without one, connectedAnchor is given in world coordinates.
        if (collider.attachedRigidbody)
        {
            fixedJoint2D.anchor = new Vector2(0, 0);
			fixedJoint2D.connectedAnchor = collider.attachedRigidbody.transform.InverseTransformPoint(transform.position);
            fixedJoint2D.connectedBody = collider.attachedRigidbody;
        }
        else
        {
            fixedJoint2D.connectedAnchor = transform.position;
        }
        fixedJoint2D.enabled = true;
		if(anim != null)
		{
			anim.SetTrigger("fixed");
		}
		if(collider.GetComponentInParent<StickmanArcherCharacter>() == null)
		{
			if(arrowFixedSound != null)
			{
				audioSource.PlayOneShot(arrowFixedSound);
			}
		}
		else
		{
			if(arrowFixedDamageSound != null)
			{
				audioSource.PlayOneShot(arrowFixedDamageSound);
			}
		}
		enableTrigger(arrowFixedIsTrigger);
        gameObject.layer = 13;
        // Destroy is deferred to the end of the frame; afterwards every Joint2D here is gone,
        // including the one set up above, and each Rigidbody2D stops simulating, so the arrow
        // follows the parent chosen in hit.
        foreach (Joint2D joint2D in GetComponents<Joint2D>())
        {
            Destroy(joint2D);
        }
        foreach (Rigidbody2D rigidbody2D in GetComponents<Rigidbody2D>())
        {
            rigidbody2D.simulated = false;
        }
    }
    /// <summary>
    /// Only a broken FixedJoint2D is handled: the arrow moves under the Canvas found by
    /// SybeViaFunc.getParent, gets a disabled joint copying the old settings, and is marked
    /// simulating again.
    /// </summary>
    private void OnJointBreak2D(Joint2D _brokenJoint)
    {
        FixedJoint2D brokenJoint = _brokenJoint as FixedJoint2D;
        if (brokenJoint == null)
        {
            return;
        }
		Debug.Log("break");
        transform.SetParent(SybeViaFunc.getParent(transform, typeof(Canvas)));
        enableTrigger(false);
        FixedJoint2D jointCopy = gameObject.AddComponent<FixedJoint2D>();
        jointCopy.connectedBody = brokenJoint.connectedBody;
        jointCopy.enabled = false;
        jointCopy.frequency = outInfinity(brokenJoint.frequency);
        jointCopy.dampingRatio = outInfinity(brokenJoint.dampingRatio);
        jointCopy.breakForce = outInfinity(brokenJoint.breakForce);
        jointCopy.breakTorque = outInfinity(brokenJoint.breakTorque);
        status = ArrowStatus.simulating;
    }
    /// <summary>
    /// Both +∞ and −∞ become float.MaxValue.
    /// </summary>
    private float outInfinity(float value)
    {
        if (float.IsInfinity(value))
        {
            return float.MaxValue;
        }
        return value;
    }
    private void enableTrigger(bool isTrigger)
    {
    }
    /// <summary>
    /// When RaycastCalculate is true, collisions are ignored here entirely.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collider)
	{
        if (!RaycastCalculate)
        {
            collisionChecking = true;
            hit(collider);
            collisionChecking = false;
        }
    }
	/// <summary>
	/// Needs at least two history entries to get a direction; otherwise it does nothing.
	/// </summary>
	private void hit(Collision2D collision)
	{
        if (record == null || record.statuses == null || record.statuses.Length <= 1)
        {
            return;
        }
        if (!forceFixed)
        {
            //hit specified tag
            if (collision.collider.tag.Equals("Shield") || (collision.rigidbody != null && collision.rigidbody.tag.Equals("Shield")))
            {
                // Any archer under the shield's parent is remembered, and later collisions with
                // that archer do not stick.
                ignoreArcher = collision.collider.transform.parent.GetComponentInChildren<StickmanArcherController>();
            }
            if(UniversalFunc.isExist(collision.collider.tag, collidableTags))
            {
                return;
            }
            if (collision.rigidbody != null && UniversalFunc.isExist(collision.rigidbody.tag, collidableTags))
            {
                return;
            }

            // The hit archer is found by walking up from the collider.
            StickmanArcherController behit = collision.collider.GetComponentInParent<StickmanArcherController>();
            if (ignoreArcher != null && behit != null && behit == ignoreArcher)
            {
                return;
            }

            // An archer whose parent holds a ShieldController anywhere below it, active or not,
            // blocks sticking.
            if (behit != null)
            {
                if(behit.transform.parent.GetComponentInChildren<ShieldController>(true) != null)
                {
                    return;
                }
            }

        }

        Vector2 velocity = -SybeViaFunc.collisionVelocity(collision);
		Rigidbody2D hitRigidbody = collision.collider.attachedRigidbody;
        // Oldest snapshot, about two frames back.
        Vector3 origin = record.statuses[0].position;
        // Extrapolates past the newest snapshot: oldest (0,0) and newest (1,0) give (2,0).
        Vector3 lerp2 = Vector2.LerpUnclamped(record.statuses[0].position, record.statuses[record.statuses.Length - 1].position, 2);
        // getHitPoint returns the segment end when the ray misses, so comparing with lerp2 detects
        // a miss.
        Vector3 point = getHitPoint(origin, lerp2, collision.collider.gameObject);
        if (point == lerp2)
        {
            // Retries with a much longer ray along the same line: with origin (0,0) and lerp2
            // (2,0), pos1 = (−18,0) and pos2 = (1000,0).
            Vector3 pos1 = Vector3.LerpUnclamped(lerp2, origin, 10);
            Vector3 pos2 = origin + (lerp2 - origin).normalized * 1000;
            point = getHitPoint(pos1, pos2, collision.collider.gameObject);
            // Still a miss, so the contact point, or failing that the collider's position, is used
            // instead.
            if (point == pos2)
            {
                //the hit point could not be calculated by offline simulating, use the closest point of the collider
                if (collision.contacts.Length != 0)
                {
                    point = collision.contacts[0].point;
                }
                else
                {
					point = collision.collider.transform.position;
                }
            }
        }

        // Newest recorded rotation.
        Quaternion rotation = record.statuses[record.statuses.Length - 1].rotation;
        // Angle between the arrow's facing and its travel, folded to 0–90 so that a reversed arrow
        // counts as aligned.
        float angle = Quaternion.Angle(Quaternion.FromToRotation(Vector2.right, SybeViaFunc.collisionVelocity(collision)), rotation);
		if(angle>90)
		{
			angle = 180-angle;
		}
		// At speed 400 this is 0.5^0.95 ≈ 0.517.
		float speedPiercingValue = Mathf.Pow(Mathf.Min(maxVelocity, (SybeViaFunc.collisionVelocity(collision).magnitude)) / maxVelocity,0.95f); //直接影响fixed的速度系数
		// At 30° this is (60/90)^4 ≈ 0.198; combined with 0.517 the score is about 0.102, just
		// above the 0.1 threshold for sharpness 1.
		float anglePiercingValue = Mathf.Pow((90-angle)/90,4);	//直接影响fixed的角度系数
		float piercingValue = speedPiercingValue * anglePiercingValue;
		if(!firstCollide)
		{
			firstCollide = true;
			if(anim != null)
			{
				anim.SetTrigger("firstCollide");
			}
		}
		//扎到了
		if (forceFixed || float.IsInfinity(sharpness) || piercingValue > 0.1f / sharpness)
        {
			// Only a flying arrow can stick, so a second collision in the same flight returns
			// here.
			if(status!=ArrowStatus.simulating)
			{
				return;
			}
			status=ArrowStatus.fixedjoint;
            if (refixPosition)
            {
                transform.rotation = rotation;
            }
            RectTransform r = GetComponent<RectTransform>();
			// With score 0.102, piercing 0.3, width 100 and scale 1, the arrow moves about 3.06
			// units past the hit point.
			float penetration = (alwaysMaxPiercing?1:piercingValue) * piercing * r.rect.width * transform.lossyScale.x; //透入物中的比例长度
			if (refixPosition)
			{
				transform.position = point + (transform.rotation * new Vector2(penetration, 0));
			}
			// The arrow is parented to the hit rigidbody's transform if there is one, else to the
			// collider's transform, so it moves with what it struck.
			transform.SetParent(hitRigidbody != null && hitRigidbody.transform != null ? hitRigidbody.transform : collision.collider.transform);
			Fixed(collision.collider);
            // Restarts the timer, so a stuck arrow lasts destroyDelay counted from impact.
            if (destroyDelay >= 0)
            {
                invokeDestroy(destroyDelay);
            }
			onHit.Invoke(damage,this,collision);
		}
	}
	/// <summary>
	/// Finds the launch velocity parallel to forceVector that reaches dest under constant
	/// acceleration: with vx = r·vy, x − r·y = (ax − r·ay)·t²/2 gives t, and then vy = y/t −
	/// ay·t/2.
	/// </summary>
	private Vector2 getForceByVector(Vector2 forceVector,Vector2 dest,Vector2 accleration)
	{
		float x = dest.x;
		float y = dest.y;
		float ratio = forceVector.x / forceVector.y;
		float accleration_x = accleration.x;
		float accleration_y = accleration.y;
		// At 45° toward (10,0) with gravity (0,−9.81), t ≈ 1.428 and both components ≈ 7.0; a
		// negative root argument makes the result NaN, which callers test for.
		float time = Mathf.Sqrt(-2 * (x - y * ratio) / (accleration_y * ratio - accleration_x));
		float result_x = (y / time - accleration_y * time / 2) * ratio;
		float result_y = result_x / ratio;
		return new Vector2(result_x,result_y);
	}
	/// <summary>
	/// Constant-acceleration kinematics; returns {position, velocity}.
	/// </summary>
	private Vector2[] getPositionAfterTime(Vector2 position,Vector2 velocity,Vector2 acceleration,float time)
	{
		Vector2 p = new Vector2(sAfterTime(position.x, velocity.x, acceleration.x, time),sAfterTime(position.y, velocity.y, acceleration.y, time));
		Vector2 v = new Vector2(velocityAfterTime(velocity.x, acceleration.x,time), velocityAfterTime(velocity.y, acceleration.y, time));
		return new Vector2[]{p,v};
	}
	private float sAfterTime(float s, float v, float a, float t)
	{
		return s + v * t + a * t * t / 2;
	}
	private float velocityAfterTime(float v, float a, float t)
	{
		return v + a * t;
	}
	/// <summary>
	/// Starts the particle.
	/// </summary>
	/// <param name="name">Name.</param>
	public void startParticle(string name)
	{
		// Transform.Find also accepts a relative path; a missing child or a child without a
		// ParticleSystem does nothing.
		Transform trans = transform.Find(name);
		if(trans == null)
		{
			return;
		}
		ParticleSystem particle = trans.GetComponent<ParticleSystem>();
		if(particle == null)
		{
			return;
		}
		particle.Play();
	}
	/// <summary>
	/// Stops the particle.
	/// </summary>
	/// <param name="name">Name.</param>
	public void stopParticle(string name)
	{
		Transform trans = transform.Find(name);
		if(trans == null)
		{
			return;
		}
		ParticleSystem particle = trans.GetComponent<ParticleSystem>();
		if(particle == null)
		{
			return;
		}
		particle.Stop();
	}
    /// <summary>
    /// A 0.4 s tween with an empty update serves only as a timer; its onFinish stops the particles.
    /// </summary>
    public void stopParticleDelay(string name)
    {
        Transform trans = transform.Find(name);
        if (trans == null)
        {
            return;
        }
        ParticleSystem particle = trans.GetComponent<ParticleSystem>();
        if (particle == null)
        {
            return;
        }
        TweenAction action = TweenAction.addTweenAction(particle.gameObject, delegate (float value) { }, new Vector2(0,1), 0.4f, null);
        action.onFinish = delegate ()
        {
            particle.Stop();
        };
    }
    /// <summary>
    /// Same as stopParticleDelay with a 0.2 s delay.
    /// </summary>
    public void stopParticleDelay0p2(string name)
    {
        Transform trans = transform.Find(name);
        if (trans == null)
        {
            return;
        }
        ParticleSystem particle = trans.GetComponent<ParticleSystem>();
        if (particle == null)
        {
            return;
        }
        TweenAction action = TweenAction.addTweenAction(particle.gameObject, delegate (float value) { }, new Vector2(0, 1), 0.2f, null);
        action.onFinish = delegate () {
            particle.Stop();
        };
    }
    /// <summary>
    /// Same as stopParticleDelay with a 0.1 s delay.
    /// </summary>
    public void stopParticleDelay0p1(string name)
    {
        Transform trans = transform.Find(name);
        if (trans == null)
        {
            return;
        }
        ParticleSystem particle = trans.GetComponent<ParticleSystem>();
        if (particle == null)
        {
            return;
        }
        TweenAction action = TweenAction.addTweenAction(particle.gameObject, delegate (float value) { }, new Vector2(0, 1), 0.1f, null);
        action.onFinish = delegate () {
            particle.Stop();
        };
    }
    /// <summary>
    /// Cancels any pending destroy timer; safe to call when none is running.
    /// </summary>
    public void stopDestroy()
    {
        if (destroyCoroutine != null)
        {
            StopCoroutine(destroyCoroutine);
        }
        destroyCoroutine = null;
    }
    private Coroutine destroyCoroutine;
    /// <summary>
    /// Replaces any pending timer, so only the latest delay counts.
    /// </summary>
    public void invokeDestroy(float time)
    {
        stopDestroy();
        destroyCoroutine = StartCoroutine(destroyAfter(time));
    }

    IEnumerator destroyAfter(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
    /// <summary>
    /// Casts along from→to and returns the first reported hit on the given object.
    /// </summary>
    private Vector2 getHitPoint(Vector2 from, Vector2 to, GameObject gameObject)
    {
        Vector2 tPos = to - from;
        RaycastHit2D[] results = Physics2D.RaycastAll(from, tPos, tPos.magnitude);
        foreach (RaycastHit2D result in results)
        {
            if (result.collider.transform.gameObject == gameObject)
            {
                return result.point;
            }
        }
        // Acts as the miss value that callers compare against.
        return to;
    }
    /// <summary>
    /// Keeps the shared collider list free of destroyed arrows.
    /// </summary>
    private void OnDestroy()
    {
        foreach (Collider2D collider in getColliders())
        {
            arrowsCollider.Remove(collider);
        }
    }
    /// <summary>
    /// World-space snapshot of position and rotation.
    /// </summary>
    private class TransformStatus
    {
        public Vector3 position;
        public Quaternion rotation;
        public TransformStatus(Transform transform)
        {
            position = transform.position;
            rotation = transform.rotation;
        }
    }
    /// <summary>
    /// Fixed-length sliding window: index 0 is the oldest snapshot and the last index the newest.
    /// </summary>
    private class TransformRecord
    {
        public TransformStatus[] statuses;
        Transform transform;
        public TransformRecord(int length, Transform transform)
        {
            statuses = new TransformStatus[length];
            this.transform = transform;
            for (int i = 0; i < statuses.Length; i++)
            {
                statuses[i] = new TransformStatus(transform);
            }
        }
        /// <summary>
        /// Shifts every entry down by one and appends a fresh snapshot of the current transform.
        /// </summary>
        public void updateRecord()
        {
            statuses[0] = null;
            for (int i = 0; i < statuses.Length - 1; i++)
            {
                statuses[i] = statuses[i + 1];
            }
            statuses[statuses.Length - 1] = new TransformStatus(transform);
        }
    }
    /// <summary>
    /// idle before shot, simulating in flight, fixedjoint once stuck.
    /// </summary>
    public enum ArrowStatus
    {
        idle, simulating, fixedjoint
    }
}
