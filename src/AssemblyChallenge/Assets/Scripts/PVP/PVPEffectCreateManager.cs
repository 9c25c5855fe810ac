/*
 * Keeps every registered ability effect in a list and passes a frame number to each one, either
 * from its own Update loop when useUpdate is set or from calls to onGamePlayUpDate from outside.
 * Effects join the list through creatEffect, which also gives each one a delegate that points back
 * to effectDestroy, so a destroyed effect can take itself off the list. removeAllEffect asks every
 * current effect to destroy itself.
 */
using UnityEngine;
using System.Collections.Generic;
public class PVPEffectCreateManager : MonoBehaviour
{

    //放所有產生出來的特效
    List<AbilityEffectController> effectList = new List<AbilityEffectController>();
    //記FrameNumber用的Number
    int framNumber;
    public bool useUpdate;
    //停止新特效的產生
    public bool stopEffectCtreat;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // When useUpdate is set, this loop is the clock and the counter goes up by one per
        // rendered frame. When it is clear, frames only arrive through onGamePlayUpDate.
        if (useUpdate)
        {
            for (int i = 0; i < effectList.Count; i++)
            {
                effectList[i].onGamePlayUpDate(framNumber);
            }
            framNumber++;
        }
    }
    /// <summary>
    /// onUpdate的SendMessage
    /// </summary>
    public void onGamePlayUpDate(int frame)
    {
        // Storing the external frame means a later switch to useUpdate keeps counting from this
        // value.
        framNumber = frame;
        for (int i = 0; i < effectList.Count; i++)
        {
            effectList[i].onGamePlayUpDate(frame);
        }
    }
    /// <summary>
    /// 在這邊創造的特效 會儲存至此 并delegate消除目標動畫 直接把它從effectList裡移除
    /// </summary>
    /// <param name="effectController"></param>
    public void creatEffect(AbilityEffectController effectController)
    {
        // While this flag is set, new effects are dropped: they never get ticks or the removal
        // delegate.
        if (stopEffectCtreat)
        {
            return;
        }
        if (effectController != null)
        {
            effectList.Add(effectController);
            // This assignment replaces any delegate the controller already held.
            effectController.abilityEffectyDelegate = effectDestroy;
        }
    }
    //把所有的特效都清掉
    public void removeAllEffect()
    {
        //因為用目前dotween裁掉的時候追有分水平,垂直的動畫,如果使用effectDestroy的話會出現Bug,故使用此法
        List<AbilityEffectController> removeList = new List<AbilityEffectController>();
        // The loop works on a copy, so it stays stable if destroying an effect calls back into
        // effectDestroy and shrinks effectList.
        for(int i = 0;i<effectList.Count ; i++)
        {
            removeList.Add(effectList[i]);
        }
        for (int i = 0; i < removeList.Count; i++)
        {
            removeList[i].destroyAbliltyEffect();
        }
    }
    void effectDestroy(GameObject p)
    {

        // If the component is not in the list, List.Remove returns false and nothing changes.
        effectList.Remove(p.GetComponent<AbilityEffectController>());
    }
}
