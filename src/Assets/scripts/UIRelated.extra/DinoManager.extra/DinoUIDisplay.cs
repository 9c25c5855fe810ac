/*
 * Shows one dino's skeleton model on a card, above a normal or large background. setDino rebuilds
 * only when the static id changes: it destroys the current model and starts createDino. createDino
 * loads the prefab, waits a frame, hides the HP bar, starts the idle animation, shrinks wide
 * dinos, centers the model, swaps backgrounds and applies the cutoff clipping. The model's
 * renderer follows show and hide, and Update advances the animation by hand only while the card is
 * visible.
 */
using UnityEngine;
using System.Collections;

public class DinoUIDisplay : UIIcon {
    private const float defaultDinoScale = 0.035f;

    private DatabaseManager dbManager;
    private NPCatlasManager dinoAtlasManager;
    /// <summary>
    /// Defaults to 0, so a first setDino(0) on a fresh card builds no model.
    /// </summary>
    private int dinoStaticID;

    private Transform dino;
    private SkeletonFixedAnimation sAnim;
    private UIIcon littleman;

    public Transform bgLarge;
    public Transform bgNormal;

    private Vector4 _cutoffArea;

    public void initialize() {
        dbManager = DatabaseManager.getRuntime();
        dinoAtlasManager = GameObject.Find("Database").GetComponent<NPCatlasManager> ();
        width = bgNormal.GetComponent<UIComponent>().width;
        height = bgNormal.GetComponent<UIComponent>().height;

        littleman = transform.Find("LittlemanScale").GetComponent<UIIcon>();
        // The little figure starts a third of the card width to the left, and createDino rescales
        // it for the chosen dino scale.
        littleman.transform.localPosition = new Vector3(-width/3, 0,-0.1f);
        hide();
    }

    void Update() {
        if (dino != null && !isHiding()) {
            sAnim.Update(Time.deltaTime);
        }
    }

    public void setDino(int dinoStaticID) {
        if (this.dinoStaticID != dinoStaticID) {
            this.dinoStaticID = dinoStaticID;
            updateInfo();
        }
    }

    private void updateInfo() {
        if (dino != null) {
            Destroy (dino.gameObject);
            dino = null;
        }
		
        // The coroutine is started by name.
        StartCoroutine ("createDino");
    }

    private IEnumerator createDino() {
        Transform prefab = Resources.Load<Transform>("Dino/Dino_" + dinoStaticID.ToString("000"));

        Transform dinoTransform = Instantiate (prefab, new Vector3(20f, -120f, -9.50f), Quaternion.identity) as Transform;
        dinoTransform.parent = transform;
        // One frame passes after instantiation before the HP bar and the skeleton are touched.
        yield return null;
        dinoTransform.transform.Find ("HPBar").GetComponent<HealthBar>().hide();
        sAnim = dinoTransform.GetComponent<SkeletonFixedAnimation>();
        sAnim.state.SetAnimation(0, "idle", true);

        Vector3 dinoOffset = getDinoCenter(dinoTransform.GetComponent<Dino>());

        Bounds size = dinoTransform.GetComponent<MeshFilter>().mesh.bounds;
        float dinoWidth = size.size.x;
        float scale;
        // A mesh wider than 13 units at the default scale 0.035, which is wider than about 371
        // units, is shown at 0.0117 instead.
        if(dinoWidth * defaultDinoScale > 13f) {//large dino
            scale = 0.0117f;
        }else {
            scale = defaultDinoScale;
        }

        dinoTransform.localScale = new Vector3(scale, scale, 1);
        // The center offset is converted from the default scale to the chosen scale and negated,
        // so the dino's center lands on the card's x origin.
        dinoTransform.localPosition = new Vector3(dinoOffset.x/defaultDinoScale * scale * -1, 0);

        // The figure is scaled by the same ratio as the dino. For a large dino that is 0.0117 /
        // 0.035 ≈ 0.334.
        littleman.transform.localScale = new Vector3(scale/defaultDinoScale, scale/defaultDinoScale, 1);
        littleman.transform.localPosition = new Vector3(-width/3 * scale/defaultDinoScale, 0,-0.1f);

        // The background in use sits at z 0, and the other is pushed back to z 2.
        if(scale == defaultDinoScale) {
            bgNormal.localPosition = new Vector3(0,0,0);
            bgLarge.localPosition = new Vector3(0,0,2);
        }else {
            bgNormal.localPosition = new Vector3(0,0,2);
            bgLarge.localPosition = new Vector3(0,0,0);
        }

        // dino is assigned only after setup, so Update, show and hide do not touch a half-built
        // model.
        dino = dinoTransform;

        // The renderer is matched to the card's current visibility, since hide may have run during
        // the frame wait.
        dinoTransform.GetComponent<Renderer>().enabled = ! isHiding();

        dinoAtlasManager.applyCutoffSkin("Dino_" + dinoStaticID.ToString("000"), sAnim);
        setDinoCutoff();

        int dinoType = dbManager.dinoSettings [dinoStaticID].dinoZooType;
        // Zoo type 3 replaces the plain idle with "idle_village".
        if (dinoType == 3) {
            dino.GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "idle_village", true);
        }

    }

    public override void show () {
        if (dino != null) {
            dino.GetComponent<Renderer>().enabled = true;
        }
        base.show ();
    }

    public override void hide () {
        if (dino != null) {
            dino.GetComponent<Renderer>().enabled = false;
        }
        base.hide ();
    }

    public override void setCutoff (bool _cutoff, Vector4 _cutoffArea) {
        // The area is stored even before a model exists, so createDino can apply it afterwards.
        this._cutoffArea = _cutoffArea;
        if (dino != null) {
            setDinoCutoff();
        }
        base.setCutoff (_cutoff, _cutoffArea);
    }

    private void setDinoCutoff() {
        string path = NPCatlasManager.getCutoffMaterialPath("Dino_" + dinoStaticID.ToString("000"));
        Material mat = Resources.Load<Material>(path);
        // If the dino has no cutoff material, no clipping is set.
        if(mat != null) {
            mat.SetVector ("_ClippingArea", _cutoffArea);
        }
    }

    public static Vector3 getDinoCenter(Dino dino) {
        Transform CenterPoint = dino.transform.FindChild("CenterPoint");
        Transform torso = dino.transform.Find ("torso");
        Transform chest = dino.transform.Find ("chest");
        Vector3 offset;

        // Fallback order: CenterPoint, then the midpoint of chest and torso, then torso alone,
        // then the mesh bounds. A chest without a torso also falls through to the bounds. The
        // result has z cleared and is scaled by the model's x scale.
        if (CenterPoint != null) {
            offset = CenterPoint.localPosition;
        } else if (chest != null && torso != null) {
            offset = (chest.localPosition + torso.localPosition) * 0.5f;
        } else if (chest == null && torso != null) {
            offset = torso.localPosition;
        } else {
            Bounds size = dino.GetComponent<MeshFilter>().mesh.bounds;
            offset = new Vector3(size.center.x - size.max.x, size.center.y - size.min.y);
        }

        offset.z = 0;
        offset *= dino.transform.localScale.x;

        return offset;

    }

}
