/*
 * Reads the country names once in initialize, which must come before updateInfo. Each updateInfo
 * starts a coroutine that adds a CountryDisplay per frame, marks the dialog's current country,
 * sizes the scroll content and then sets updateDone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

// The country list of SelectCountryDialog: a CountryDisplay for each country of the locale sheet "country".
public class SelectCountryScrollAdder : UIScrollFieldAdder
{
	public Transform countryDisplayPrefab;

	private SelectCountryDialog selectCountryDialog;
	private List<string> countryNames = new List<string>();
	private List<CountryDisplay> items = new List<CountryDisplay>();

	public bool updateDone { get; set; }

	public void initialize(SelectCountryDialog selectCountryDialog)
	{
		this.selectCountryDialog = selectCountryDialog;
		base.initializingAdder();

		// keys "country_<name>", the names that localeString("country", name) reads
		JsonData sheet = JsonMapper.ToObject(Resources.Load<TextAsset>("Locale/Locale_STR").text)["country"];
		foreach (string key in ((IDictionary)sheet).Keys)
		{
			// The prefix is cut by length only, and a key shorter than it makes Substring throw.
			countryNames.Add(key.Substring("country_".Length));
		}
	}

	// builds the list over the next frames (the dialog waits on updateDone behind its connecting splash)
	public override void updateInfo()
	{
		updateDone = false;
		StartCoroutine(build());
	}

	private IEnumerator build()
	{
		// The loop starts at items.Count, so a repeated updateInfo builds only the countries not
		// yet shown.
		for (int i = items.Count; i < countryNames.Count; i++)
		{
			createNewElement(i);
			yield return null;
		}
		for (int i = 0; i < items.Count; i++)
		{
			items[i].setCountryInfo(countryNames[i] == selectCountryDialog.countryName);
		}

		content.transform.localPosition = Vector3.zero;
		content.width = scrollField.width;
		// With padding.y+padding.w 10, margin.y+margin.w 4 and rows 40 high, 20 countries give 10
		// + 44 x 20 = 890, raised to the field's height if smaller.
		content.height = padding.y + padding.w;
		if (items.Count > 0)
		{
			content.height += (items[0].height + margin.y + margin.w) * items.Count;
		}
		if (content.height < scrollField.height)
		{
			content.height = scrollField.height;
		}
		updateDone = true;
	}

	protected override void createNewElement(int i)
	{
		CountryDisplay item = (Instantiate(countryDisplayPrefab) as Transform).GetComponent<CountryDisplay>();
		item.initialize(selectCountryDialog, countryNames[i]);
		items.Add(item);
		content.addChild(item);
		// This is the centre of row i: padding.y 5, margin.y 2, margin.w 2 and height 40 put row 3
		// at -(5+2+20+44x3) = -159.
		item.transform.localPosition = new Vector3(padding.x + margin.x + item.width / 2f,
			-(padding.y + margin.y + item.height / 2f + (item.height + margin.y + margin.w) * i), -0.1f);
	}
}
