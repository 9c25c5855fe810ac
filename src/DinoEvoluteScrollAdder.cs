/*
 * Lays out a horizontal scrolling row of DinoEvoluteDisplay cards, one per evolution step in the
 * chain that starts at a chosen dino. resetScroll loads that dino's static and dynamic data, then
 * updateInfo walks the evoID chain into dinosStaticDataList, creates any missing cards, fills each
 * card with a consecutive pair of stages, hides leftovers and resizes the content. snapTo and
 * setCenter turn a scroll position into a card index and report it to the evolute dialog's hint.
 * initializingAdder must run first because it sets dbManager and the dialog references.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DinoEvoluteScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private DinoDialogs dinoDialogs;
	private DinoEvoluteDialog dinoEvoluteDialog;

	public Transform dinoEvoluteDisplay;

	private float displayWidth;

	private DinoStaticInfoObject dinoStaticData;
	private DinoDynamicInfoObject dinoDynamicData;

	private List<DinoStaticInfoObject> dinosStaticDataList = new List<DinoStaticInfoObject>();

	private List<Transform> dinoEvoluteDisplayList = new List<Transform>();

	protected override void createNewElement (int i)
	{
		Transform newDinoEvoluteDisplay;

		newDinoEvoluteDisplay = (Transform)Instantiate( dinoEvoluteDisplay );

		newDinoEvoluteDisplay.GetComponent<DinoEvoluteDisplay>().initialize( dinoDialogs );
		dinoEvoluteDisplayList.Add( newDinoEvoluteDisplay );

		content.addChild( newDinoEvoluteDisplay.GetComponent<UIIcon>() );

		Vector3 newPos = new Vector3( 0, -2.2f, -0.1f );

        // displayWidth is taken from the newest card, so every card is expected to have the same
        // width.
        displayWidth = newDinoEvoluteDisplay.GetComponent<UIComponent>().width;

        int index = i;

        // The first card is centred at half the view width; each later one sits one card width
        // plus both horizontal margins to the right of the previous, e.g. width 4 with margins 0.2
        // and 0.2 gives steps of 4.4.
        if ( index == 0 )
        {
            newPos.x = scrollField.width / 2f;
        }
        else
        {
            newPos.x = dinoEvoluteDisplayList[i - 1].localPosition.x + displayWidth + margin.x + margin.z;
        }

        newDinoEvoluteDisplay.localPosition = newPos;
	}

	public void initializingAdder (DinoDialogs dinoDialogs, DinoEvoluteDialog dinoEvoluteDialog)
	{
		dbManager = DatabaseManager.getRuntime();

		this.dinoDialogs = dinoDialogs;
		this.dinoEvoluteDialog = dinoEvoluteDialog;

		base.initializingAdder();
	}

	public override void updateInfo ()
	{
		getDinoList();

		// N stages in the chain give N-1 evolution pairs, so cards are created only up to Count-1
		// and existing ones are reused.
		if (dinoEvoluteDisplayList.Count < dinosStaticDataList.Count - 1 )
		{
			for (int i = dinoEvoluteDisplayList.Count; i < dinosStaticDataList.Count - 1; i++)
			{
				createNewElement( i );
			}
		}

		for (int i = 0; i < dinoEvoluteDisplayList.Count; i++)
		{
			if (i < dinosStaticDataList.Count - 1)
			{
                // Card i shows stage i evolving into stage i+1, and only card 0 gets firstpage
                // true.
                dinoEvoluteDisplayList[i].GetComponent<DinoEvoluteDisplay>().setInfo(dinoDynamicData, dinosStaticDataList[i], dinosStaticDataList[i + 1], i == 0 ? true : false);
                
                showAnItem( dinoEvoluteDisplayList[i] );
			}
			else
			{
                hideAnItem( dinoEvoluteDisplayList[i] );
			}
		}

		// With one pair or none the content just matches the view; otherwise, e.g. view 10, width
		// 4, margins 0.2 and 0.2, 3 pairs: 6 + 4.4 × 3 − 0.2 = 19.
		if (dinosStaticDataList.Count - 1 <= 1)
		{
			content.width = scrollField.width;
		}
		else
		{
			content.width = (scrollField.width - displayWidth) + (displayWidth + margin.x + margin.z) * (dinosStaticDataList.Count - 1) - margin.x;
		}

		content.height = scrollField.height;
	}

	public void resetScroll( Dino dino )
	{
 
		dinoStaticData = dbManager.dinoSettings[dino.staticDataID];
		dinoDynamicData = dbManager.tribeInfo.dinos.Find(x => x.id == dino.id);

		updateInfo();
		// Content returns to the origin, and snapTo at zero makes setCenter report index 0 to the
		// hint.
		content.transform.localPosition = Vector3.zero;
		snapTo(Vector2.zero);
		dinoEvoluteDialog.showHintComponent( dinosStaticDataList.Count - 1 );
	}

	public override Vector2 snapTo (Vector2 currentPos)
	{
		// The position is measured in view widths and negated because scrolling forward moves the
		// content left, e.g. x of −1.6 view widths rounds to −2 and selects card 2.
		float x = currentPos.x / scrollField.width;

		int setCenterNum = setCenter(x);

		if (setCenterNum >= 0)
		{
            x = (displayWidth + margin.x + margin.z) * (-setCenterNum);
		}

		return new Vector2(x, float.NaN);
	}

	private int setCenter( float x )
	{
		// The index is clamped to the valid range of cards, 0 to Count-2.
		int n = Mathf.RoundToInt(x) * (-1);

		if ( (dinosStaticDataList.Count - 1) == 0)
		{
			return -1; //no dino evoluted
		}

		if (n < 0)
		{
			n = 0;
		}
		else if (n >= (dinosStaticDataList.Count - 1) )
		{
			n = (dinosStaticDataList.Count - 2);
		}

		dinoEvoluteDialog.setHintComponent( n );

		return n;
	}

	private void getDinoList()
	{
		DinoStaticInfoObject tmpDino;

		dinosStaticDataList.Clear();

		dinosStaticDataList.Add( dinoStaticData );

		// Follows evoID until it reads -1, so a chain A→B→C yields [A, B, C]; a chain that loops
		// back would never end.
		for ( DinoStaticInfoObject dino = dinoStaticData; dino.evoID != -1; dino = tmpDino )
		{
			tmpDino = dbManager.dinoSettings[ dino.evoID ];

			dinosStaticDataList.Add( tmpDino );
		}
	}
}
