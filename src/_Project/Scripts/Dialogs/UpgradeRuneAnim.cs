/*
 * Plays a rune-combining effect on two sprite frames, two Spine skeletons and a glow sprite,
 * choosing a success or a failure sequence in start. Both sequences reset everything and fade the
 * frames in over about half a second. They then start a one-shot Spine animation on both skeletons
 * and copy the colour of flowA's first slot onto both frames each frame for a fixed time before
 * resetting. Only success launches the spinning glow. The coroutines are started by name so that
 * stop can end all of them by the same names.
 */
using UnityEngine;
using System.Collections;

using Spine;

public class UpgradeRuneAnim : MonoBehaviour
{
    public SpriteRenderer frameA;
    public SpriteRenderer frameB;
    public SkeletonAnimation flowA;
    public SkeletonAnimation flowB;
    public SpriteRenderer glow;

    /// <summary>
    /// Starts the sequence by string name, which lets stop halt it with the matching string.
    /// </summary>
    public void start(bool isSuccess)
    {
        if(isSuccess)
            StartCoroutine("updateTrue");
        else
            StartCoroutine("updateFalse");
    }

    IEnumerator updateTrue()
    {
        SFXspeaker.play(gameObject, "runes_composite", 1f);
        reset();
        float alpha = 0;
        while(alpha < 1)
        {
            // Alpha rises by 2 per second and is clamped at 1, so the fade-in takes about 0.5
            // seconds.
            alpha += Time.deltaTime * 2;
            if(alpha > 1)
                alpha = 1;
            frameA.color = new Color(0.22f, 0.84f, 0, alpha);
            frameB.color = new Color(0.22f, 0.84f, 0, alpha);
            yield return null;
        }
        flowA.state.SetAnimation(0, "green_growth", false);
        flowB.state.SetAnimation(0, "green_growth", false);
        yield return null;
        flowA.skeleton.a = 1;
        flowB.skeleton.a = 1;
        // The glow starts 1.1 seconds into the success animation; after that the frames follow
        // slot 0 for 2.333 seconds.
        yield return new WaitForSeconds(1.1f);
        StartCoroutine("glowAnim");
        float t = 2.333f;
        // Slot 0 of flowA drives both frames, so its animated colour, alpha included, is mirrored
        // onto each frame.
        Slot slot = flowA.skeleton.slots.Items[0];
        while(t > 0)
        {
            frameA.color = new Color(slot.r, slot.g,  slot.b, slot.a);
            frameB.color = new Color(slot.r, slot.g,  slot.b, slot.a);
            t -= Time.deltaTime;
            yield return null;
        }
        reset();
    }
    IEnumerator updateFalse()
    {
        SFXspeaker.play(gameObject, "runes_composite", 1f);
        reset();
        float alpha = 0;
        while(alpha < 1)
        {
            alpha += Time.deltaTime * 2;
            if(alpha > 1)
                alpha = 1;
            frameA.color = new Color(0.22f, 0.84f, 0, alpha);
            frameB.color = new Color(0.22f, 0.84f, 0, alpha);
            yield return null;
        }
        // Failure plays the _fail animation with no glow, follows slot 0 for 2.8 seconds and waits
        // 0.1 seconds before resetting.
        flowA.state.SetAnimation(0, "green_growth_fail", false);
        flowB.state.SetAnimation(0, "green_growth_fail", false);
        yield return null;
        flowA.skeleton.a = 1;
        flowB.skeleton.a = 1;
        float t = 2.8f;
        Slot slot = flowA.skeleton.slots.Items[0];
        while(t > 0)
        {
            frameA.color = new Color(slot.r, slot.g,  slot.b, slot.a);
            frameB.color = new Color(slot.r, slot.g,  slot.b, slot.a);
            t -= Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        reset();
    }
    /// <summary>
    /// After a 0.1 s delay the glow fades in at 2.5 per second (0.4 s), holds for 0.5 s and fades
    /// out at 2 per second (0.5 s). It spins at 390 degrees per second throughout, about 546
    /// degrees over the 1.4 s.
    /// </summary>
    IEnumerator glowAnim()
    {
        yield return new WaitForSeconds(0.1f); 
        float rz = 0;
        float alpha = 0;
        while(alpha < 1)
        {
            alpha += Time.deltaTime * 2.5f;
            if(alpha > 1)
                alpha = 1;
            glow.color = new Color(1, 1, 1, alpha);
            rz += Time.deltaTime * 390f;
            glow.transform.localRotation = Quaternion.Euler(0, 0, rz);
            yield return null;
        }
        float timer = 0;
        while(timer < 0.5f)
        {
            timer += Time.deltaTime;
            rz += Time.deltaTime * 390f;
            glow.transform.localRotation = Quaternion.Euler(0, 0, rz);
            yield return null;
        }
        while(alpha > 0)
        {
            alpha -= Time.deltaTime * 2f;
            if(alpha < 0)
                alpha = 0;
            glow.color = new Color(1, 1, 1, alpha);
            rz += Time.deltaTime * 390f;
            glow.transform.localRotation = Quaternion.Euler(0, 0, rz);
            yield return null;
        }
    }

    /// <summary>
    /// Stops all three named coroutines and resets, leaving the frames, skeletons and glow
    /// invisible.
    /// </summary>
    public void stop()
    {
        StopCoroutine("updateTrue");
        StopCoroutine("updateFalse");
        StopCoroutine("glowAnim");
        reset();
    }

    /// <summary>
    /// Frames and glow become fully transparent, both skeleton tints go white with zero alpha, and
    /// the glow rotation returns to identity.
    /// </summary>
    private void reset()
    {
        frameA.color = new Color(0, 1, 0, 0);
        frameB.color = new Color(0, 1, 0, 0);
        flowA.skeleton.r = 1;
        flowA.skeleton.g = 1;
        flowA.skeleton.b = 1;
        flowA.skeleton.a = 0;
        flowB.skeleton.r = 1;
        flowB.skeleton.g = 1;
        flowB.skeleton.b = 1;
        flowB.skeleton.a = 0;
        glow.transform.localRotation = Quaternion.identity;
        glow.color = new Color(0, 0, 0, 0);
    }
}
