/*
 * When harvest is called, fades the sprite's alpha from 1 to 0 over about a second and then
 * destroys the object; the dying flag makes later calls do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SLGfireAndDirt : MonoBehaviour
{
    private SpriteRenderer spriteRender;

    private bool dying = false;

    // Use this for initialization
    void Start()
    {
        spriteRender = this.GetComponent<SpriteRenderer>();
    }

    public void harvest(GameObject go)
    {
        if (!dying)
        {
            dying = true;
            StartCoroutine("dyingAnim");
        }

    }

    IEnumerator dyingAnim()
    {
        float alpha = 1f;
        Color color = spriteRender.color;

        while (alpha > 0f)
        {
            // The color is read again each frame so that other color changes are kept.
            color = spriteRender.color;
            color.a = alpha;
            spriteRender.color = color;
            alpha -= Time.deltaTime;
            yield return null;
        }
        // The loop can end with a last written alpha above zero, so zero is written explicitly.
        color.a = 0f;
        spriteRender.color = color;
        Destroy(this.gameObject);
    }


}
