/*
 * Makes a falling 2D body bounce off the y level of the scene object named BounceGround, losing
 * speed on each bounce, and settles it once a bounce gets too weak. Start caches the ground
 * transform and the Rigidbody2D. Update then runs the ground check every frame, and checkVelocity
 * either reflects the vertical speed or stops the body and removes this component.
 */
using UnityEngine;

public class BounceWithGroundEffect : MonoBehaviour {
    public bool setSoundOnGround;
    Transform bounceGround;
    Rigidbody2D objectRigidby2D;
    /// <summary>
    /// Fraction of velocity kept on each bounce, applied to both axes.
    /// </summary>
    public float decayVelocity=0.3f; 

	// Use this for initialization
	void Start ()
    {
        bounceGround = GameObject.Find("BounceGround").transform;
        objectRigidby2D = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        raycasDistanceTest();
	}

    public void raycasDistanceTest()
    {
        if (objectRigidby2D == null) return;
        // Only a body that is falling or at rest is checked, so a body rising after a bounce is
        // ignored until it comes back down.
        if (objectRigidby2D.velocity.y > 0) return;
        if (transform.position.y < bounceGround.position.y)
        {
            transform.position = new Vector3(transform.position.x, bounceGround.position.y, transform.position.z);
            checkVelocity();
        }
        Vector2 moveDistance = objectRigidby2D.velocity * Time.deltaTime;
        // The y part works out to position.y minus this frame's y step minus the ground y; only
        // that part is tested below.
        Vector2 distnce = new Vector2(transform.position.x, transform.position.y) - new Vector2(transform.position.x, moveDistance.y) - new Vector2(transform.position.x, bounceGround.position.y);
        if (Mathf.Abs(distnce.y) < 0.05f)
        {
            checkVelocity();
        }
    }

    void checkVelocity()
    {
        // For example, velocity (2,-5) with decay 0.3 gives showY 0.6 and showX -1.5, so the body
        // leaves at (0.6, 1.5).
        float showY = objectRigidby2D.velocity.x * decayVelocity;
        float showX = objectRigidby2D.velocity.y * decayVelocity; 
        // A bounce below 1 unit/s after decay ends bouncing: velocity (2,-3) gives showX -0.9, so
        // the body is pinned to the ground with gravity off and only this component is destroyed.
        if (Mathf.Abs(showX) < 1.0f)
        {
            objectRigidby2D.gravityScale = 0;
            objectRigidby2D.velocity = new Vector2(0, 0);
            transform.position = new Vector3(transform.position.x, bounceGround.position.y, transform.position.z);
            Destroy(this);
        }
        else
        {
            if (setSoundOnGround) SendMessage("playSFX", 0,SendMessageOptions.DontRequireReceiver);
            objectRigidby2D.velocity = new Vector2(showY,-showX );
        }
    }
}
