using UnityEngine;

 public class CountryDisplay : UIIcon
 {
     /// <summary>
     /// The db manager.
     /// </summary>
     private DatabaseManager dbManager;
 
     /// <summary>
     /// The select dialog.
     /// </summary>
     /// <remarks> This dialog holds current display</remarks>
     private SelectCountryDialog selectCountryDialog;
 
     /// <summary>
     /// The self BG.
     /// </summary>
     public Sprite selfBG;
 
     /// <summary>
     /// The normal BG.
     /// </summary>
     public Sprite normalBG;
 
     /// <summary>
     /// The name of the country.
     /// </summary>
     private string countryName;
 
     /// <summary>
     /// The name of the country.
     /// </summary>
     private TextMeshEx countryNameLabel;
 
     /// <summary>
     /// The country flag.
     /// </summary>
     private SpriteRenderer countryFlag;
 
     /// <summary>
     /// Initialize dat.
     /// </summary>
     public void initialize(SelectCountryDialog selectCountryDialog, string countryName) {
         dbManager = DatabaseManager.getRuntime ();
 
         this.selectCountryDialog = selectCountryDialog;
         this.countryName = countryName;
 
         // get country name label
         countryNameLabel = transform.Find ("CountryName").GetComponent<TextMeshEx>();
         countryFlag = transform.Find ("Flag").GetComponent<SpriteRenderer>();
 
         // set country name
         countryNameLabel.setText(dbManager.localeString("country", countryName));
 
         // set flag texture
         countryFlag.sprite = Resources.Load<Sprite> ("UI/MenuDialog/Textures/Country/" + countryName);
 
         // initialize event listeners
         UIEventListener eventListener = transform.GetComponent<UIEventListener>();
         // Tap and press-end both route to the owning dialog, which decides what selection means.
         eventListener.OnTapDelegateList += selectCountry;
         eventListener.OnPressEndDelegateList += selectCountry;
     }
 
     /// <summary>
     /// set contry info
     /// </summary>
     /// <param name="selected">If set to <c>true</c> selected.</param>
     public void setCountryInfo(bool selected) {
         // selfBG marks the selected country; every other entry uses normalBG.
         if (!selected) {
             transform.GetComponent<SpriteRenderer> ().sprite = normalBG;
         } else {
             transform.GetComponent<SpriteRenderer> ().sprite = selfBG;
         }
     }
 
     /// <summary>
     /// Selects the country.
     /// </summary>
     /// <param name="go">Go.</param>
     public void selectCountry(GameObject go) {
         selectCountryDialog.selectNewCountry (countryName);
     }
 }
