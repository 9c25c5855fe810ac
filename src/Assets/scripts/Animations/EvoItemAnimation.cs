/*
 * Moves one relic icon through the evolution cutscene. begin sets the sprite and the start angle,
 * then runs update. update pops the icon onto a circle of radius 2.4 in the local xy-plane,
 * flashes the spark and swings the icon over a quarter turn in the yz-plane. It then spirals the
 * icon around the y axis with rising speed and shrinking radius while the blinker pulses. The
 * blinker is public because DinoEvolutingAnimation reads its alpha to drive the scene light;
 * initialize must run before begin.
 */
using UnityEngine;
using System.Collections;

public class EvoItemAnimation : MonoBehaviour
{
    /// <summary>
    /// Used for the first placement and the spiral, and to normalize depth in scaleZ.
    /// </summary>
    private const float defaultRadius = 2.4f;
    
    private DatabaseManager dbManager;
    private Transform icon;
    private SkeletonAnimation spark;
    public SpriteRenderer blinker;
    private Transform effectPrefab;
    private float angle;
    
    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        icon = transform.Find("Icon");
        spark = transform.Find("Spark").GetComponent<SkeletonAnimation>();
        spark.GetComponent<Renderer>().enabled = false;
        blinker = transform.Find("Icon/Blinker").GetComponent<SpriteRenderer>();
        effectPrefab = Resources.Load<Transform>("Animations/DinoEvoluting/hitEffect1Base");
    }
    
    public void begin(DatabaseManager.ItemType itemType, float startAngle)
    {
        icon.GetComponent<SpriteRenderer>().sprite = dbManager.getItemIcon((int)itemType);
        angle = startAngle;
        // Coroutines are started by name, and StopCoroutine("blinkAnim") relies on that.
        StartCoroutine("update");
    }
    
    private IEnumerator update()
    {        
        icon.localScale = new Vector3(0.1f, 0.1f, 1f);
        
        // For a start angle of 90 the icon goes to local (0, 2.4).
        moveToPosition(angle, defaultRadius, Vector3.forward);
        spark.transform.localPosition = icon.localPosition + Vector3.back * 0.05f;
        
        Instantiate(effectPrefab, icon.position, Quaternion.identity);
        // Target position is the current one, so only the scale grows, to 2.
        StartCoroutine(AnimationManager.smoothMove(icon, icon.transform.localPosition, new Vector3(2f, 2f, 1f), 0.9f, 0.8f));
        yield return new WaitForSeconds(0.15f);
        
        spark.GetComponent<Renderer>().enabled = true;
        spark.state.SetAnimation(0, "growitem_appear", false);
        yield return new WaitForSeconds(0.6f);
        spark.GetComponent<Renderer>().enabled = false;
        yield return new WaitForSeconds(0.55f);
        
        
        // The sign of y picks the quarter turn: above center it rolls from 90 to 180, below from
        // 270 to 360, at 90 degrees per second. With r = 2.4, rolling 90→180 in the yz-plane takes
        // the icon from y 2.4, z 0 to y 0, z 2.4.
        float radius = icon.localPosition.y;
        float startR = radius > 0 ? 90 : 270;
        float endR = radius > 0 ? 180 : 360;
        float roll = startR;
        radius = Mathf.Abs(radius);
        
        float timer = 0f;
        while (roll < endR)
        {
            roll = timer / 1f * 90f + startR;
            // Clamping lets the loop end exactly on the quarter turn.
            if (roll >= endR)
            {
                roll = endR;
            }

            moveToPosition(roll, radius, Vector3.right);
            timer += Time.deltaTime;
            
            yield return null;
        }
        
        startBlink();
        yield return new WaitForSeconds(0.1f);
        
        float speed = 0f;
        timer = 0f;
        // The spiral runs in the xz-plane from the negated angle. Speed grows by 630 deg/s every
        // second and the radius shrinks by 0.6 per second, so after 4.5 s it is 2.4 − 2.7 = −0.3.
        angle *= -1f;
        radius = defaultRadius;
        while (timer < 4.5f)
        {
            angle += speed * Time.deltaTime;

            moveToPosition(angle, radius, Vector3.up);
            speed += 630f * Time.deltaTime;
            radius -= 0.6f * Time.deltaTime;
            timer += Time.deltaTime;
            yield return null;
        }

        // The object is not destroyed here; DinoEvolutingAnimation destroys it.
        stopBlink();
    }
    
    /// <summary>
    /// Converts degrees to radians and picks the plane by which axis component is 1. A nonzero z
    /// only sets the scale through scaleZ, and the stored z is snapped to 0.2 when positive, else
    /// 0.
    /// </summary>
    private void moveToPosition(float angle, float radius, Vector3 axis)
    {   
        angle = angle * Mathf.PI / 180f;
        Vector3 localPos = icon.localPosition;
        if (axis.z == 1f) //move on xy-plane
        {
            localPos.x = Mathf.Cos(angle) * radius;
            localPos.y = Mathf.Sin(angle) * radius;
        }
        else if (axis.x == 1f) //move on yz-plane
        {
            localPos.y = Mathf.Sin(angle) * radius;
            localPos.z = -Mathf.Cos(angle) * radius;
        }
        else //move on xz-plane
        {
            localPos.x = Mathf.Cos(angle) * radius;
            localPos.z = -Mathf.Sin(angle) * radius;
        }
        
        if (localPos.z != 0f)
        {
            scaleZ(localPos.z);
            if (localPos.z > 0.001f)
            {
                localPos.z = 0.2f;
            }
            else
            {
                localPos.z = 0;
            }
        }
        
        icon.localPosition = localPos;
    }
    
    private void scaleZ(float z)
    {
        // k = 2 − 0.35 × z / 2.4, so z 2.4 gives 1.65, z 0 gives 2 and z −2.4 gives 2.35.
        float k = z / defaultRadius * -0.35f + 2f;
        icon.localScale = new Vector3(k, k, 1f);
    }
    
    private void startBlink()
    {    
        blinker.color = new Color(1f, 1f, 1f, 0.5f);
        blinker.enabled = true;
        StartCoroutine("blinkAnim");
    }
    
    private IEnumerator blinkAnim()
    {
        float timer = 0f;
        while (true)
        {
            // Alpha follows a sine at 30 rad/s with a period of about 0.21 s. It starts at 0
            // because sin(−π/2) = −1, so the 0.5 set in startBlink lasts only until this first
            // runs, and it loops until stopBlink.
            float alpha = Mathf.Sin(timer * 30f - Mathf.PI * 0.5f) * 0.5f + 0.5f;
            blinker.color = new Color(1f, 1f, 1f, alpha);
            timer += Time.deltaTime;
            yield return null;
        }
    }
    
    private void stopBlink()
    {
        StopCoroutine("blinkAnim");
        blinker.enabled = false;
    }
}
