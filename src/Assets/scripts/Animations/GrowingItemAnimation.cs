/*
 * Shows the grow item once: begin puts the icon sprite in place and the gray sprite in two hidden
 * shadows, then starts update. update spawns a hit effect, grows the icon to 2.6, flashes the
 * spark and shrinks the icon back to 0.1. It then reveals the shadows 0.15 s apart and destroys
 * its own object about 2.1 s after start, so the caller never destroys it.
 */
using UnityEngine;
using System.Collections;

public class GrowingItemAnimation : MonoBehaviour
{
    private Transform icon;
    private SpriteRenderer shadow1;
    private SpriteRenderer shadow2;
    private SkeletonAnimation spark;
    private Transform effectPrefab;

    public void initialize()
    {
        icon = transform.Find("Icon");
        shadow1 = transform.Find("Icon/Shadow1").GetComponent<SpriteRenderer>();
        shadow2 = transform.Find("Icon/Shadow2").GetComponent<SpriteRenderer>();
        spark = transform.Find("Spark").GetComponent<SkeletonAnimation>();
        spark.GetComponent<Renderer>().enabled = false;
        effectPrefab = Resources.Load<Transform>("Animations/DinoGrowing/hitEffect2Base");
    }
    
    public void begin(Sprite growingItemIcon, Sprite grayedGrowingItemIcon)
    {
        icon.GetComponent<SpriteRenderer>().sprite = growingItemIcon;
        shadow1.sprite = grayedGrowingItemIcon;
        shadow1.enabled = false;
        shadow2.sprite = grayedGrowingItemIcon;
        shadow2.enabled = false;
        
        StartCoroutine("update");
    }
    
    private IEnumerator update()
    {        
        icon.localScale = new Vector3(0.1f, 0.1f, 1f);
        
        Instantiate(effectPrefab, transform.position, Quaternion.identity);
        // The position is kept, so only the scale changes.
        StartCoroutine(AnimationManager.smoothMove(icon, icon.transform.localPosition, new Vector3(2.6f, 2.6f, 1f), 0.9f, 0.8f));
        yield return new WaitForSeconds(0.15f);
        
        spark.GetComponent<Renderer>().enabled = true;
        spark.state.SetAnimation(0, "growitem_appear", false);
        yield return new WaitForSeconds(0.6f);
        spark.GetComponent<Renderer>().enabled = false;
        yield return new WaitForSeconds(0.45f);

        // Shrinks back to 0.1 at the same spot before the shadows appear.
        StartCoroutine(AnimationManager.smoothMove(icon, icon.transform.localPosition, new Vector3(0.1f, 0.1f, 1f), 0.9f, 0.01f));
        yield return new WaitForSeconds(0.15f);
        
        shadow1.enabled = true;
        yield return new WaitForSeconds(0.15f);
        
        shadow2.enabled = true;
        yield return new WaitForSeconds(0.6f);
        
        Destroy(gameObject);
    }
}
