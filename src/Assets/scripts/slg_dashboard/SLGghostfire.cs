/*
 * A tappable ghost fire that bobs in place and disappears when collected. initialize must run
 * before Start, because Start uses the ghostfire child that initialize finds. harvest acts once:
 * it plays a sound, starts dyingAnim, and asks the tribal manager to harvest all ghost fires at
 * this x position.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SLGghostfire : MonoBehaviour
{
    private SLGtribalManager slgTribalManager;
    private Transform ghostfire;
    private SkeletonAnimation sAnim;

    private bool dying = false;

    //fluctuating parameter
    private Vector3 startPos;
    /// <summary>
    /// Starts at a random phase in the range from 0 up to period, so fires bob out of step.
    /// </summary>
    private float timer;
    private float period = 4.6f;
    private float amp = 0.08f;

    // Use this for initialization
    void Start()
    {
        sAnim = ghostfire.GetComponent<SkeletonAnimation>();

        sAnim.state.SetAnimation(0, "start", false);
        sAnim.state.AddAnimation(0, "loop", true, 0);

        startPos = ghostfire.localPosition;
        timer = UnityEngine.Random.Range(0f, 1f) * period;
    }

    public void initialize()
    {
        slgTribalManager = GameObject.Find("Managers").GetComponent<SLGtribalManager>();

        UIEventListener listener = this.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += harvest;
        ghostfire = this.transform.Find("Ghostfire");
    }

    // Update is called once per frame
    void Update()
    {
        UpdateFluctuatingPosition();
    }

    private void UpdateFluctuatingPosition()
    {
        float y = Mathf.Cos(timer / period * Mathf.PI * 2) * amp;
        timer += Time.deltaTime;
        if (timer > period) { timer -= period; }

        ghostfire.localPosition = startPos + Vector3.up * y;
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

    IEnumerator dyingAnim()
    {

        // The collider goes off so that no further tap lands while the "end" animation plays for
        // 1.6 seconds before the object is destroyed.
        this.GetComponent<Collider2D>().enabled = false;
        sAnim.state.SetAnimation(0, "end", false);

        yield return new WaitForSeconds(1.6f);
        Destroy(this.gameObject);
    }

}
