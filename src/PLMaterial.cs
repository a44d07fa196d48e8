using UnityEngine;
using Prime31;

[System.Serializable]
public class PLMaterial {
		
	public	string		        id;			                // material ID
	public	int			        index;		                // material index of database
	public GameObject           objIcon;
    public PLMeshMaterialFactor	factor;						// value for property panel

    // internal variables
    public PLSceneShowroom      showroom;
    public MainFrm              mainFrm;

    /// <summary>
    /// Initializes a new instance of the <see cref="PLMaterial"/> class.
    /// </summary>
    /// <param name="_id">Material ID.</param>
    /// <param name="_name">Material name.</param>
    /// <param name="_nameRefl">Reflection texture name.</param>
    /// <param name="baseObject">Base object.</param>
    /// <param name="_showroom">Showroom scene.</param>
    public PLMaterial(string _id, string _name, string _nameRefl, GameObject baseObject, PLSceneShowroom _showroom) {
        showroom = _showroom;
	    // showroom must be non-null with p_mainFrm already set, because the icon below is built
	    // through mainFrm.
	    mainFrm = showroom.p_mainFrm;

	    // material info #################################################
	    factor = new PLMeshMaterialFactor();
	    factor.name = _name;

        // Only these four names pick environment textures 0 to 3, so p_texMaterialEnv needs at
        // least four entries. Any other name, null included, falls back to p_texBlendNone.
        if (_nameRefl == "Chrome01") factor.texRefl = showroom.p_texMaterialEnv[0];
        else if (_nameRefl == "Chrome02") factor.texRefl = showroom.p_texMaterialEnv[1];
        else if (_nameRefl == "Chrome03") factor.texRefl = showroom.p_texMaterialEnv[2];
        else if (_nameRefl == "Chrome04") factor.texRefl = showroom.p_texMaterialEnv[3];
        else factor.texRefl = showroom.p_texBlendNone;

        // material icon object #################################################
        // create icon and move into bottom
        id = _id;
        index = int.Parse(id);
        // Icons sit in one row 48 units apart, each 47 wide, leaving a 1-unit gap. Index 0 is at x
        // = -1016 and index 2 is at -920. int.Parse above throws unless id is a decimal string,
        // and that number sets the slot.
        Rect rect = new Rect(-1016 + index * 48, 712, 47, 47);
        Texture2D icon_tmp = (Texture2D)Resources.Load("UI/Showroom/" + _name, typeof(Texture2D));
        objIcon = mainFrm.CreatePlaneByRatioX(_name, rect, icon_tmp,
                    mainFrm.p_camModelUI, "Default", 100, false);
        objIcon.transform.parent = baseObject.transform;
    }

    /// <summary>
    /// Selects the icon.
    /// </summary>
    /// <param name="selected">If set to <c>true</c> selected.</param>
    public virtual void SelectIcon(bool selected) {
	    // Only this method checks for a missing icon. MoveIcon and RestoreIcon read objIcon
	    // directly.
	    if (objIcon == null) return;
	    if (selected == true) {
		    // The second call begins at 0.2, where the first ends, and starts from 1.5, the first
		    // one's end value. A selected icon settles at 1.3 and a deselected one returns to 1.0.
		    mainFrm.StartAnimationObject(objIcon, 1.0f, 1.5f, 0.0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
		    mainFrm.StartAnimationObject(objIcon, 1.5f, 1.3f, 0.2f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	    } else {
		    mainFrm.StartAnimationObject(objIcon, 1.3f, 0.8f, 0.0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
		    mainFrm.StartAnimationObject(objIcon, 0.8f, 1.0f, 0.2f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	    }
    }
    /// <summary>
    /// Moves the icon.
    /// </summary>
    /// <param name="reset">If set to <c>true</c> reset.</param>
    /// <param name="screenPt">Screen pt.</param>
    public virtual void MoveIcon(bool reset, Vector3 screenPt) {
	    Camera cam = mainFrm.p_camModelUI;
	    Vector3 pos;
	    // The icon goes to 0.7 alpha while dragged, and RestoreIcon animates it back from 0.7 to
	    // 1.0.
	    float alpha = 0.7f;
	    Color color = objIcon.renderer.material.color;
	    color.a = alpha;
	    objIcon.renderer.material.color = color;
	    // The 20-pixel lift keeps the icon above the finger. z is kept so the drag never changes
	    // its depth.
	    pos = cam.ScreenToWorldPoint(new Vector2(screenPt.x, screenPt.y + 20));
	    pos.z = objIcon.transform.position.z;
	    objIcon.transform.position = pos;
    }
    /// <summary>
    /// Restores the icon.
    /// </summary>
    /// <param name="moveAnimation">If set to <c>true</c> move animation.</param>
    /// <param name="screenPt">Screen pt.</param>
    public virtual void RestoreIcon(bool moveAnimation, Vector3 screenPt) {
	    Camera cam = mainFrm.p_camModelUI;
	    // This is the home slot centre: 8 + index * 48 + 23, the middle of a 47-wide icon, so
	    // index 2 gives 127. y is measured up from the bottom, as s_deviceHeight - 735.
	    Vector3 pos = cam.ScreenToWorldPoint(mainFrm.UI_Vector2OriginToScreenByRatioX(8 + index * 48 + 23, MainFrm.s_deviceHeight - 735));
	    pos.z = objIcon.transform.position.z;

	    if (moveAnimation) {
		    mainFrm.StartAnimationObject(objIcon, objIcon.transform.position, pos,
					    0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
		    mainFrm.StartAnimationObject(objIcon, 0.7f, 1.0f, 0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.ALPHAONLY);
		    mainFrm.StartAnimationObject(objIcon, 1.3f, 0.5f, 0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
		    mainFrm.StartAnimationObject(objIcon, 0.5f, 1.0f, 0.3f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
		    mainFrm.StartAnimationObject(objIcon, Color.clear, Color.white, 
					    0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
	    } else {
		    float alpha = 1;
		    Color color;
		    color = objIcon.renderer.material.color;
		    color.a = alpha;
		    objIcon.renderer.material.color = color;
		    objIcon.transform.position = pos;
		    mainFrm.StartAnimationObject(objIcon, 0.0f, 1.3f, 0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
		    mainFrm.StartAnimationObject(objIcon, 1.3f, 1.0f, 0.3f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	    }
    }

    /// <summary>
    /// Sets the color.
    /// </summary>
    /// <param name="colorType">Color type.</param>
    /// <param name="_color">Color.</param>
    public virtual void SetColor(string colorType, Color _color) {
        // Matching is case-sensitive, and an unknown type string leaves factor unchanged.
        if (colorType == "MAIN") factor.colorMain = _color;
        else if (colorType == "SPECULAR") factor.colorSpec = _color;
        else if (colorType == "REFLECTION") factor.colorRefl = _color;
    }
    /// <summary>
    /// Sets the float.
    /// </summary>
    /// <param name="floatType">Float type.</param>
    /// <param name="value">Value.</param>
    public virtual void SetFloat(string floatType, float value) {
        if (floatType == "SHINESS") factor.shiness = value;
    }

    /// <summary>
    /// Prints the specified message.
    /// </summary>
    /// <param name="message">Message.</param>
    public virtual void print(System.Object message) {
        Debug.Log(message);
    }
    /// <summary>
    /// facebooks the completion handler.
    /// </summary>
    /// <param name="error">Error.</param>
    /// <param name="result">Result.</param>
    public virtual void facebookCompletionHandler(string error, System.Object result) {
        // A null error means success, so the result is logged instead.
        if (error != null)	Debug.LogError(error);
        else				Utils.logObject(result);
    }
}
