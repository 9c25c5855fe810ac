using UnityEngine;

//! PvE map class
/*!
   PvE關卡地圖，包含PvEstageButtons及地圖編號。
 */
public class PvEmap : MonoBehaviour{
	/// <summary>
	/// Shown in the title bar and used as the key for the chapter name.
	/// </summary>
	public int chapter;									//!< 地圖編號
	public PvEstageButtons[] buttons;					//!< 包含的stagebutton陣列
}
