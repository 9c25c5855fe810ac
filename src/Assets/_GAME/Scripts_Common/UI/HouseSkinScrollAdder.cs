/*
 * Fills the skin page's scroll field with one HouseSkinDisplay for each entry in houseSkinCosts,
 * laid out in a single horizontal row.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseSkinScrollAdder : UIScrollFieldAdder
{
    private HouseSkinPage    houseSkinPage;
    public  Transform        houseSkinDisplayPrefab;
    private List<Transform>  items = new List<Transform>();

    public void initializingAdder(HouseSkinPage houseSkinPage)
    {
        DatabaseManager dbManager = DatabaseManager.getRuntime();

        this.houseSkinPage = houseSkinPage;

        base.initializingAdder();

        for (int i = 0; i < dbManager.houseSkinCosts.Count; ++i)
        {
            createNewElement(i);
        }

        // The content width is a fixed 39.16 whatever the number of cards.
        content.height = scrollField.height;
        content.width = 39.16f;
    }

    protected override void createNewElement(int i)
    {
        Transform item = Instantiate<Transform>(houseSkinDisplayPrefab);

        // The card gets i + 1, so skin indices start at 1.
        item.GetComponent<HouseSkinDisplay>().initialize(houseSkinPage, i + 1);
        items.Add(item);
        
        content.addChild(item.GetComponent<UIIcon>());

        float itemWidth = item.GetComponent<UIComponent>().width;
        float itemHeight = item.GetComponent<UIComponent>().height;

        // Example with card width 4, padding.x 0.2, margin.x 0.1 and margin.z 0.1: the first
        // card's x is 2 + 0.3 = 2.3, then each next adds 4.2, giving 6.5, 10.7, and so on.
        Vector3 localPos = new Vector3(0, -(itemHeight / 2 + padding.y + margin.y), -0.1f);

        if (i == 0)
            localPos.x = itemWidth / 2 + (padding.x + margin.x);
        else
        {
            // Reads the previous card's position, so cards must be created in order with i
            // matching their place in items.
            localPos.x = items[i - 1].localPosition.x;
            localPos.x += itemWidth + margin.z + margin.x;
        }

        item.localPosition = localPos;
    }
}
