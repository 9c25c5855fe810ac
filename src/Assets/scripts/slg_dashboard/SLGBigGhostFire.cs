/*
 * A tappable ghost-fire marker with an avatar and a name plate. It bobs up and down and fades out
 * when collected. initialize must run first: it finds the child transforms, sets the plate height
 * through setGhostFireType, records the start positions that the bob in Update uses, queues
 * "start" then a looping "loop" animation, and subscribes harvest to taps. harvest acts once: it
 * plays a sound, starts dyingAnim, and asks SLGtribalManager to harvest all ghost fires at this x
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SLGBigGhostFire : MonoBehaviour
{
    private SLGtribalManager slgTribalManager;
    public SpriteRenderer imageRenderer;

    private Transform ghostfire;
    private Transform fbImage;
    private Transform attackerBG;

    private SkeletonAnimation sAnim;

    private bool dying = false; //var to control harvest action happen just 1 times    
    public int type; // 1: mission    2: tribalBoss
    // initialize's typeID for a defence report's fire: the defence held (log result 1) or the attacker won
    public static class GhostFireType { public const int friend = 1, enemy = 2; }

    private Vector3 ghostfireStartPos;
    private Vector3 attackerNameBGStartPos;

    /// <summary>
    /// Cosine bob: one cycle every 4.6 seconds, moving up to 0.08 units up or down.
    /// </summary>
    float timer;
    float period = 4.6f;
    float amp = 0.08f;

    public void initialize(int typeID)
    {
        slgTribalManager = GameObject.Find("Managers").GetComponent<SLGtribalManager>();

        type = typeID;

        ghostfire = this.transform.Find("Ghostfire");
        fbImage = this.transform.Find("AttackerNameBG/FBImage");
        attackerBG = this.transform.Find("AttackerNameBG");

        imageRenderer = fbImage.GetComponent<SpriteRenderer>();

        ghostfireStartPos = ghostfire.localPosition;

        setGhostFireType((type));

        sAnim = ghostfire.GetComponent<SkeletonAnimation>();

        sAnim.state.SetAnimation(0, "start", false);
        sAnim.state.AddAnimation(0, "loop", true, 0);

        // A random phase keeps several fires out of step. For example, 0.5 gives a timer of 2.3,
        // so y = cos(π) × 0.08 = -0.08.
        timer = UnityEngine.Random.Range(0f, 1f) * period;

        UIEventListener listener = this.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += harvest;
    }

    void Update()
    {
        UpdateFluctuatingPosition();
    }

    private void UpdateFluctuatingPosition()
    {
        // y is taken from the timer before it advances, and the timer wraps once it passes the
        // period.
        float y = Mathf.Cos(timer / period * Mathf.PI * 2) * amp;
        timer += Time.deltaTime;
        if (timer > period) { timer -= period; }

        if (ghostfire != null)
        {
            ghostfire.localPosition = ghostfireStartPos + Vector3.up * y;
        }
        if (ghostfire != null)
        {
            attackerBG.localPosition = attackerNameBGStartPos + UnityEngine.Vector3.up * y;
        }
    }

    /// <summary>
    /// Both branches put the plate at y 1.7; type 1 also hides the ghostfire child. The final
    /// position is stored as the base for the bob.
    /// </summary>
    public void setGhostFireType(int type)
    {
        //atacker name localPosition

        if (type == 1)
        {
            //mission attacker name lpos y = 1.7f
            if (attackerBG != null)
            {
                attackerBG.localPosition = new Vector3(attackerBG.localPosition.x, 1.7f, attackerBG.localPosition.z);
            }
            //mission disable the ghostfire hole
            ghostfire.gameObject.SetActive(false);

        }
        else
        {
            if (attackerBG != null)
            {
                attackerBG.localPosition = new Vector3(attackerBG.localPosition.x, 1.7f, attackerBG.localPosition.z);
            }
        }

        attackerNameBGStartPos = attackerBG.localPosition;

    }

    public void setAttackerName(string attackerName)
    {
        if (attackerName.Length >= 10) { attackerName = attackerName.Substring(0, 10); }
        return;
    }

    public void setImageSizeHaveFBImage(bool haveFBImage)
    {
        // Scale is 0.45 with an avatar and 0.50 without one.
        var num = (haveFBImage == true) ? 0.45f : 0.50f; // have facebook image : no head
        fbImage.localScale = new Vector3(num, num, 1);
    }

    public void setFBImage(Sprite image)
    {
        if (fbImage != null)
        {
            fbImage.GetComponent<SpriteRenderer>().sprite = image;
        }
    }


    public void harvest(GameObject go)
    {
        if (!dying)
        {
            dying = true;
            //===== SFX =====
            SFXspeaker.play(this.gameObject, "gfire_collect");

            StartCoroutine("dyingAnim");
            slgTribalManager.harvestAllGhostfire(this.transform.position.x);
        }

    }

    //====前情提要:由slgTribalManager 收集的時候呼叫此方程
    IEnumerator dyingAnim()
    {

        // Turning the collider off stops later taps from reaching this object.
        this.GetComponent<Collider2D>().enabled = false;

        // Only type 2 plays "end" and waits 0.75 seconds; type 1 has its ghostfire hidden, so its
        // fade starts at once.
        if (sAnim != null && type == 2) { sAnim.state.SetAnimation(0, "end", false); yield return new WaitForSeconds(0.75f); }

        SpriteRenderer bgRenderer = attackerBG.GetComponent<SpriteRenderer>();
        SpriteRenderer iconRenderer = fbImage.GetComponent<SpriteRenderer>();

        float alpha = 1f;
        // Alpha drops by deltaTime each frame, so the fade lasts about one second. The clamp makes
        // the last frame write exactly zero.
        while (alpha > 0f)
        {
            alpha -= Time.deltaTime;
            if (alpha < 0f) { alpha = 0f; }

            Color color = bgRenderer.color;
            color.a = alpha;
            bgRenderer.color = color;

            color = iconRenderer.color;
            color.a = alpha;
            iconRenderer.color = color;

            yield return null;
        }

        UnityEngine.Object.Destroy(this.gameObject);
    }




}
