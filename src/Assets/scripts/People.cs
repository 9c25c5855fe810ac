/*
 * Holds one person's data, display name and Spine skins, and attaches or removes a backpack.
 * initialize stores the data, looks up the name, asks PeopleAtlasManager to prepare skins for this
 * skeleton, then applies the avatar skin. addAvatarSkin and addCutoffSkin only store skins, and
 * the apply methods do nothing until a skin has been stored.
 */
using UnityEngine;
using System;

/*
 * People in general.
 */
public class People : MonoBehaviour {
    // misc. variables
    public string name;
    
    // object references
    public SLGpeople slgPeople;
    public SkeletonAnimation sAnim;             // common animation component for all type people

    // skin references
    private Spine.Skin avatarSkin;              // head and body
    private Spine.Skin cutoffSkin;              // head, body and miserable people or legless people
    
    // access objects
    public PeopleInfoObject data;

	/*
	===========================================================================
	EVENTS
	===========================================================================
	*/
    /*
	* Essential setup for this object.
	*/
	public void initialize(PeopleInfoObject data, Int32 country) {
		this.data = data;

        DatabaseManager databaseMgr     = DatabaseManager.getRuntime();
		name = databaseMgr.getName(data);

        PeopleAtlasManager atlasMgr   = databaseMgr.gameObject.GetComponent<PeopleAtlasManager>();
        // sAnim is assigned only here, and the skin and backpack methods all use it.
        sAnim                   = GetComponent<SkeletonAnimation>();

		atlasMgr.prepareAvatarSkin(sAnim, data.gender, data.avatar, country);
        	
		applyAvatarSkin();
	}
 
    public void addAvatarSkin(Spine.Skin avatarSkin) {
        this.avatarSkin = avatarSkin;
    }   

    public void addCutoffSkin(Spine.Skin cutoffSkin) {
        this.cutoffSkin = cutoffSkin;
    }

    public void applyAvatarSkin() {
        if (avatarSkin != null) {
            sAnim.skeleton.SetSkin(avatarSkin);
        }
    }

    public void applyCutoffSkin() {
        if (cutoffSkin != null) {
            sAnim.skeleton.SetSkin(cutoffSkin);
        }
    }

    public void attachBackpack(int type = -1) {
        if (type < 1 || type > 2) {
            // Random.Range with ints excludes the max, so the pick is 1 or 2; for example, type 2
            // loads "People/Backpack_02".
            type = UnityEngine.Random.Range(1, 3);
        }
		Transform backpack = (Transform)Instantiate(Resources.Load<Transform>("People/Backpack_" + type.ToString("00")));
		backpack.parent = this.transform;
		// removeBackpack looks the backpack up by this exact name.
		backpack.name = "Backpack";
		backpack.localPosition = Vector3.zero;
		BoneFollower boneFollower = backpack.GetComponent<BoneFollower>();
		boneFollower.skeletonRenderer = sAnim;
		// BoneFollower keeps the backpack on the "body" bone of this person's skeleton.
		boneFollower.boneName = "body";
    }

    public void removeBackpack() {
        // Find returns a single direct child, so each call removes at most one backpack.
        Transform backpack = transform.Find("Backpack");
        if (backpack != null) {
			Destroy(backpack.gameObject);
        }
    }
}
