/*
 * Lays out help cards in a vertical scroll field. getIllustration loads the title list for a type,
 * and updateInfo creates any missing cards, fills and shows one per title, hides the rest, and
 * sizes the content.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameIllustrationScrollAdder : UIScrollFieldAdder {
    public Transform illustrationDisplayPrefab;
	private List<Transform> itemsList=new List<Transform>();

    private string[] illustrationTitles;
    private string illustrationType;

	public override void initializingAdder() {
		base.initializingAdder();
	}
	
	public override void updateInfo() {
        // Cards are only ever added, never destroyed; a type with fewer titles hides the surplus
        // cards so they can be reused later.
        if (itemsList.Count < illustrationTitles.Length) {
			for(int i=itemsList.Count;i<illustrationTitles.Length;i++) {
				createNewElement(i);
			}
		}

		for(int i=0; i<itemsList.Count;i++){

            if (i < illustrationTitles.Length)
			{
                itemsList[i].GetComponent<GameIllustrationDisplay>().setIllustrationInfo(illustrationType, illustrationTitles[i]);

				showAnItem(itemsList[i]);
			} else {
				hideAnItem(itemsList[i]);
			}
		}

        content.transform.localPosition = Vector3.zero;
        content.width = scrollField.width;

        // Up to two cards fit within the field's own height. Above that, the content height is the
        // padding plus each card's margins and height: with 3 cards, padding 0.1+0.1, margins
        // 0.05+0.05 and height 1, it comes to 0.2+0.3+3 = 3.5.
        if (illustrationTitles.Length <= 2){
            content.height = scrollField.height;
        }
        else {
            content.height = padding.y + padding.w;
            content.height += (margin.y + margin.w) * illustrationTitles.Length;
            // itemsList[0] exists here because more than two titles means at least three cards
            // were created above.
            content.height += itemsList[0].GetComponent<UIComponent>().height * illustrationTitles.Length;
        }
    }

    public void getIllustration(string type)
    {
        IllustrationList illustration = getIllustrationList(type);

        illustrationType = illustration.illustrationType;
        illustrationTitles = illustration.illustrationTitles;

        updateInfo();    
    }

    IllustrationList getIllustrationList(string type)
    {
        return new IllustrationList(type);
    }

	
	protected override void createNewElement(int  i) {
		Transform newDisplay = Instantiate(illustrationDisplayPrefab) as Transform;
		newDisplay.GetComponent<GameIllustrationDisplay>().initizlize();
        UIIcon displayIcon = newDisplay.GetComponent<UIIcon>();

        itemsList.Add(newDisplay);
		content.addChild(displayIcon);
        float height = newDisplay.GetComponent<UIComponent>().height;

        //set position
        Vector3 pos = new Vector3(1.44f, 0, -0.1f);

        // The first card sits half its height below the top padding and margin, and each later
        // card steps down one height plus both margins from the card before it. For example,
        // padding.y 0.1, margins of 0.05 and height 1 give -0.65, then -1.75. This depends on i
        // being the index just added, which holds because updateInfo creates cards in order
        // starting from itemsList.Count.
        if (i == 0) {
            pos.y = -(padding.y + margin.y + height / 2);
        } else {
            pos.y = itemsList[i - 1].localPosition.y;
            pos.y -= (margin.y + margin.w + height);
        }

        newDisplay.localPosition = pos;
	}
}
