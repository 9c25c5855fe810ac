/*
 * Plays the tribe level-up announcement and waits for the player to confirm. open collects icons
 * for the features unlocked at the new level, then runs a timed sequence: arrows, glow move and
 * spin, the level number, then the icons bouncing in one by one. While the dialog is visible,
 * Update keeps it one unit ahead of the main camera on z. hide parks the level label and the icons
 * at z 50, and the end of open restores the arrows, spin and glow scale for the next run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TribeLevelUpDialog : UIDialog
{
	const float unlockIconWidth = 1.1f;

	DatabaseManager dbManager;
	ImageFloatText level;
	Transform glow;
	Transform unlockSpaceIcon;
	Transform unlockUpgradeIcon;
	Transform unlockZooIcon;
	Animator arrows;
	int arrowResetHash;
	int arrowGoHash;

	public CoroutineUtility.Trigger confirm = new CoroutineUtility.Trigger();

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		level = transform.Find("LevelLabel").GetComponent<ImageFloatText>();
		level.init( 0, "PVP/Textures/number_white" );

		glow = transform.Find("LVupGlow");
		unlockSpaceIcon = transform.Find("icon_NewEmpty");
		unlockUpgradeIcon = transform.Find("icon_BuildingUpgrade");
		unlockZooIcon = transform.Find("icon_NewDinoZoo");
		arrows = transform.Find("LevelUpArrow").GetComponent<Animator>();
		arrowResetHash = Animator.StringToHash("reset");
		arrowGoHash = Animator.StringToHash("go");

		transform.Find("UnlockLabel_BG/UnlockLabel").GetComponent<TextMeshEx>()
			.setText( dbManager.localeString("dialogs", "tribeLevelUp", "unlock") );
		transform.Find("FullHealthLabel_BG/FullHealthLabel").GetComponent<TextMeshEx>()
			.setText( dbManager.localeString("dialogs", "tribeLevelUp", "fullHealth") );
		transform.Find("Confirm/Label").GetComponent<TextMeshEx>()
			.setText( dbManager.localeString("dialogs", "confirm") );

		var listener = transform.Find("Confirm").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += confirm.turnOn;
		listener.OnPressEndDelegateList += confirm.turnOn;

		hide();
	}

	void Update()
	{
		if( !isHiding() )
		{
			trackCamera();
		}
	}

	void trackCamera()
	{
		var pos = Camera.main.transform.position;
		pos.z += 1;
		transform.position = pos;
	}

	public IEnumerator open()
	{
		trackCamera();

		var unlocks = new List<Transform>();

		if( checkUnlockSpace() )
		{
			unlocks.Add( unlockSpaceIcon );
		}

		if( checkUnlockBuildingUpgrade() )
		{
			unlocks.Add( unlockUpgradeIcon );
		}

		if( checkUnlockZoo() )
		{
			unlocks.Add( unlockZooIcon );
		}

		show();
		gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		SFXspeaker.play( gameObject, "levelup", 0.3f);
		arrows.SetTrigger(arrowGoHash);

		yield return new WaitForSeconds(0.2f);
		StartCoroutine( AnimationManager.smoothMove( glow, glow.localPosition, Vector3.one, 0.6f, 0.8f ) );
		var sp = glow.gameObject.AddComponent<SpinEffect>().begin(-1f, -75f);

		yield return new WaitForSeconds(0.6f);
		level.transform.localPosition = new Vector3(0, 2.1f, -0.3f);
		level.setTextInt( dbManager.tribeInfo.tribalLevel );

		yield return new WaitForSeconds(0.3f);
		// Centers the icon row. With 3 unlocks the icons sit at -1.1, 0 and 1.1; a single unlock
		// sits at 0; with none the loop does not run.
		float x = (float)(unlocks.Count - 1) / -2f * unlockIconWidth;

		for( int i = 0; i < unlocks.Count; i++ )
		{
			unlocks[i].localPosition = new Vector3( x + unlockIconWidth * i, 0, -0.1f );
			unlocks[i].gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);

			yield return new WaitForSeconds(0.2f);
		}

		// Reset only after the icons are laid out; the loop below then waits for a confirm press.
		confirm.reset();

		while( true )
		{
			if( confirm.isOn() )
			{
				break;
			}
			yield return null;
		}
		hide();
		arrows.SetTrigger(arrowResetHash);
		Destroy(sp);
		// Glow scale returns to 0.5 so that the next open starts from the same size.
		glow.localScale = new Vector3(0.5f, 0.5f, 1f);
	}

	bool checkUnlockSpace()
	{
		// The requirement is looked up by the current house count. The icon shows only when that
		// entry's required level equals the new level exactly.
		if( dbManager.spaceRequirement.ContainsKey(dbManager.tribeInfo.houses.Count ) )
		{
			var bc = dbManager.spaceRequirement[dbManager.tribeInfo.houses.Count];
			return bc.requiredlv == dbManager.tribeInfo.tribalLevel;
		}
		else
		{
			return false;
		}
	}

	bool checkUnlockBuildingUpgrade()
	{
		var level = dbManager.tribeInfo.tribalLevel;

		foreach( var buildingsPair in dbManager.houseSettings )
		{
			foreach( var building in buildingsPair.Value )
			{
				// A single building whose upgrade level matches is enough.
				if( building.Value.upRequireLv == level )
				{
					return true;
				}
			}
		}

		return false;
	}

	bool checkUnlockZoo()
	{
		var level = dbManager.tribeInfo.tribalLevel;

		// True when the zoo limit grew at this level. For example, a limit of 1 at level 4 and 2
		// at level 5 shows the icon on reaching level 5.
		return dbManager.buildLimit[level].dinoZoo > dbManager.buildLimit[level - 1].dinoZoo;
	}

	public override void hide()
	{
		level.transform.localPosition = new Vector3(0, 2.1f, 50f);
		unlockSpaceIcon.localPosition = new Vector3(0, 0, 50f);
		unlockUpgradeIcon.localPosition = new Vector3(0, 0, 50f);
		unlockZooIcon.localPosition = new Vector3(0, 0, 50f);
		base.hide();
	}
}
