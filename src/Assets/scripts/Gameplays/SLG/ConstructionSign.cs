/*
 * Shows a countdown and a speed-up cost over a house that is under construction, and hides itself
 * otherwise. initialize must run first: it caches the database runtime and the SLGHouse on the
 * parent object, then calls updateTimeLeft. updateTimeLeft reads the remaining construction time,
 * writes both labels and switches visibility through show and hide. Both of those act only when
 * isHiding says the state actually changes.
 */
using UnityEngine;
using System;

public class ConstructionSign : MonoBehaviour
{
    DatabaseManager dbManager;
    SLGHouse slgHouse;
    
    public TextMesh timeLeftLabel;
    public TextMesh speedupCostLabel;
    public SpriteRenderer soulgemIcon;
    
    public UIButton speedupButton;
    
    bool isHiding;
    
    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        // The sign must be a direct child of the house object.
        slgHouse = transform.parent.gameObject.GetComponent<SLGHouse>();
        updateTimeLeft();
    }
    
    /// <summary>
    /// 剩余时间
    /// </summary>
    /// <returns>The time left.</returns>
    /// <remarks>如果是-1，表示建造已完成</remarks>
    public long updateTimeLeft()
    {
        if(slgHouse.house.profitType != (long)DatabaseManager.ProfitType.constructing)
        {
            // Clearing the flag first forces hide to disable the renderers and button again, even
            // if they are already hidden.
            isHiding=false;
            hide();
            return -1;
        }
        
        System.TimeSpan timeLeft = new System.TimeSpan(House.getConstructionTime(slgHouse.house.dynamicData,dbManager));
        if(timeLeft.Ticks<0)
        {
            isHiding=false;
            hide();
            return -1;
        }
        
        timeLeftLabel.text = timeLeft.Hours.ToString("0") + ":" + timeLeft.Minutes.ToString("00") + ":" + timeLeft.Seconds.ToString("00");
        // The cost is whole hours rounded up, with a minimum of 1. For example, 1h20m gives
        // TotalHours 1.33 and a cost of 2, and 10 minutes gives 1.
        int speedupCost = Mathf.CeilToInt((float)timeLeft.TotalHours);
        if(speedupCost < 1)
        {
            speedupCost = 1;
        }
        speedupCostLabel.text = speedupCost.ToString();
        
        show();
        return timeLeft.Ticks;
    }
    
    public void show()
    {
        if(isHiding)
        {
            GetComponent<Renderer>().enabled = true;
            timeLeftLabel.GetComponent<Renderer>().enabled = true;
            speedupCostLabel.GetComponent<Renderer>().enabled = true;
            soulgemIcon.GetComponent<Renderer>().enabled = true;
            speedupButton.show();
            isHiding=false;
        }
    }
    
    public void hide()
    {
        if(!isHiding)
        {
            GetComponent<Renderer>().enabled = false;
            timeLeftLabel.GetComponent<Renderer>().enabled = false;
            speedupCostLabel.GetComponent<Renderer>().enabled = false;
            soulgemIcon.GetComponent<Renderer>().enabled = false;
            speedupButton.hide();
            isHiding=true;
        }
    }
}
