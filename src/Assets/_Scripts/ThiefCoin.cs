/*
 * Simulates a coin flung with initialSpeed: it falls under 2D gravity, bounces on a ground height
 * and slides along x. Once slower than sleep, it plays a collect sound, fades out and destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class ThiefCoin : MonoBehaviour
{
    public float fiction;
    public float bouncyScale;
    public float ground;
    public float sleep;
    public Vector3 initialSpeed;

    Vector3 speed;

    void Update()
    {
        // A non-zero initialSpeed is consumed into speed once, so assigning it launches the coin;
        // zero speed idles the update.
        if (initialSpeed != Vector3.zero)
        {
            speed = initialSpeed;
            initialSpeed = Vector3.zero;
        }
        if (speed == Vector3.zero)
            return;

        Vector3 position = transform.position;

        speed.y += Physics2D.gravity.y * Time.deltaTime;
        float deltaY = speed.y * Time.deltaTime;
        if (position.y + deltaY < ground)
        {
            // A negative bouncyScale turns the fall into a rebound; for example, -0.5 turns -4
            // into 2.
            speed.y = speed.y * bouncyScale;
            position.y = ground;
        }
        else
        {
            position.y += deltaY;
        }

        // Adds fiction along the direction of motion each second, zeroing speed.x when the change
        // is larger than the speed itself.
        float friction = Mathf.Sign(speed.x) * fiction * Time.deltaTime;
        if (Mathf.Abs(speed.x) < Mathf.Abs(friction))
        {
            speed.x = 0;
        }
        else
        {
            speed.x += friction;
        }
        position.x += speed.x * Time.deltaTime;

        transform.position = position;

        if (speed.magnitude < sleep)
        {
            StartCoroutine(fadeout());
            SFXspeaker.play(gameObject, "coin_collect", 0.5f);
            // Zero speed stops further updates, so the fade and sound start only once.
            speed = Vector3.zero;
        }
    }

    IEnumerator fadeout()
    {
        SkeletonAnimation sAnim = GetComponent<SkeletonAnimation>();
        float alpha = 1.0f;
        while (alpha > 0)
        {
            alpha -= Time.deltaTime / 0.3f;
            if (alpha < 0)
            {
                alpha = 0;
            }
            sAnim.skeleton.a = alpha;
            yield return null;
        }
        Destroy(gameObject);
    }
}
