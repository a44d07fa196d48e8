/*
 * Runs the showroom scene, where a finished model is shown, restyled and shared. Go loads the
 * model and slides it and the side panels in. UpdateGUI draws the top buttons on each GUI pass.
 * UpdateTouchEvent turns taps, drags, pinches and releases into tab switches, preset and asset
 * choices, material drops onto meshes, model rotation or panning, and camera zoom. Bit flags in
 * p_status carry a gesture from touch to release and keep native photo, color and export requests
 * alive across frames, where UpdateScene polls them. BlendTexture composites dirt, scratch and
 * sticker choices offscreen into the shared p_texBlend, and MakeShortcut re-renders the model from
 * p_camRender for icons and exports, then puts camera and model back.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Overrides PLScene's lifecycle methods. The touch fields it reads (p_touchPoint, p_touchCount,
/// p_tapCount, p_touchPinch, p_touchDelta, p_touchTwist, p_touchMove) are not declared here, and no
/// code in this class assigns them.
/// </summary>
[System.Serializable]
public class PLSceneShowroom : PLScene {
	// Fields
	public PL_SHOWROOMSTATUS	p_status;
	/// <summary>
	/// Each two-element button array holds the *_bf image at index 0 and the *_af image at index 1,
	/// passed to UI_Button in that order. LoadScene fills these arrays and DropScene empties them.
	/// </summary>
	private Texture[]			p_texShowroomWhite, p_texShowroomPreset;
	private Texture[]			p_texShowroomResetPhoto;
	private Texture[]			p_texShowroomImportPhoto;
	private Texture[]			p_texShowroomExport;
	private Texture[]			p_texImportFromAlbum;
	private Texture[]			p_texExportToAlbum;
	/// <summary>
	/// Eight tab images loaded by CreateMaterialData. Indices 0-3 are the *_bf images for
	/// unselected tabs and 4-7 the *_af images for the selected one, so the tab at position i uses
	/// index i or p_objectAttributeTab.length + i.
	/// </summary>
	private Texture[]			p_texShowroomTab;
	/// <summary>
	/// Offscreen targets chosen by size: 1024 for SAVEPHOTO exports, 512 for FACEBOOK and TWITTER
	/// shares and for 512-wide blends, 128 for any other blend width.
	/// </summary>
	public RenderTexture		p_renderTexture1024;
	public RenderTexture		p_renderTexture512;
	public RenderTexture		p_renderTexture128;
	/// <summary>
	/// 512x512 result of the dirt, sticker and scratch blend. SetAsset assigns this one texture as
	/// _Diffuse on every mesh of the userdata, so all of its meshes show the same composite.
	/// </summary>
	public Texture2D			p_texBlend;
	/// <summary>
	/// Quad that BlendTexture builds on first use under p_camRender and keeps for later blends. Its
	/// layer is Render only while a blend is being drawn.
	/// </summary>
	private GameObject			p_objBlendTexture;
	/// <summary>
	/// Filled by CreateMaterialData in PL_ATTRIBTAB order, so the PL_ATTRIBTAB values index it
	/// directly.
	/// </summary>
	private Array				p_objectAttributeTab;		// Dirt, Sticker, Scratch tab according to 3 layer
	/// <summary>
	/// Strip that carries the tabs and the three asset cursors as children. SpreadUI slides it in
	/// and out as one piece, and DestroyMaterialData destroys it together with them.
	/// </summary>
	public GameObject			p_objectAttributeFrame;
	/// <summary>
	/// Blank layer used in place of any dirt, sticker or scratch whose name ends in "None".
	/// </summary>
	public Texture				p_texBlendNone;
	/// <summary>
	/// Four environment textures loaded by CreateMaterialData and released by DestroyMaterialData.
	/// </summary>
	public Texture[]			p_texMaterialEnv;
	/// <summary>
	/// One PLMaterial per Material element of the MaterialReference XML, in document order.
	/// SelectAttribute hit-tests the icons in that order, and FindMaterialByID returns the first id
	/// match.
	/// </summary>
	public Array				p_listMaterial;				// Metals
	public PLContent			p_content;
	/// <summary>
	/// Camera home position, set in Go to (0, 0, s_depthCamModel). ZoomCamera animates back to it,
	/// and MakeShortcut renders INFORMATION images from it.
	/// </summary>
	public Vector3				p_camModelPosDefault;
	/// <summary>
	/// Resting position of the model after the slide-in from x = 10: the loaded position with x
	/// forced to 0.
	/// </summary>
	public Vector3				p_modelPosDefault;	
	/// <summary>
	/// Reset to 0 whenever SelectMesh picks a new factor on a tap.
	/// </summary>
	public float				p_timerSelected;
	/// <summary>
	/// Material whose icon is being pressed or dragged. SelectAttribute sets it and a release
	/// clears it. The drag and preview paths use it without a null check; they only run while
	/// DRAGMATERIAL is set, and that flag is raised together with this field.
	/// </summary>
	public PLMaterial			p_selectedMaterial;
	/// <summary>
	/// Tab object shown as selected. It is compared by reference against p_objectAttributeTab
	/// entries to decide which icon panel is visible and which panel SelectAttribute serves.
	/// </summary>
	public GameObject			p_selectedTab;
	/// <summary>
	/// Check-box cursors parented to the attribute frame. MoveIcon slides each one onto the icon of
	/// the userdata's current dirt, scratch or sticker.
	/// </summary>
	public GameObject			p_cursorDirt;
	public GameObject			p_cursorScratch;
	public GameObject			p_cursorSticker;
	/// <summary>
	/// Check mark that LoadScene creates and Go parents to the selected userdata's icon. A tap on
	/// another userdata icon moves it there.
	/// </summary>
	public GameObject			p_cursorUserdata;
	/// <summary>
	/// Camera background colour captured in Go. UpdateGUI uses it as the starting point of the grey
	/// cross-fade.
	/// </summary>
	public Color				p_backgroundColor;
	/// <summary>
	/// Seconds since the last automatic thumbnail, advanced on every UpdateScene. MakeThumbnailAuto
	/// redraws only once this passes s_timeMaxMakeTumbnail (6.4 s), then resets it to 0.
	/// </summary>
	public float				p_timeElapseMakeThumbnail;
	public float				s_timeMaxMakeTumbnail = 6.4f;
	/// <summary>
	/// Long-press timer. 0 means idle. A touch that lands on a mesh sets 0.001 to arm it, MOVE and
	/// RELEASE reset it, and UpdateScene acts on iPhone once it exceeds s_timerTouchMax (0.6 s) of
	/// accumulated frame time.
	/// </summary>
	private float				p_timerTouch;
	private float				s_timerTouchMax = 0.6f;
	
	// Methods
	public virtual void Start() {
		// Runs base.First() before clearing the fields. The nulls make LoadScene's checks pass on
		// the first visit, so it loads the button textures and creates the user-data cursor.
		// p_content is nulled as well and has to be assigned again before Go dereferences it.
		base.First();
		
		// 0.4 s fade windows, read by UpdateGUI, Go, GotoScene and SpreadUI.
		p_timeFadeIn = 0.4f;
		p_timeFadeOut = 0.4f;
		p_texShowroomWhite = null;
		p_texShowroomPreset = null;
		p_texShowroomResetPhoto = null;
		p_texShowroomImportPhoto = null;
		p_texShowroomExport = null;
		p_texImportFromAlbum = null;
		p_texExportToAlbum = null;
		p_texShowroomTab = null;
		p_renderTexture1024 = null;
		p_renderTexture512 = null;
		p_renderTexture128 = null;
		p_texBlend = null;
		p_objBlendTexture = null;
		p_objectAttributeTab = null;
		p_objectAttributeFrame = null;
		p_texBlendNone = null;
		p_texMaterialEnv = null;
		p_listMaterial = null;
		p_content = null;
		p_selectedMaterial = null;
		p_selectedTab = null;
		p_cursorDirt = null;
		p_cursorScratch = null;
		p_cursorSticker = null;
		p_cursorUserdata = null;
	}

	/// <summary>
	/// Has two independent guarded blocks. The first loads the top-bar buttons when
	/// p_texShowroomResetPhoto is null. The second loads the side buttons and creates the cursor
	/// when p_cursorUserdata is null. Calling it again before DropScene therefore reloads nothing.
	/// </summary>
	public virtual void LoadScene() {
		if(p_texShowroomResetPhoto == null) {
			p_texShowroomResetPhoto = new Texture[2];
			p_texShowroomImportPhoto = new Texture[2];
			p_texShowroomExport = new Texture[2];
			p_texImportFromAlbum = new Texture[2];
			p_texExportToAlbum = new Texture[2];
			// Resources.Load with typeof(Texture2D) returns null for a missing path, so a missing
			// image leaves a null slot that UI_Button later receives.
			p_texShowroomResetPhoto[0] = (Texture2D)Resources.Load("UI/Showroom/button_none_bf", typeof(Texture2D));
			p_texShowroomResetPhoto[1] = (Texture2D)Resources.Load("UI/Showroom/button_none_af", typeof(Texture2D));
			p_texShowroomImportPhoto[0] = (Texture2D)Resources.Load("UI/Showroom/button_import_bf", typeof(Texture2D));
			p_texShowroomImportPhoto[1] = (Texture2D)Resources.Load("UI/Showroom/button_import_af", typeof(Texture2D));
			p_texShowroomExport[0] = (Texture2D)Resources.Load("UI/Showroom/button_facebook_bf", typeof(Texture2D));
			p_texShowroomExport[1] = (Texture2D)Resources.Load("UI/Showroom/button_facebook_af", typeof(Texture2D));
			// The album-import button reuses the same two images as the iPhone import button.
			p_texImportFromAlbum[0] = (Texture2D)Resources.Load("UI/Showroom/button_import_bf", typeof(Texture2D));
			p_texImportFromAlbum[1] = (Texture2D)Resources.Load("UI/Showroom/button_import_af", typeof(Texture2D));
			p_texExportToAlbum[0] = (Texture2D)Resources.Load("UI/Showroom/button_export_bf", typeof(Texture2D));
			p_texExportToAlbum[1] = (Texture2D)Resources.Load("UI/Showroom/button_export_af", typeof(Texture2D));
		}

		if(p_cursorUserdata == null) {
			p_texShowroomWhite = new Texture[2];
			p_texShowroomPreset = new Texture[2];
			p_texShowroomWhite[0] = (Texture2D)Resources.Load("UI/Showroom/button_white_bf", typeof(Texture2D));
			p_texShowroomWhite[1] = (Texture2D)Resources.Load("UI/Showroom/button_white_af", typeof(Texture2D));
			p_texShowroomPreset[0] = (Texture2D)Resources.Load("UI/Showroom/button_preset_bf", typeof(Texture2D));
			p_texShowroomPreset[1] = (Texture2D)Resources.Load("UI/Showroom/button_preset_af", typeof(Texture2D));

			Texture2D texCursor = (Texture2D)Resources.Load("UI/Showroom/number_check", typeof(Texture2D));
			// Builds the check-mark plane on the model UI camera in the ShowroomUI layer. Go later
			// reparents it onto the selected userdata's icon.
			p_cursorUserdata = p_mainFrm.CreatePlane("CursorSlot", new Rect(-100, 120, 54, 54), texCursor, null, p_mainFrm.p_camModelUI, "ShowroomUI", 110, false, true);
		}
	}
	
	/// <summary>
	/// Indexes every array without null checks, so it must only run after LoadScene has filled
	/// them. Destroying the cursor and nulling it lets the next LoadScene create a fresh one.
	/// </summary>
	public virtual void DropScene() {
		p_texShowroomResetPhoto[0] = null;
		p_texShowroomResetPhoto[1] = null;
		p_texShowroomImportPhoto[0] = null;
		p_texShowroomImportPhoto[1] = null;
		p_texShowroomExport[0] = null;
		p_texShowroomExport[1] = null;
		p_texShowroomResetPhoto = null;
		p_texShowroomImportPhoto = null;
		p_texShowroomExport = null;
		
		p_texImportFromAlbum[0] = null;
		p_texImportFromAlbum[1] = null;
		p_texExportToAlbum[0] = null;
		p_texExportToAlbum[1] = null;
		p_texImportFromAlbum = null;
		p_texExportToAlbum = null;
		
		p_texShowroomWhite[0] = null;
		p_texShowroomWhite[1] = null;
		p_texShowroomWhite = null;
		p_texShowroomPreset[0] = null;
		p_texShowroomPreset[1] = null;
		p_texShowroomPreset = null;
		// DestroyImmediate removes the cursor at once instead of at the end of the frame, so the
		// null assignment that follows matches the scene state right away.
		DestroyImmediate(p_cursorUserdata);
		p_cursorUserdata = null;
	}
	
	/// <summary>
	/// Has an empty body. All setup happens in Go.
	/// </summary>
	public override void Prepare() {
	}
	
	/// <summary>
	/// Sequences scene entry. It shows the iPhone spinner, loads the buttons and modeling, then
	/// waits 1.2 s before reading the model. After that it resets camera and selection, places the
	/// cursor, starts the model and panel fades, and finally spreads the UI and starts base.Go.
	/// </summary>
	public override IEnumerator Go() {
		// The 0.3 s wait gives the spinner a chance to appear before the blocking load calls.
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			InternalAPI.iOSShowSpinner(true);
			yield return new WaitForSeconds(0.3f);
		}
		
		// Load content from contents manager
		LoadScene();
		// Loads through p_mainFrm.p_content, while the rest of the method reads this scene's own
		// p_content field. The fixed 1.2 s wait that follows is the only pause between loading and
		// the first use of p_objectModel.
		p_mainFrm.p_content.LoadModeling();
		yield return new WaitForSeconds(1.2f);
		
		// Starts scene time just above zero, so UpdateGUI takes its fade-in branch (time below
		// p_timeFadeIn) rather than its fade-out branch (negative time).
		p_mainFrm.p_timeScene = 0.001f;
		Camera camBackground = p_mainFrm.p_camBackground;
		// Saved before any fade changes the camera, so UpdateGUI can blend from the original
		// colour.
		p_backgroundColor = camBackground.backgroundColor;

		// The material tab starts selected, matching the FadeListMaterial(true) call below. Its
		// texture is index length + 0; with four tabs that is 4, the tab01_af image.
		p_selectedTab = p_objectAttributeTab[(int)PL_ATTRIBTAB.MATERIAL] as GameObject;
		p_selectedTab.renderer.material.mainTexture = p_texShowroomTab[p_objectAttributeTab.length + 0];
		// The camera is placed at its home depth on every entry, undoing any zoom or pan left from
		// a previous visit.
		p_camModelPosDefault = new Vector3(0, 0, s_depthCamModel);
		p_mainFrm.p_camModel.transform.position = p_camModelPosDefault;
		// Clears the tap and drag selections, so stale factors from a previous visit cannot be
		// reverted or previewed.
		p_content.p_selectedFactor = null;
		p_content.p_pickedFactor = null;
		p_timerSelected = 0;
		p_selectedMaterial = null;
		
		GameObject model = p_content.p_objectModel;
		// Without a model, the cursor, model fade and asset panels are skipped, but the UI still
		// spreads.
		if(model != null) {
			// Set selected userdata
			float z = p_content.p_selectedUserdata.objIcon.transform.position.z;
			// Copies the selected userdata icon's z onto the cursor before parenting, so the
			// cursor starts at the icon's depth.
			Vector3 posCur = p_cursorUserdata.transform.position;
			posCur.z = z;
			p_cursorUserdata.transform.position = posCur;
			p_cursorUserdata.transform.parent = p_content.p_selectedUserdata.objIcon.transform;
			// Zeroing the local x and then the local y centres the cursor on its new parent icon.
			// Vector3 is a struct, so each edit must be written back to localPosition.
			Vector3 posCursorX = p_cursorUserdata.transform.localPosition;
			posCursorX.x = 0;
			p_cursorUserdata.transform.localPosition = posCursorX;
			Vector3 posCursorY = p_cursorUserdata.transform.localPosition;
			posCursorY.y = 0;
			p_cursorUserdata.transform.localPosition = posCursorY;
			// Moves the cursor 0.1 along the icon's local negative z, so the two planes do not
			// share a depth.
			Vector3 posCursorSlot = p_cursorUserdata.transform.localPosition;
			posCursorSlot.z -= 0.1f;
			p_cursorUserdata.transform.localPosition = posCursorSlot;
			
			// Fade in model
			p_mainFrm.SetLayerRecursively(model, LayerMask.NameToLayer("Model"));
			// Sets the model fully transparent, then starts it 10 units to the right with x = 0 as
			// its target, so it slides in over p_timeFadeIn while its meshes fade up.
			p_mainFrm.SetMaterialAlphaRecursively(model, 0);
			Vector3 pos_dst = model.transform.position;
			pos_dst.x = 0;
			Vector3 pos_src = new Vector3(10.0f, pos_dst.y, pos_dst.z);
			model.transform.position = pos_src;
			p_modelPosDefault = pos_dst;
			
			// Only the material panel is faded in; the dirt, scratch and sticker panels and their
			// cursors are faded out, matching the material tab chosen above.
			StartCoroutine(FadeListMaterial(true));
			StartCoroutine(FadeAsset(p_content.p_listDirt, p_cursorDirt, false));
			StartCoroutine(FadeAsset(p_content.p_listScratch, p_cursorScratch, false));
			StartCoroutine(FadeAsset(p_content.p_listSticker, p_cursorSticker, false));

			// Starts the model's slide from x = 10 to the saved default over p_timeFadeIn.
			p_mainFrm.StartAnimationObject(model, pos_src, pos_dst, 0.0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			
			// Each mesh fades from alpha 0 to its own colorMain.a. A factor with alpha 0.6
			// therefore ends at 0.6, not at full opacity.
			Array listFactor = p_content.p_selectedUserdata.listFactor;
			foreach(PLMeshMaterialFactor factor in listFactor) {
				p_mainFrm.StartAnimationObject(factor.mesh, 0.0f, factor.colorMain.a, 0.0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.ALPHAONLY);
			}		
		}
		
		// Fade in GUI
		StartCoroutine(SpreadUI(true, 0));
		StartCoroutine(base.Go());
		
		// Hides the spinner on iPhone and the progress dialog on Android once setup is done.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			InternalAPI.iOSShowSpinner(false);
		else if(Application.platform == RuntimePlatform.Android) {
			EtceteraAndroid.hideProgressDialog();
		}
	}
	
	/// <summary>
	/// Tears down in order. Scene textures and the cursor go first, then the photo background is
	/// taken off its layer, the model returns to layer 0 before DestroyObjectModel runs, and
	/// base.Drop comes last.
	/// </summary>
	public override void Drop() {
		DropScene();
		p_mainFrm.p_objBackground.layer = 0;
		
		GameObject model = p_content.p_objectModel;
		if(model != null)	p_mainFrm.SetLayerRecursively(model, 0);
		p_content.DestroyObjectModel();
		base.Drop();
	}

	/// <summary>
	/// Skips drawing while p_enableUpdate is false. Negative scene time fades out over
	/// p_timeFadeOut, time below p_timeFadeIn fades in, and any later time draws at full opacity.
	/// </summary>
	public override void UpdateGUI() {
		if(p_enableUpdate == false)	return;

		float ratioFade = 1.0F;
		if(p_mainFrm.p_timeScene < 0)	ratioFade = p_mainFrm.UI_SetFadeIO(p_mainFrm.p_timeScene, 0.0f, p_timeFadeOut, null, true);
		else if(p_mainFrm.p_timeScene < p_timeFadeIn)	ratioFade = p_mainFrm.UI_SetFadeIO(p_mainFrm.p_timeScene, 0.0f, p_timeFadeIn, null, true);
		Color colorFade = new Color(1.0F, 1.0F, 1.0F, ratioFade);
		
		// Blends the background's red channel toward grey 190/255, about 0.745. With red 0.2 and
		// ratio 0.5, the grey is 0.2 * 0.5 + 0.745 * 0.5, about 0.47. The alpha is then replaced
		// by the ratio.
		if(ratioFade != 1) {
			float grayScale = p_backgroundColor.r * (1-ratioFade) + (190.0F/255.0F * ratioFade);
			p_mainFrm.p_camBackground.backgroundColor = new Color(grayScale, grayScale, grayScale, 1.0F);
			p_mainFrm.p_camBackground.backgroundColor = new Color(p_mainFrm.p_camBackground.backgroundColor.r, p_mainFrm.p_camBackground.backgroundColor.g, p_mainFrm.p_camBackground.backgroundColor.b, ratioFade);
		}

		// Buttons are placed in fixed UI coordinates. A collection press starts GotoScene, which
		// fades the model out and saves before switching scenes.
		if(p_mainFrm.UI_Button(15, 14, p_mainFrm.p_texCollection[0], p_mainFrm.p_texCollection[1], colorFade))	StartCoroutine(GotoScene(PL_SCENE.COLLECTION));
		// The workbench button is drawn at 30 percent of the fade alpha, but its press is still
		// handled.
		Color colorFadeWorkbench = colorFade;	colorFadeWorkbench.a *= 0.3f;
		if(p_mainFrm.UI_Button(77, 14, p_mainFrm.p_texWorkbench[0], p_mainFrm.p_texWorkbench[1], colorFadeWorkbench))	StartCoroutine(GotoScene(PL_SCENE.WORKBENCH));
		p_mainFrm.UI_DrawImage(141, 14, p_mainFrm.p_texShowroom[1], colorFade);
		// The reset press only opens a confirmation popup; nothing is cleared unless the popup
		// answer is OK.
		if(p_mainFrm.UI_Button(970, 14, p_mainFrm.p_texReset[0], p_mainFrm.p_texReset[1], colorFade)) StartCoroutine(RestartContent());
		
		// Read once per pass, so both preset buttons below act on the userdata that was selected
		// when the pass began.
		PLUserdata userData = p_content.p_selectedUserdata;
		
		// The white and preset buttons differ only in the flag passed to SetUserdata. After
		// applying it, all three asset cursors move to the new choices and the icon thumbnail is
		// redrawn.
		if(p_mainFrm.UI_Button(10, 321, p_texShowroomWhite[0], p_texShowroomWhite[1], colorFade)) {
			p_content.SetUserdata(userData, false);
			p_content.ApplyUserdata(userData);
			MoveIcon(p_cursorDirt, userData.dirt.objIcon.transform.position);
			MoveIcon(p_cursorScratch, userData.scratch.objIcon.transform.position);
			MoveIcon(p_cursorSticker, userData.sticker.objIcon.transform.position);
			MakeThumbnail(userData);
		}
		
		if(p_mainFrm.UI_Button(10, 385, p_texShowroomPreset[0], p_texShowroomPreset[1], colorFade)) {
			p_content.SetUserdata(p_content.p_selectedUserdata, true);
			p_content.ApplyUserdata(p_content.p_selectedUserdata);
			MoveIcon(p_cursorDirt, userData.dirt.objIcon.transform.position);
			MoveIcon(p_cursorScratch, userData.scratch.objIcon.transform.position);
			MoveIcon(p_cursorSticker, userData.sticker.objIcon.transform.position);
			MakeThumbnail(userData);
		}

		// On iPhone the import and export presses open native pickers anchored near the button.
		// They only set a p_status flag, which RequestScene polls each frame until the native side
		// reports completion.
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			if(p_mainFrm.UI_Button(650, 19, p_texShowroomResetPhoto[0], p_texShowroomResetPhoto[1], colorFade)) StartCoroutine(HideBackground());
			if(p_mainFrm.UI_Button(714, 12, p_texShowroomImportPhoto[0], p_texShowroomImportPhoto[1], colorFade)) {
				// The anchor is the button's centre offset; with a 64-pixel-wide image the x
				// passed is 745 + 32 = 777.
				InternalAPI.iOSReguestPhoto(745 + p_texShowroomImportPhoto[0].width/2, 14 + p_texShowroomImportPhoto[0].height/2);
				p_status |= PL_SHOWROOMSTATUS.REQUESTPHOTO;
			}
			if(p_mainFrm.UI_Button(790, 12, p_texShowroomExport[0], p_texShowroomExport[1], colorFade)) {
				InternalAPI.iOSRequestExport(801 + p_texShowroomExport[0].width/2, 14 + p_texShowroomExport[0].height/2);
				p_status |= PL_SHOWROOMSTATUS.REQUESTEXPORT;
			}
		}
		else if(Application.platform == RuntimePlatform.Android) {
			// On Android the else-if chain handles at most one press per GUI pass. The album
			// prompt asks for a picture scaled to the device size and saved as albumImage.jpg, and
			// REQUESTPHOTO makes RequestSceneByAndroid pick it up.
			if(p_mainFrm.UI_Button(787, 14, p_texImportFromAlbum[0], p_texImportFromAlbum[1], colorFade)) {
				EtceteraAndroid.promptForPictureFromAlbum((int)MainFrm.s_deviceWidth, (int)MainFrm.s_deviceHeight, "albumImage.jpg");
				p_status |= PL_SHOWROOMSTATUS.REQUESTPHOTO;
			}
			else if(p_mainFrm.UI_Button(848, 14, p_texExportToAlbum[0], p_texExportToAlbum[1], colorFade)) {
				// Only sets the flag. RequestSceneByAndroid renders, writes and registers the
				// image on the next UpdateScene.
				p_status |= PL_SHOWROOMSTATUS.REQUESTEXPORT;
			}
			else if(p_mainFrm.UI_Button(909, 14, p_texShowroomExport[0], p_texShowroomExport[1], colorFade)) {
				// Posts p_renderTexture512 through p_mainFrm without going through MakeShortcut
				// here.
				StartCoroutine(p_mainFrm.FacebookPostImage(p_renderTexture512, PL_MENUEXPORT.FACEBOOK));
			}
		}
	}
	
	/// <summary>
	/// Fades the photo background to transparent grey over 0.3 s, waits for the fade to end, then
	/// moves it to layer 0. On Android it also clears EtceteraAndroid.texture, so a later photo
	/// request cannot pick up the previous picture.
	/// </summary>
	public virtual IEnumerator HideBackground() {
		GameObject objBg = p_mainFrm.p_objBackground;
		p_mainFrm.StartAnimationObject(objBg, objBg.guiTexture.color, new Color(0.5f, 0.5f, 0.5f, 0.0f), 0.0f, 0.3f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
		yield return new WaitForSeconds(0.3f);
		objBg.layer = 0;
		if(Application.platform == RuntimePlatform.Android)
			EtceteraAndroid.texture = null;
	}

	/// <summary>
	/// Starts the model sliding to x = -10 while its alpha falls from 1 to 0, collapses the UI,
	/// saves, then waits 0.5 s, which outlasts the 0.4 s fades, before switching scenes. PL_SCENE
	/// values other than the three listed change nothing after the save.
	/// </summary>
	public virtual IEnumerator GotoScene(PL_SCENE scene) {
		GameObject model = p_content.p_objectModel;
		if(model != null) {
			// Fade out model
			Vector3 pos_src = model.transform.position;
			Vector3 pos_dst = new Vector3(-10.0f, pos_src.y, pos_src.z);
	        model.transform.position = pos_src;
			// Position and alpha are two separate animations on the same object, both lasting
			// p_timeFadeOut.
			p_mainFrm.StartAnimationObject(model, pos_src, pos_dst, 0.0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			p_mainFrm.StartAnimationObject(model, 1.0f, 0.0f, 0.0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.ALPHAONLY);
		}
		
		// Fade out GUI
		SpreadUI(false);
		
		// Save userData
		p_mainFrm.SaveData();
		
		// Wait
		yield return new WaitForSeconds(0.5f);
		
		// Go
		switch(scene) {
		case PL_SCENE.COLLECTION :
			p_mainFrm.IntoScene("PLSceneCollection");
			break;
		case PL_SCENE.INFORMATION :
			p_mainFrm.IntoScene("PLSceneInformation");
			break;
		case PL_SCENE.WORKBENCH :
			p_mainFrm.IntoScene("PLSceneWorkbench");
			break;
		}
	}
	
	/// <summary>
	/// Waits for the popup coroutine to finish before reading p_popupAnswer. On OK it restores the
	/// runner count to its default, clears progress and assembly, saves, and goes to the collection
	/// scene. Any other answer leaves everything unchanged.
	/// </summary>
	public virtual IEnumerator RestartContent() {
		yield return StartCoroutine(p_mainFrm.RequestPopup(PL_POPUP.RESTARTCONTENT));
		if(p_mainFrm.p_popupAnswer == PL_POPUP.OK) {
			p_mainFrm.p_content.p_countOfRunner = p_mainFrm.p_content.p_countOfRunnerDefault;
			p_mainFrm.p_content.p_progress = false;
			p_mainFrm.p_content.p_completeAssemble = false;
			p_mainFrm.p_content.DeleteAssemble();
			p_mainFrm.SaveData(true, false);
			p_mainFrm.IntoScene("PLSceneCollection");
		}
	}
	
	/// <summary>
	/// On iPhone a held, unmoved touch on a mesh turns into a colour request. Once the timer passes
	/// 0.6 s, the mesh under p_touchPoint is selected and its colour is sent to the native picker
	/// as four bytes.
	/// </summary>
	public override void UpdateScene() {
		if(p_timerTouch > 0 && Application.platform == RuntimePlatform.IPhonePlayer) {
			// p_timerTouch is above zero only after a TOUCH has armed it on a mesh hit, so this
			// accumulates just for an armed press.
			p_timerTouch += p_mainFrm.p_timeDelta;
			if(p_timerTouch > s_timerTouchMax) {
				p_timerTouch = 0;
				SelectMesh(false, p_touchPoint);
				PLMeshMaterialFactor factor = p_content.p_selectedFactor;
				if(factor != null) {
					Color color = factor.colorMain;
					byte[] iOSColor = new byte[4];
					// The casts truncate channels from 0-1 to bytes: a red of 0.5 gives 127.5,
					// stored as 127.
					iOSColor[0] = (byte)(color.r*255);
					iOSColor[1] = (byte)(color.g*255);
					iOSColor[2] = (byte)(color.b*255);
					iOSColor[3] = (byte)(color.a*255);
					// The picker is anchored at fixed UI coordinates.
					InternalAPI.iOSReguestColor(iOSColor, 772, 337);
					p_status |= PL_SHOWROOMSTATUS.REQUESTCOLOR;
					// Clearing SELECTMESH stops the coming RELEASE from also firing a model event
					// for the same press.
					p_status &= ~PL_SHOWROOMSTATUS.SELECTMESH;
				}
			}
		}
		
		// Grows every frame, so MakeThumbnailAuto's throttle measures real frame time.
		p_timeElapseMakeThumbnail += p_mainFrm.p_timeDelta;		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			StartCoroutine(RequestScene());
		else if(Application.platform == RuntimePlatform.Android) {
			// A new polling coroutine is started every frame. Each returns at once unless a
			// request flag is set, and each branch clears its flag before its first wait, so one
			// request is handled once.
			StartCoroutine(RequestSceneByAndroid());
		}

		base.UpdateScene();
	}
	
	/// <summary>
	/// Android counterpart of RequestScene. A photo request waits 1 s and then shows
	/// EtceteraAndroid.texture as the background, if one arrived. An export request renders a 1024
	/// SAVEPHOTO image, writes it under persistentDataPath, and hands it to the gallery.
	/// </summary>
	public virtual IEnumerator RequestSceneByAndroid() {
		if((p_status & PL_SHOWROOMSTATUS.REQUESTPHOTO) != 0) {
			// Cleared before the wait, so coroutines started on the following frames skip this
			// branch.
			p_status &= ~PL_SHOWROOMSTATUS.REQUESTPHOTO;
			yield return new WaitForSeconds(1f);
			if(EtceteraAndroid.texture != null) {
				GameObject objBg = p_mainFrm.p_objBackground;
				// The photo is shown at alpha 0 on the Background layer and fades to Color.white *
				// 0.5, which is 0.5 in every channel, alpha included, over 0.45 s.
				objBg.guiTexture.texture = EtceteraAndroid.texture;
				Color color = objBg.guiTexture.color;
				color.a = 0;
				objBg.guiTexture.color = color;
				objBg.layer = LayerMask.NameToLayer("Background");
				p_mainFrm.StartAnimationObject(objBg, objBg.guiTexture.color, Color.white*0.5f, 0.0f, 0.45f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
			}
		}
		else if((p_status & PL_SHOWROOMSTATUS.REQUESTEXPORT) != 0) {
			byte[] stream = null;
			// MakeShortcut returns the encoded PNG bytes for the non-ICON, non-INFORMATION modes.
			stream = MakeShortcut(p_renderTexture1024, PL_MENUEXPORT.SAVEPHOTO);
			
			// The file name is "PLapp" plus the local time in yyyy-MM-dd_HH-mm-ss form, so two
			// exports within the same second write to the same name.
			string title = "PLapp" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png";
			string path = Path.Combine(Application.persistentDataPath, title);
			
			// Every step up to the flag clear runs synchronously in one frame, before the first
			// yield.
			File.WriteAllBytes(path, stream);
			EtceteraAndroid.saveImageToGallery(path, title);
			p_status &= ~PL_SHOWROOMSTATUS.REQUESTEXPORT;
			GC();
			yield return p_mainFrm.p_async;
		}
	}
	
	/// <summary>
	/// iPhone request pump. Each branch waits until the native side reports the request finished,
	/// clears its flag, then uses the result. Photo has priority over colour and colour over
	/// export, so only one is handled per frame.
	/// </summary>
	public virtual IEnumerator RequestScene() {
		if((p_status & PL_SHOWROOMSTATUS.REQUESTPHOTO) != 0) {
			if(InternalAPI.iOSIsTerminatedReguestPhoto() == true) {
				p_status &= ~PL_SHOWROOMSTATUS.REQUESTPHOTO;
				if(Application.platform == RuntimePlatform.IPhonePlayer) {
					InternalAPI.iOSShowSpinner(true);
					yield return new WaitForSeconds(0.3f);
				}

				// iOSGetPhotoSize returns the byte length of the picked image, and the buffer is
				// allocated to exactly that size before the data is copied in.
				int[] size = new int[2];
				int lengthOfData = InternalAPI.iOSGetPhotoSize(size);
				byte[] stream = new byte[lengthOfData];
				InternalAPI.iOSGetPhotoData(stream);
				// The 1024x1024 size is a placeholder; LoadImage replaces it with the decoded
				// image's own dimensions.
				Texture2D texPhoto = new Texture2D(1024, 1024);
				texPhoto.LoadImage(stream);
				GC();
				yield return p_mainFrm.p_async;
				if(Application.platform == RuntimePlatform.IPhonePlayer)
					InternalAPI.iOSShowSpinner(false);
				// Same background fade-in as the Android path: alpha 0 on the Background layer, up
				// to 0.5 grey over 0.45 s.
				GameObject objBg = p_mainFrm.p_objBackground;
				objBg.guiTexture.texture = texPhoto;
				Color color = objBg.guiTexture.color;
				color.a = 0;
				objBg.guiTexture.color = color;
				objBg.layer = LayerMask.NameToLayer("Background");
				p_mainFrm.StartAnimationObject(objBg, objBg.guiTexture.color, Color.white*0.5f, 0.0f, 0.45f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
			}
		}
		else if((p_status & PL_SHOWROOMSTATUS.REQUESTCOLOR) != 0) {
			// Reverses the byte packing from UpdateScene. Each channel is divided by 255, so 127
			// comes back as about 0.498.
			if(InternalAPI.iOSIsTerminatedReguestColor() == true) {
				p_status &= ~PL_SHOWROOMSTATUS.REQUESTCOLOR;
				byte[] iOSColor = new byte[4];
				InternalAPI.iOSGetColor(iOSColor);
				PLMeshMaterialFactor factor = p_content.p_selectedFactor;
				if(factor != null) {
					factor.colorMain = new Color(((float)iOSColor[0])/255, ((float)iOSColor[1])/255, ((float)iOSColor[2])/255, ((float)iOSColor[3])/255);
					p_content.SetMaterial(factor);
					// Colour edits can arrive often, so the thumbnail goes through the 6.4 s
					// throttle instead of redrawing each time.
					MakeThumbnailAuto(p_content.p_selectedUserdata);
				}
				else
					print("p_content.p_selectedFactor = null");
			}
		}
		else if((p_status & PL_SHOWROOMSTATUS.REQUESTEXPORT) != 0) {
			if(InternalAPI.iOSIsTerminatedRequestExport() == true) {
				p_status &= ~PL_SHOWROOMSTATUS.REQUESTEXPORT;
				// Index 0 shares a 512 FACEBOOK image and 1 a 512 TWITTER image. Index 2 saves a
				// 1024 image to photos after showing the spinner. Any other index exports nothing,
				// but the spinner is still hidden.
				int indexOfSNS = InternalAPI.iOSGetExportIndex();
				byte[] stream = null;
				if(indexOfSNS == 0) {
					stream = MakeShortcut(p_renderTexture512, PL_MENUEXPORT.FACEBOOK);
					InternalAPI.iOSFacebook(stream, stream.Length);
				}
				else if(indexOfSNS == 1) {
					stream = MakeShortcut(p_renderTexture512, PL_MENUEXPORT.TWITTER);
					InternalAPI.iOSTwitter(stream, stream.Length);
				}
				else if(indexOfSNS == 2) {
					// The spinner is shown with a 0.3 s wait before the 1024 render only, the
					// slowest of the three exports.
					if(Application.platform == RuntimePlatform.IPhonePlayer) {
						InternalAPI.iOSShowSpinner(true);
						yield return new WaitForSeconds(0.3f);
					}
					
					stream = MakeShortcut(p_renderTexture1024, PL_MENUEXPORT.SAVEPHOTO);
					InternalAPI.iOSSavePhoto(stream, stream.Length);
				}
				GC();
				yield return p_mainFrm.p_async;
				InternalAPI.iOSShowSpinner(false);
			}
		}
	}

	/// <summary>
	/// Lets the base class classify the touch first, then applies it to the showroom. Every path
	/// returns 0. Nothing happens while updates are disabled or no model is loaded.
	/// </summary>
	public override PLScene.PL_EVENT UpdateTouchEvent() {
		PLScene.PL_EVENT touchEvent = base.UpdateTouchEvent();
		// The base call runs even when updates are disabled, so its own touch bookkeeping stays
		// current.
		if(p_enableUpdate == false)	return 0;
		
		GameObject model = p_content.p_objectModel;
		if(model == null) return 0;
		
		PLUserdata userData = p_content.p_selectedUserdata;
		PLMeshMaterialFactor factor = p_content.p_selectedFactor;
		PLMeshMaterialFactor pickedFactor = p_content.p_pickedFactor;
		Rect rectTab;
		
		switch(touchEvent) {
			case PL_EVENT.TOUCH :
					// A second finger during a material drag cancels the drag. The icon goes back,
					// and the picked mesh's own factor is applied again over the preview that
					// SelectMesh drew.
					if(p_touchCount > 1 && (p_status & PL_SHOWROOMSTATUS.DRAGMATERIAL) != 0) {
						// 2 finger doesn't need
						p_selectedMaterial.RestoreIcon(true, p_touchPoint);
						if(pickedFactor != null)	p_content.SetMaterial(pickedFactor);
						p_content.p_pickedFactor = null;
						p_status &= ~PL_SHOWROOMSTATUS.DRAGMATERIAL;
						break;
					}
				
					// Check tab boundary
					rectTab = p_mainFrm.UI_RectOriginToScreenByRatioX(0, MainFrm.s_deviceHeight-769, MainFrm.s_deviceWidth, 98);
					if(rectTab.Contains(p_touchPoint)) {
						if(SelectTab(p_touchPoint) == false) {
							SelectAttribute(p_touchPoint);
						}
					}
					// Out of tab boundary
					else {
						// Check userData
						foreach(PLUserdata userDataBTN in p_content.p_listUserdata) {
							if(p_mainFrm.PLButton(userDataBTN.objIcon, p_touchPoint)) {
								userData = userDataBTN;
								p_content.ApplyUserdata(userData);
								MoveIcon(p_cursorUserdata, userData.objIcon.transform.position);
								MoveIcon(p_cursorDirt, userData.dirt.objIcon.transform.position);
								MoveIcon(p_cursorScratch, userData.scratch.objIcon.transform.position);
								MoveIcon(p_cursorSticker, userData.sticker.objIcon.transform.position);
								p_content.p_selectedUserdata = userData;
								break;
							}
						}
						
						// check request
						if((p_status & PL_SHOWROOMSTATUS.REQUESTCOLOR) != 0) {
							p_status &= ~PL_SHOWROOMSTATUS.REQUESTCOLOR;
							InternalAPI.iOSHideColor();
						}
						
						// Checks whether the press landed on a mesh of the selected userdata. A
						// hit arms the long-press timer that UpdateScene watches.
						SelectMesh(false, p_touchPoint);
						factor = p_content.p_selectedFactor;
						if(factor != null)	p_timerTouch = 0.001f;
						// check double tab, if mesh is not selected
						if(p_tapCount == 2) {
							// A double tap resets zoom and model position only when it misses
							// every mesh; a double tap on a mesh does nothing more here.
							if(factor == null)
								ZoomCamera(0f);
						}
						else
							p_status |= (PL_SHOWROOMSTATUS.SELECTMESH | PL_SHOWROOMSTATUS.MOVEMODEL);
					}
					
					break;

			// Any movement cancels the long press. A pinch zooms, a material drag previews on the
			// mesh under the finger, and otherwise the model is rotated or panned.
			case PL_EVENT.MOVE :
				p_timerTouch = 0;
				// Zoom camera
				if(p_touchPinch != 0)	ZoomCamera(p_touchPinch);
				
				// Drag Material
				if((p_status & PL_SHOWROOMSTATUS.DRAGMATERIAL) != 0) {
					p_selectedMaterial.MoveIcon(false, p_touchPoint);
					SelectMesh(true, p_touchPoint);
				}
				else if((p_status & PL_SHOWROOMSTATUS.MOVEMODEL) != 0)
					MoveModel(false);
				// Clearing SELECTMESH and SELECTMATERIAL marks the gesture as a drag, so its
				// release fires no tap action.
				p_status &= ~(PL_SHOWROOMSTATUS.SELECTMESH | PL_SHOWROOMSTATUS.SELECTMATERIAL);
				break;

			case PL_EVENT.RELEASE :
				// Release handling checks in priority order: a material press that never moved
				// just clears the highlight, a mesh tap that never moved fires the model event
				// under the release point, and a material drag commits to the picked mesh if there
				// is one.
				p_timerTouch = 0;

				if((p_status & PL_SHOWROOMSTATUS.SELECTMATERIAL) != 0) {
					p_selectedMaterial.SelectIcon(false);
					p_selectedMaterial = null;
					p_status &= ~PL_SHOWROOMSTATUS.SELECTMATERIAL;
				}
				else if((p_status & PL_SHOWROOMSTATUS.SELECTMESH) != 0) {
					// PickMesh runs again at the release point, so the event goes to whatever mesh
					// is under the finger when it lifts.
					StartCoroutine(StartModelEvent(PickMesh(p_touchPoint, 0)));
					p_status &= ~PL_SHOWROOMSTATUS.SELECTMESH;
				}
				else if((p_status & PL_SHOWROOMSTATUS.DRAGMATERIAL) != 0) {
					if(pickedFactor != null) {
						// Copies the dragged material's factor into the mesh's factor and applies
						// it. A drop off the model sends the icon back with RestoreIcon(true) and
						// changes no material.
						pickedFactor.Copy(p_selectedMaterial.factor);
						p_content.SetMaterial(pickedFactor);
						p_content.p_pickedFactor = null;
						p_selectedMaterial.RestoreIcon(false, p_touchPoint);
						MakeThumbnail(userData);
					}
					else
						p_selectedMaterial.RestoreIcon(true, p_touchPoint);
					
					p_selectedMaterial = null;
				}		
				// Both drag flags are cleared on every release, whichever branch ran.
				p_status &= ~(PL_SHOWROOMSTATUS.DRAGMATERIAL | PL_SHOWROOMSTATUS.MOVEMODEL);
		
				break;
		}//switch

		return 0;
	}
	
	/// <summary>
	/// Returns false when no tab was hit, so the caller goes on to SelectAttribute. On a hit it
	/// repaints all tabs, with only the hit one selected. Pressing the current tab returns true
	/// without any fades.
	/// </summary>
	public virtual bool SelectTab(Vector3 screenPt) {
		GameObject tabUp = null;
		
		for(int i=0 ; i < p_objectAttributeTab.length ; i++) {
			GameObject tab = (GameObject) p_objectAttributeTab[i];
			if(p_mainFrm.PLButton(tab, screenPt)) {
				tabUp = tab;
				break;
			}
		}
		if(tabUp == null)	return false;
		
		// Tab i uses texture i when unselected and length + i when selected; with four tabs, tab 2
		// switches between indices 2 and 6.
		for(int i=0 ; i < p_objectAttributeTab.length ; i++) {
			GameObject tab = (GameObject) p_objectAttributeTab[i];
			if(tabUp == tab)	tab.renderer.material.mainTexture = p_texShowroomTab[p_objectAttributeTab.length + i];
			else				tab.renderer.material.mainTexture = p_texShowroomTab[i];
		}
		
		if(tabUp == p_selectedTab)	return true;

		GameObject tabRef;
		// For each of the four panels, the one that was selected fades out and the one being
		// selected fades in. Panels that are neither are left alone.
		tabRef = (GameObject) p_objectAttributeTab[(int)PL_ATTRIBTAB.MATERIAL];
		if(p_selectedTab == tabRef)	StartCoroutine(FadeListMaterial(false));
		else if(tabUp == tabRef)	StartCoroutine(FadeListMaterial(true));

		tabRef = (GameObject) p_objectAttributeTab[(int)PL_ATTRIBTAB.DIRT];
		Array listAssetRef = p_content.p_listDirt;
		if(p_selectedTab == tabRef)	StartCoroutine(FadeAsset(listAssetRef, p_cursorDirt, false));
		else if(tabUp == tabRef)	StartCoroutine(FadeAsset(listAssetRef, p_cursorDirt, true));

		tabRef = (GameObject) p_objectAttributeTab[(int)PL_ATTRIBTAB.SCRATCH];
		listAssetRef = p_content.p_listScratch;
		if(p_selectedTab == tabRef)	StartCoroutine(FadeAsset(listAssetRef, p_cursorScratch, false));
		else if(tabUp == tabRef)	StartCoroutine(FadeAsset(listAssetRef, p_cursorScratch, true));

		tabRef = (GameObject) p_objectAttributeTab[(int)PL_ATTRIBTAB.STICKER];
		listAssetRef = p_content.p_listSticker;
		if(p_selectedTab == tabRef)	StartCoroutine(FadeAsset(listAssetRef, p_cursorSticker, false));
		else if(tabUp == tabRef)	StartCoroutine(FadeAsset(listAssetRef, p_cursorSticker, true));

		// Recorded last, because the comparisons above need the previous tab.
		p_selectedTab = tabUp;
		
		return true;
	}
	
	/// <summary>
	/// Dispatches the press by selected tab. On the material tab a hit only arms SELECTMATERIAL and
	/// DRAGMATERIAL and swaps the icon highlight. On an asset tab a hit replaces that layer in the
	/// selected userdata, rebuilds the blend, moves the cursor and redraws the thumbnail.
	/// </summary>
	public virtual void SelectAttribute(Vector3 screenPt) {
		int i;
		PLUserdata userData = p_content.p_selectedUserdata;
		
		// Input event
		// When attribute is metal
		if(p_selectedTab == ((GameObject)p_objectAttributeTab[(int)PL_ATTRIBTAB.MATERIAL])) {
			PLMaterial selectedMaterialOld = p_selectedMaterial;
			for(i=0 ; i < p_listMaterial.length ; i++) {
				PLMaterial material = (PLMaterial) p_listMaterial[i];
				if(p_mainFrm.PLButton(material.objIcon, screenPt)) {
					p_selectedMaterial = material;
					p_status |= (PL_SHOWROOMSTATUS.SELECTMATERIAL | PL_SHOWROOMSTATUS.DRAGMATERIAL);
					break;
				}
			}
			// The old highlight is cleared only when a different icon was hit. A press that hits
			// no icon keeps p_selectedMaterial and its highlight.
			if(selectedMaterialOld != null && selectedMaterialOld != p_selectedMaterial)
				selectedMaterialOld.SelectIcon(false);
						
			if(p_selectedMaterial != null)
				p_selectedMaterial.SelectIcon(true);
		}
		// When attribute is Dirt
		else if(p_selectedTab == ((GameObject)p_objectAttributeTab[(int)PL_ATTRIBTAB.DIRT])) {
			// A press that misses every dirt icon changes nothing.
			PLAsset targetAsset = ButtonAsset(p_content.p_listDirt, screenPt);
			if(targetAsset != null) {
				userData.dirt = targetAsset;
				SetAsset(userData);
				MoveIcon(p_cursorDirt, userData.dirt.objIcon.transform.position);
				userData.dirt.name = targetAsset.name;
				MakeThumbnail(userData);
			}
		}
		// When attribute is scratch
		else if(p_selectedTab == ((GameObject)p_objectAttributeTab[(int)PL_ATTRIBTAB.SCRATCH])) {
			PLAsset targetAsset = ButtonAsset(p_content.p_listScratch, screenPt);
			if(targetAsset != null) {
				userData.scratch = targetAsset;
				SetAsset(userData);
				MoveIcon(p_cursorScratch, userData.scratch.objIcon.transform.position);
				userData.scratch.name = targetAsset.name;
				MakeThumbnail(userData);
			}
		}
		// When attribute is sticker
		else {
			// Any selected tab that is not material, dirt or scratch is treated as the sticker
			// panel.
			PLAsset targetAsset = ButtonAsset(p_content.p_listSticker, screenPt);
			if(targetAsset != null) {
				userData.sticker = targetAsset;
				SetAsset(userData);
				MoveIcon(p_cursorSticker, userData.sticker.objIcon.transform.position);
				userData.sticker.name = targetAsset.name;
				MakeThumbnail(userData);
			}
		}
	}
	
	/// <summary>
	/// Returns the first asset in list order whose icon contains the point, or null for an empty
	/// list or a miss.
	/// </summary>
	public virtual PLAsset ButtonAsset(Array listAsset, Vector3 screenPt) {
		foreach(PLAsset asset in listAsset) {
			if(p_mainFrm.PLButton(asset.objIcon, screenPt))
				return asset;
		}
		return null;
	}
	
	/// <summary>
	/// Resolves the userdata's three layer names to textures and blends them into p_texBlend. Names
	/// ending in "None" map to p_texBlendNone; others load from
	/// Contents/&lt;p_content.p_name&gt;/&lt;name&gt;. Each name needs at least four characters, or
	/// Substring throws.
	/// </summary>
	public virtual void BlendTexture(PLUserdata userData) {
		Texture2D dirt = null;
		Texture2D sticker = null;
		Texture2D scratch = null;
		
		string name = userData.dirt.name;
		if(name.Substring(name.Length - 4) == "None")
			dirt = (Texture2D) p_texBlendNone;
		else
			dirt = (Texture2D) Resources.Load("Contents/" + p_content.p_name + "/" + name, typeof(Texture2D));
		
		name = userData.sticker.name;
		if(name.Substring(name.Length - 4) == "None")
			sticker = (Texture2D) p_texBlendNone;
		else
			sticker = (Texture2D) Resources.Load("Contents/" + p_content.p_name + "/" + name, typeof(Texture2D));

		name = userData.scratch.name;
		if(name.Substring(name.Length - 4) == "None")
			scratch = (Texture2D) p_texBlendNone;
		else
			scratch = (Texture2D) Resources.Load("Contents/" + p_content.p_name + "/" + name, typeof(Texture2D));
		
		// Argument order is dirt, sticker, scratch, matching the parameter order of the overload.
		BlendTexture(p_texBlend, dirt, sticker, scratch);
		dirt = null;
		sticker = null;
		scratch = null;
		GC();
	}
	
	/// <summary>
	/// Draws the three layers onto a camera-filling quad with p_camRender and reads the result into
	/// texBlend. The camera's projection, transform, background and target are saved first and
	/// restored afterwards. The quad is sized from orthographicSize when first built and is never
	/// resized.
	/// </summary>
	public virtual void BlendTexture(Texture2D texBlend, Texture2D dirt, Texture2D sticker, Texture2D scratch) {
		Camera cam = p_mainFrm.p_camRender;
		
		if(p_objBlendTexture == null) {
			// Make GameObject to render offscreen
			GameObject obj = new GameObject("ObjBlendTexture");
			Transform trans = obj.transform;
			trans.parent = cam.transform;
			trans.localPosition = new Vector3(0, 0, 5);
			MeshFilter meshFilter = (MeshFilter) obj.AddComponent(typeof(MeshFilter));
			obj.AddComponent(typeof(MeshRenderer));
			
			float border = cam.orthographicSize;
			float left = -border;
			float right = border;
			float bottom = -border;
			float top = border;
			meshFilter.mesh.vertices = new Vector3[] {
				new Vector3(left, bottom, 0), new Vector3(right, bottom, 0), new Vector3(left, top, 0), new Vector3(right, top, 0) };
			meshFilter.mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
			meshFilter.mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3 };
			meshFilter.mesh.RecalculateBounds();

			// Fixed-function shader with two passes. The first draws _Dirt and lerps _Sticker over
			// it by the sticker's alpha. The second alpha-blends _Scratch, multiplied by white, on
			// top.
			string strShader = "\tShader \"Shaders/BlendTexture\" {" +
				"\t\tProperties {" +
				"\t\t\t_Dirt (\"Dirt (RGB)\", 2D) = \"white\" {}" +
				"\t\t\t_Sticker (\"Sticker (RGBA)\", 2D) = \"white\" {}" +
				"\t\t\t_Scratch (\"Scratch (RGBA)\", 2D) = \"white\" {}" +
				"\t\t}" +
				"\t\tSubShader {" +
				"\t" +
				"\t\t\tTags { \"Queue\" = \"Geometry\" }" +
				"\t" +
				"\t\t\tPass { " +
				"\t\t\t\tBlend SrcAlpha OneMinusSrcAlpha" +
				"\t\t\t\tSetTexture [_Dirt] { combine texture }" +
				"\t\t\t\tSetTexture [_Sticker] { combine texture lerp (texture) previous }" +
				"\t\t\t}" +
				"\t" +
				"\t\t\tPass { " +
				"\t\t\t\tBlend SrcAlpha OneMinusSrcAlpha" +
				"\t\t\t\tColor (1,1,1,1)" +
				"\t\t\t\tSetTexture [_Scratch] { combine texture * primary }" +
				"\t\t\t}" +
				"\t\t} " +
				"\t\tFallBack Off" +
				"\t}";
			obj.renderer.material = new Material(strShader);
			p_objBlendTexture = obj;
		}
		
		float aspect = cam.aspect;
		Vector3 pos = cam.transform.position;
		Quaternion rot = cam.transform.rotation;
		bool orthoso = cam.orthographic;
		float fov = cam.fieldOfView;
		float size = cam.orthographicSize;
		Color bgcolor = cam.backgroundColor;
		// Only orthographic is forced on; the current orthographicSize is kept, which matches the
		// size the quad was built with as long as it has not changed.
		cam.orthographic = true;

		Material materialObj = p_objBlendTexture.renderer.material;
		materialObj.SetTexture("_Dirt", dirt);
		materialObj.SetTexture("_Sticker", sticker);
		materialObj.SetTexture("_Scratch", scratch);
		
		p_objBlendTexture.layer = LayerMask.NameToLayer("Render");
		// Clears to transparent white, so areas the blend leaves uncovered read back as white with
		// zero alpha.
		cam.backgroundColor = new Color(1.0f,1.0f,1.0f,0.0f);
		
		RenderTexture rtRecord = cam.targetTexture;
		
		// Picks the render target from texBlend's width. p_texBlend is 512 wide, so normal blends
		// render into p_renderTexture512; widths other than 1024 or 512 use the 128 target.
		if(texBlend.width == 1024)
			cam.targetTexture = p_renderTexture1024;
		else if(texBlend.width == 512)
			cam.targetTexture = p_renderTexture512;
		else
			cam.targetTexture = p_renderTexture128;
		
		// ReadPixels copies from RenderTexture.active, so the active target is switched to the
		// camera's target for the read and then put back.
		RenderTexture rtSave = RenderTexture.active;
		RenderTexture.active = cam.targetTexture;
		cam.enabled = true;
		cam.Render();
		texBlend.ReadPixels(new Rect(0, 0, texBlend.width, texBlend.height), 0, 0);
		texBlend.Apply();
		cam.targetTexture = rtRecord;
		RenderTexture.active = rtSave;
		cam.enabled = false;
		
		// Moving the quad back to layer 0 keeps it out of later renders, such as MakeShortcut,
		// that draw the Render layer.
		p_objBlendTexture.layer = 0;
		cam.backgroundColor = bgcolor;
		cam.transform.position = pos;
		cam.transform.rotation = rot;
		cam.orthographic = orthoso;
		cam.fieldOfView = fov;
		cam.orthographicSize = size;
		cam.aspect = aspect;
	}
	
	/// <summary>
	/// Returns null for names ending in "None"; otherwise it loads from the content folder, which
	/// also yields null if no such texture exists.
	/// </summary>
	public virtual Texture2D LoadAssetTexture(string texName) {
		Texture2D tex = null;
		int len = texName.Length;
		if(texName.Substring(len-4) != "None")
			tex = (Texture2D) Resources.Load("Contents/" + p_content.p_name + "/" + texName, typeof(Texture2D));
		
		return tex;
	}
	
	/// <summary>
	/// Rebuilds p_texBlend and binds it as _Diffuse on each mesh of the userdata. The blend must
	/// come first, so that every mesh reads the finished texture.
	/// </summary>
	public virtual void SetAsset(PLUserdata userdata) {
		BlendTexture(userdata);
		Array listFactor = userdata.listFactor;
		for(int i=0 ; i < listFactor.length ; i++) {
			PLMeshMaterialFactor factor = (PLMeshMaterialFactor) listFactor[i];
			factor.mesh.renderer.material.SetTexture("_Diffuse", p_texBlend);
		}
	}
	
	/// <summary>
	/// Slides a cursor to a new x and y over 0.1 s while keeping its own z, so it stays at its
	/// layer depth even when toPoint comes from an icon at another depth.
	/// </summary>
	public virtual void MoveIcon(GameObject cursor, Vector3 toPoint) {
		Vector3 pos = toPoint;
		pos.z = cursor.transform.position.z;
		p_mainFrm.StartAnimationObject(cursor, Vector3.zero, pos, 0.0f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
	}

	/// <summary>
	/// Fading in moves the icons onto ShowroomUI first, then raises alpha after a 0.1 s delay, the
	/// same length as a fade-out. Fading out lowers alpha over 0.1 s, waits that long, then drops
	/// the icons to layer 0.
	/// </summary>
	public virtual IEnumerator FadeListMaterial(bool fadeIn) {
		if(fadeIn == true) {
			for(int i=0 ; i < p_listMaterial.length ; i++) {
				PLMaterial material = (PLMaterial) p_listMaterial[i];
				material.objIcon.layer = LayerMask.NameToLayer("ShowroomUI");
				p_mainFrm.StartAnimationObject(material.objIcon, new Color(1,1,1,0), Color.white, 0.1f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			}
		}
		else {
			for(int i=0 ; i < p_listMaterial.length ; i++) {
				PLMaterial material = (PLMaterial) p_listMaterial[i];
				p_mainFrm.StartAnimationObject(material.objIcon, Color.white, new Color(1,1,1,0), 0.0f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			}
			yield return new WaitForSeconds(0.1f);
			for(int i=0 ; i < p_listMaterial.length ; i++) {
				PLMaterial material = (PLMaterial) p_listMaterial[i];
				material.objIcon.layer = 0;
			}
		}
	}
	
	/// <summary>
	/// Same timing as FadeListMaterial for one asset panel, with the panel's cursor faded along
	/// with its icons.
	/// </summary>
	public virtual IEnumerator FadeAsset(Array listAssetRef, GameObject cursor, bool fadeIn) {
		if(fadeIn == true) {
			for(int i=0 ; i < listAssetRef.length ; i++) {
				PLAsset assetRef = (PLAsset) listAssetRef[i];
				assetRef.objIcon.layer = LayerMask.NameToLayer("ShowroomUI");
				p_mainFrm.StartAnimationObject(assetRef.objIcon, new Color(1,1,1,0), Color.white, 0.1f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			}
			p_mainFrm.StartAnimationObject(cursor, new Color(1,1,1,0), Color.white, 0.1f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
		}
		else {
			for(int i=0 ; i < listAssetRef.length ; i++) {
				PLAsset assetRef = (PLAsset) listAssetRef[i];
				p_mainFrm.StartAnimationObject(assetRef.objIcon, Color.white, new Color(1,1,1,0), 0.0f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			}
			p_mainFrm.StartAnimationObject(cursor, Color.white, new Color(1,1,1,0), 0.0f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
			yield return new WaitForSeconds(0.1f);
			for(int i=0 ; i < listAssetRef.length ; i++) {
				PLAsset assetRef = (PLAsset) listAssetRef[i];
				assetRef.objIcon.layer = 0;
			}
		}
	}
	
	/// <summary>
	/// Returns true only when the hit mesh is already the picked (instant) or selected factor; a
	/// miss or a new mesh returns false. Instant mode drives drag previews: it restores the
	/// previous picked mesh and previews p_selectedMaterial on the new one. Otherwise the selection
	/// changes, and the old mesh's main and specular colours animate back from clear over 0.6 s.
	/// </summary>
	public virtual bool SelectMesh(bool instant, Vector3 screenPt) {
		GameObject mesh = PickMesh(screenPt, 0);
		// PickMesh's hit is mapped to a factor of the selected userdata; a miss or a mesh outside
		// its list gives null.
		PLMeshMaterialFactor factor = GetFactorByMesh(mesh);
		
		if(instant == true) {
			PLMeshMaterialFactor factorDst = factor;
			PLMeshMaterialFactor factorPicked = p_content.p_pickedFactor;
			if(factorDst != null && factorPicked == factorDst)	return true;
			
			// When animation done, apply changed userData to p_content.p_selectedFactor
			if(factorPicked != null && factorPicked.mesh && factorDst != factorPicked)
				p_content.SetMaterial(factorPicked);
			
			// Set to null when the finger is off the model, so a release then sends the icon back.
			p_content.p_pickedFactor = factorDst;
			if(factorDst != null)	p_content.SetMaterial(factorDst.mesh, p_selectedMaterial.factor);
		}
		else {
			PLMeshMaterialFactor factorDst = factor;
			PLMeshMaterialFactor factorSelected = p_content.p_selectedFactor;
			if(factorDst != null && factorSelected == factorDst)	return true;
			
			// When animation done, apply changed userData to p_content.p_selectedFactor
			if(factorSelected != null && factorDst != factorSelected) {
				GameObject meshSrc = factorSelected.mesh;
				p_mainFrm.StartAnimationObject(meshSrc, Color.clear, GetFactorByMesh(meshSrc).colorMain, 0.0f, 0.6f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
				p_mainFrm.StartAnimationObject(meshSrc, Color.clear, GetFactorByMesh(meshSrc).colorSpec, 0.0f, 0.6f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.SPECULAR);
			}
			
			if(factorDst != null) {
				p_timerSelected = 0;
				p_content.p_selectedFactor = factorDst;
			}
			else
				p_content.p_selectedFactor = null;
		}
		
		return false;
	}
	
	/// <summary>
	/// Casts from p_camModel through the screen point and returns the object owning the hit
	/// transform, or null when nothing is within 10 world units. depthOrder does not affect the
	/// result.
	/// </summary>
	public virtual GameObject PickMesh(Vector3 screenPt, int depthOrder) {
		Camera camModel = p_mainFrm.p_camModel;
		RaycastHit hit = new RaycastHit();
		Ray ray = camModel.ScreenPointToRay(screenPt);
		GameObject mesh = null;
		if(Physics.Raycast(ray, out hit, 10.0f))
			mesh = hit.transform.gameObject;
		
		return mesh;
	}
	
	/// <summary>
	/// With toZero, animates the model back to its reference pose over 0.4 s. Otherwise it pans
	/// with two fingers and rotates: one finger spins about an axis perpendicular to the drag, and
	/// two or more twist about the view axis.
	/// </summary>
	public virtual void MoveModel(bool toZero) {
		Camera cam = p_mainFrm.p_camModel;
		GameObject model = p_content.p_objectModel;
		Transform trsModel = model.transform;

		if(toZero == true)
			p_mainFrm.StartAnimationObject(model, null, p_content.p_objectModelReference, 0.0f, 0.4f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
		else {
			Vector3 posStart = trsModel.position;
			Vector3 pos = Vector3.zero;
			
			if(p_touchCount == 2) {
				float z = posStart.z - cam.transform.position.z;
				// Converts the finger movement in pixels into world units at the model's depth by
				// projecting both the movement and the screen origin, then taking the difference.
				pos = posStart + cam.ScreenToWorldPoint(new Vector3(p_touchMove.x, p_touchMove.y, z)) - cam.ScreenToWorldPoint(new Vector3(0, 0, z));
				// Only x and y take the new value; z stays fixed.
				trsModel.position = new Vector3(pos.x, trsModel.position.y, trsModel.position.z);
				trsModel.position = new Vector3(trsModel.position.x, pos.y, trsModel.position.z);
			}
			
			// The axis is the cross product of (0, 0, -1) and the drag. A drag of (10, 0) gives
			// axis (0, -10, 0) and a 10-degree turn.
			if(p_touchCount == 1)
				trsModel.RotateAround(trsModel.position, Vector3.Cross(new Vector3(0, 0, -1), p_touchDelta), p_touchDelta.magnitude);
			else
				trsModel.RotateAround(trsModel.position, new Vector3(0, 0, -1), p_touchTwist);
		}
	}
	
	/// <summary>
	/// A zero step animates the camera back to its home position and default field of view, then
	/// always returns the model to its reference pose. Any other step lowers the field of view by
	/// step * 10. The step is dropped when the result would leave s_camFOVMin to s_camFOVMax.
	/// </summary>
	public virtual void ZoomCamera(float zoomAdd) {
		Camera cam = p_mainFrm.p_camModel;
		
		if(zoomAdd == 0) {	// To default
			if(cam.fieldOfView != PLScene.s_camFOVDefault) {
				PLObjRef src = new PLObjRef(cam.transform.position, Quaternion.identity, Vector3.one*cam.fieldOfView);
				PLObjRef dst = new PLObjRef(p_camModelPosDefault, Quaternion.identity, Vector3.one*PLScene.s_camFOVDefault);
				p_mainFrm.StartAnimationObject(cam, src, dst, 0.0f, 0.4f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			}
			
			MoveModel(true);
		}
		else {	// To view
			float fieldOfView = cam.fieldOfView - zoomAdd*10;
			if(fieldOfView < s_camFOVMin || fieldOfView > s_camFOVMax)	return;
			
			if(zoomAdd > 0) {	// zoom in
				// Zooming in keeps the point under the pinch midpoint fixed. The world point is
				// measured at the model's depth before and after the field-of-view change, and the
				// camera is shifted back by the drift.
				Vector3 ptMiddle = new Vector3(p_touchPointMiddle.x, p_touchPointMiddle.y, p_content.p_objectModel.transform.position.z - cam.transform.position.z);
				Vector3 posPrev = cam.ScreenToWorldPoint(ptMiddle);
				cam.fieldOfView = fieldOfView;
				Vector3 posAfter = cam.ScreenToWorldPoint(ptMiddle);
				cam.transform.position = cam.transform.position - (posAfter - posPrev);
			}
			else {	// zoom out
				// Zooming out pulls the camera toward home by the normalised field of view. With a
				// range of 20 to 60 and a new value of 50, normalized is 0.75, so the camera
				// covers 75 percent of the remaining distance.
				float normalized = (fieldOfView - s_camFOVMin)/(s_camFOVMax-s_camFOVMin);
				cam.transform.position = cam.transform.position + ((p_camModelPosDefault - cam.transform.position)*normalized);
			}
			
			cam.fieldOfView = fieldOfView;
		}
	}
	
	/// <summary>
	/// Non-coroutine overload, so callers such as GotoScene can start the spread without yielding.
	/// </summary>
	public virtual void SpreadUI(bool isSpread) {
		StartCoroutine(SpreadUI(isSpread, 0));
	}
	
	/// <summary>
	/// Slides the userdata icons, the attribute frame and the tabs between off-screen and on-screen
	/// positions. Spreading puts objects on ShowroomUI at once. Collapsing waits delay + 0.4 s
	/// after the icons, and again after the frame and tabs, before dropping them to layer 0, so the
	/// collapse runs in two steps.
	/// </summary>
	public virtual IEnumerator SpreadUI(bool isSpread, float delay) {
		PLUserdata userData;
		Camera cam = p_mainFrm.p_camModelUI;
		float rz = s_depthCamModelUI - s_depthCamModel;
		GameObject objBg = p_mainFrm.p_objBackground;
		// A shown photo background is faded out whenever the UI spreads or collapses.
		if(objBg.layer != 0)	StartCoroutine(HideBackground());
		
		if(isSpread == true) {
			p_cursorUserdata.renderer.material.color = new Color(p_cursorUserdata.renderer.material.color.r, p_cursorUserdata.renderer.material.color.g, p_cursorUserdata.renderer.material.color.b, 1);
		}
		else {
			// On collapse the cursor is unparented so it no longer follows the sliding icon, and
			// it is hidden by alpha.
			p_cursorUserdata.transform.parent = null;
			p_cursorUserdata.renderer.material.color = new Color(p_cursorUserdata.renderer.material.color.r, p_cursorUserdata.renderer.material.color.g, p_cursorUserdata.renderer.material.color.b, 0);
		}
		
		// List
		Array listUserdata = p_content.p_listUserdata;
		for(int i=0 ; i < listUserdata.length ; i++) {
			userData = (PLUserdata) listUserdata[i];
			// Each icon row sits 64 units below the previous one; index 2 gives y = 120 + 128 + 27
			// = 275 from the top. It slides between x = -73 and x = 38.
			Vector3 pos0 = cam.ScreenToWorldPoint(p_mainFrm.UI_Vector3OriginToScreen(-73, MainFrm.s_deviceHeight - (120+userData.index*64+27), rz));
			Vector3 pos1 = cam.ScreenToWorldPoint(p_mainFrm.UI_Vector3OriginToScreen(38, MainFrm.s_deviceHeight - (120+userData.index*64+27), rz));
			GameObject objIcon = userData.objIcon;
			
			// Spreading staggers the icons by 0.1 s each, after delay + half of p_timeFadeIn.
			// Collapsing moves all of them at once.
			if(isSpread == true)
				p_mainFrm.StartAnimationObject(objIcon, pos0, pos1, delay+p_timeFadeIn*0.5f+0.1f*i, p_timeFadeIn*0.5f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			else
				p_mainFrm.StartAnimationObject(objIcon, pos1, pos0, delay+0, p_timeFadeIn*0.5f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			
			if(isSpread == true)	p_mainFrm.SetLayerRecursively(objIcon, LayerMask.NameToLayer("ShowroomUI"));
		}
		if(isSpread == false) {
			yield return new WaitForSeconds(delay+0.4f);
			for(int i=0 ; i < listUserdata.length ; i++)
				p_mainFrm.SetLayerRecursively(((PLUserdata) listUserdata[i]).objIcon, 0);
		}

		// The asset cursors start hidden, because only the material panel is visible on entry;
		// FadeAsset shows the right one when its tab is chosen.
		if(isSpread == true) {
			p_cursorDirt.renderer.material.color = new Color(p_cursorDirt.renderer.material.color.r, p_cursorDirt.renderer.material.color.g, p_cursorDirt.renderer.material.color.b, 0);
			p_cursorScratch.renderer.material.color = new Color(p_cursorScratch.renderer.material.color.r, p_cursorScratch.renderer.material.color.g, p_cursorScratch.renderer.material.color.b, 0);
			p_cursorSticker.renderer.material.color = new Color(p_cursorSticker.renderer.material.color.r, p_cursorSticker.renderer.material.color.g, p_cursorSticker.renderer.material.color.b, 0);
		}
		
		// The frame slides between x = -512 and x = 512 in ratio-scaled UI units.
		Vector3 posAttrBg0 = cam.ScreenToWorldPoint(p_mainFrm.UI_Vector3OriginToScreenByRatioX(-512, MainFrm.s_deviceHeight - 734, rz));
		Vector3 posAttrBg1 = cam.ScreenToWorldPoint(p_mainFrm.UI_Vector3OriginToScreenByRatioX(512, MainFrm.s_deviceHeight - 734, rz));
		if(isSpread == true)
			p_mainFrm.StartAnimationObject(p_objectAttributeFrame, posAttrBg0, posAttrBg1, delay+0.0f, 0.4f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
		else
			p_mainFrm.StartAnimationObject(p_objectAttributeFrame, posAttrBg1, posAttrBg0, delay+0.0f, 0.4f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);

		for(int i=0 ; i < p_objectAttributeTab.length ; i++) {
			// Every tab starts from x = -59 and lands at 83 * i + 41, so tab 0 ends at 41 and tab
			// 3 at 290.
			posAttrBg0 = cam.ScreenToWorldPoint(p_mainFrm.UI_Vector3OriginToScreenByRatioX(-59, MainFrm.s_deviceHeight-685, rz));
			posAttrBg1 = cam.ScreenToWorldPoint(p_mainFrm.UI_Vector3OriginToScreenByRatioX(83*i+41, MainFrm.s_deviceHeight-685, rz));
			GameObject tab = (GameObject) p_objectAttributeTab[i];
			if(isSpread == true)
				p_mainFrm.StartAnimationObject(tab, posAttrBg0, posAttrBg1, delay+0.0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			else
				p_mainFrm.StartAnimationObject(tab, posAttrBg1, posAttrBg0, delay+0.0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
		}
		
		if(isSpread == true)
			p_mainFrm.SetLayerRecursively(p_objectAttributeFrame, LayerMask.NameToLayer("ShowroomUI"));
		else {
			yield return new WaitForSeconds(delay+0.4f);
			p_mainFrm.SetLayerRecursively(p_objectAttributeFrame, 0);
		}
	}

	/// <summary>
	/// Reads the r, g, b and a attributes as 0-255 values and divides each by 255, so 128 becomes
	/// about 0.502.
	/// </summary>
	public virtual Color GetColor(XmlTextReader reader) {
		Color color = new Color();
		
		color.r = UnityBuiltins.parseFloat(reader.GetAttribute("r"))/255;
		color.g = UnityBuiltins.parseFloat(reader.GetAttribute("g"))/255;
		color.b = UnityBuiltins.parseFloat(reader.GetAttribute("b"))/255;
		color.a = UnityBuiltins.parseFloat(reader.GetAttribute("a"))/255;
		
		return color;
	}
	
	/// <summary>
	/// Builds the assets that the scene methods assume. It creates the three ARGB32 render targets
	/// with 24-bit depth and the 512x512 blend texture without mipmaps, loads the tab and
	/// environment textures, creates the frame with its cursors and tabs, and parses
	/// MaterialReference into p_listMaterial.
	/// </summary>
	public virtual void CreateMaterialData() {
		// Initialize objects for GUI
		p_renderTexture1024 = new RenderTexture(1024, 1024, 24, RenderTextureFormat.ARGB32);
		p_renderTexture512 = new RenderTexture(512, 512, 24, RenderTextureFormat.ARGB32);
		p_renderTexture128 = new RenderTexture(128, 128, 24, RenderTextureFormat.ARGB32);
		p_texBlend = new Texture2D(512, 512, TextureFormat.ARGB32, false);
		
		p_texBlendNone = (Texture2D) Resources.Load("UI/Showroom/blendNone", typeof(Texture2D));
		p_texMaterialEnv = new Texture[4];
		p_texMaterialEnv[0] = (Texture2D) Resources.Load("UI/Showroom/Chrome01", typeof(Texture2D));
		p_texMaterialEnv[1] = (Texture2D) Resources.Load("UI/Showroom/Chrome02", typeof(Texture2D));
		p_texMaterialEnv[2] = (Texture2D) Resources.Load("UI/Showroom/Chrome03", typeof(Texture2D));
		p_texMaterialEnv[3] = (Texture2D) Resources.Load("UI/Showroom/Chrome04", typeof(Texture2D));
		p_texShowroomTab = new Texture[8];
		p_texShowroomTab[0] = (Texture2D) Resources.Load("UI/Showroom/tab01_bf", typeof(Texture2D));
		p_texShowroomTab[1] = (Texture2D) Resources.Load("UI/Showroom/tab02_bf", typeof(Texture2D));
		p_texShowroomTab[2] = (Texture2D) Resources.Load("UI/Showroom/tab03_bf", typeof(Texture2D));
		p_texShowroomTab[3] = (Texture2D) Resources.Load("UI/Showroom/tab04_bf", typeof(Texture2D));
		p_texShowroomTab[4] = (Texture2D) Resources.Load("UI/Showroom/tab01_af", typeof(Texture2D));
		p_texShowroomTab[5] = (Texture2D) Resources.Load("UI/Showroom/tab02_af", typeof(Texture2D));
		p_texShowroomTab[6] = (Texture2D) Resources.Load("UI/Showroom/tab03_af", typeof(Texture2D));
		p_texShowroomTab[7] = (Texture2D) Resources.Load("UI/Showroom/tab04_af", typeof(Texture2D));
		p_objectAttributeTab = new Array();
		
		// texFrame is reused for the frame, the cursor and each tab image in turn.
		Texture2D texFrame = (Texture2D) Resources.Load("UI/Showroom/palette_white", typeof(Texture2D));
		p_objectAttributeFrame = p_mainFrm.CreatePlaneByRatioX("TabFrame", new Rect(-1024, 700, 1024, 68), texFrame, null, p_mainFrm.p_camModelUI, "Default", 90, false, true);
		
		Rect rectCursor = new Rect(-1016, 712, 47, 47);
		texFrame = (Texture2D) Resources.Load("UI/Showroom/check_box", typeof(Texture2D));
		// The three cursors share one rect and texture. Each becomes a child of the frame and is
		// moved 0.1 toward negative local z, so it does not share the frame's depth.
		p_cursorDirt = p_mainFrm.CreatePlaneByRatioX("CursorDirt", rectCursor, texFrame, null, p_mainFrm.p_camModelUI, "Default", 110, false, true);
		p_cursorDirt.transform.parent = p_objectAttributeFrame.transform;
		Vector3 posCursorDirt = p_cursorDirt.transform.localPosition;
		float depth = posCursorDirt.z - 0.1f;
		posCursorDirt.z = depth;
		p_cursorDirt.transform.localPosition = posCursorDirt;
		p_cursorScratch = p_mainFrm.CreatePlaneByRatioX("CursorScratch", rectCursor, texFrame, null, p_mainFrm.p_camModelUI, "Default", 110, false, true);
		p_cursorScratch.transform.parent = p_objectAttributeFrame.transform;
		depth = p_cursorScratch.transform.localPosition.z - 0.1f;
		Vector3 posCursorScratch = p_cursorScratch.transform.localPosition;
		posCursorScratch.z = depth;
		p_cursorScratch.transform.localPosition = posCursorScratch;
		p_cursorSticker = p_mainFrm.CreatePlaneByRatioX("CursorSticker", rectCursor, texFrame, null, p_mainFrm.p_camModelUI, "Default", 110, false, true);
		p_cursorSticker.transform.parent = p_objectAttributeFrame.transform;
		depth = p_cursorSticker.transform.localPosition.z - 0.1f;
		Vector3 posCursorSticker = p_cursorSticker.transform.localPosition;
		posCursorSticker.z = depth;
		p_cursorSticker.transform.localPosition = posCursorSticker;
		
		// Creates PL_ATTRIBTAB.MAX tabs named Tab01, Tab02 and so on ("d2" pads to two digits).
		// Each starts with its unselected image, is pushed 0.5 along positive z, and is parented
		// to the frame.
		for(int i=0 ; i < (int)PL_ATTRIBTAB.MAX ; ++i) {
			texFrame = (Texture2D) p_texShowroomTab[i];
			GameObject objTab = p_mainFrm.CreatePlaneByRatioX("Tab" + (i+1).ToString("d2"), new Rect(-100, 673, 82, 28), texFrame, null, p_mainFrm.p_camModelUI, "Default", 90, false, true);
			depth = objTab.transform.position.z + 0.5f;
			Vector3 posTab = objTab.transform.position;
			posTab.z = depth;
			objTab.transform.position = posTab;
			objTab.transform.parent = p_objectAttributeFrame.transform;
			p_objectAttributeTab.Push(objTab);
		}

		p_listMaterial = new Array();
		// Streams the XML. A Material start element sets the id, description, shininess and
		// reflection, and Color_main, Color_spec and Color_refl fill the colours. The PLMaterial
		// is built on the Material end element, so a self-closing Material element, which has no
		// end node, is never added.
		TextAsset textMaterial = (TextAsset) Resources.Load("UI/Showroom/MaterialReference");
		StringReader stringReader = new StringReader(textMaterial.text);
		XmlTextReader reader = new XmlTextReader(stringReader);
		// A null resolver stops the reader from fetching any external resource the XML refers to.
		reader.XmlResolver = null;
		string id = null, desc = null;
		Color colorMain = new Color();
		Color colorSpec = new Color();
		// These locals are not reset between materials, so a Material without a Color_spec element
		// reuses the previous material's specular colour.
		Color colorRefl = new Color();
		float shininess = 0.0F;
		string reflection = null;
		
		reader.WhitespaceHandling = WhitespaceHandling.None;
		while(reader.Read()) {
			XmlNodeType nType = reader.NodeType;
			if(nType == XmlNodeType.Element) {
				if(reader.Name == "Material") {
					id = reader.GetAttribute("Id");
					desc = reader.GetAttribute("Desc");
					// Shininess is an integer percentage; 75 becomes 0.75.
					shininess = UnityBuiltins.parseInt(reader.GetAttribute("Shininess"))/100.0f;
					reflection = reader.GetAttribute("Reflection");
					if(reflection == null)	reflection = "None";
				}
				else if(reader.Name == "Color_main")	colorMain = GetColor(reader);
				else if(reader.Name == "Color_spec")	colorSpec = GetColor(reader);
				else if(reader.Name == "Color_refl")	colorRefl = GetColor(reader);
			}
			else if(nType == XmlNodeType.EndElement) {
				if(reader.Name == "Material") {
					PLMaterial material = new PLMaterial(id, desc, reflection, p_objectAttributeFrame, this);
					material.SetColor("MAIN", colorMain);
					material.SetColor("SPECULAR", colorSpec);
					material.SetColor("REFLECTION", colorRefl);
					material.SetFloat("SHINESS", shininess);
					p_listMaterial.Push(material);
				}
			}
		}
		reader.Close();
	}
	
	/// <summary>
	/// Reverses CreateMaterialData and must only follow it, since it indexes its arrays without
	/// checks. Destroying the frame also removes the cursors and tabs parented to it.
	/// </summary>
	public virtual void DestroyMaterialData() {
		DestroyImmediate(p_renderTexture1024);
		DestroyImmediate(p_renderTexture512);
		DestroyImmediate(p_renderTexture128);
		DestroyImmediate(p_texBlend);
		
		p_renderTexture1024 = null;
		p_renderTexture512 = null;
		p_renderTexture128 = null;
		p_texBlend = null;
		
		p_texShowroomTab[0] = null;
		p_texShowroomTab[1] = null;
		p_texShowroomTab[2] = null;
		p_texShowroomTab[3] = null;
		p_texShowroomTab[4] = null;
		p_texShowroomTab[5] = null;
		p_texShowroomTab[6] = null;
		p_texShowroomTab[7] = null;
		p_texShowroomTab = null;
		p_objectAttributeTab.Clear();		p_objectAttributeTab = null;
		
		DestroyImmediate(p_objectAttributeFrame);
		p_objectAttributeFrame = null;
		
		p_texMaterialEnv[0] = null;
		p_texMaterialEnv[1] = null;
		p_texMaterialEnv[2] = null;
		p_texMaterialEnv[3] = null;
		p_texMaterialEnv = null;
		p_listMaterial.Clear();				p_listMaterial = null;
	}
	
	/// <summary>
	/// Linear search that returns the first material with a matching id, or null.
	/// </summary>
	public virtual PLMaterial FindMaterialByID(string id) {
		for(int i=0 ; i < p_listMaterial.length ; i++) {
			PLMaterial material = (PLMaterial) p_listMaterial[i];
			if(material.id == id)
				return material;
		}
		return null;
	}
		
	/// <summary>
	/// Searches only the selected userdata's factors, so a mesh belonging to another userdata, or a
	/// null mesh, gives null.
	/// </summary>
	public virtual PLMeshMaterialFactor GetFactorByMesh(GameObject mesh) {
		Array listFactor = p_content.p_selectedUserdata.listFactor;
		
		for(int i=0 ; i < listFactor.length ; i++) {
			PLMeshMaterialFactor factor = (PLMeshMaterialFactor) listFactor[i];
			if(factor.mesh == mesh)
				return factor;
		}
		return null;
	}

	/// <summary>
	/// Calls that arrive within 6.4 s of the last thumbnail are dropped, not queued.
	/// </summary>
	public virtual void MakeThumbnailAuto(PLUserdata userData) {
		if(p_timeElapseMakeThumbnail > s_timeMaxMakeTumbnail) {
			p_timeElapseMakeThumbnail = 0;
			MakeThumbnail(userData);
		}
	}
	
	/// <summary>
	/// Renders into the icon's main texture, which must be a RenderTexture because MakeShortcut
	/// casts it to one.
	/// </summary>
	public virtual void MakeThumbnail(PLUserdata userData) {
		MakeShortcut(userData.objIcon.renderer.material.mainTexture, PL_MENUEXPORT.ICON);
	}
	
	/// <summary>
	/// Renders the model from p_camRender in one of three modes and restores the model and camera
	/// state saved at the start. ICON draws into the given target and returns null. INFORMATION
	/// renders from the home view, writes &lt;p_name&gt;_Model.png and returns the PNG. Any other
	/// mode renders the background and then the model over it, and returns a PNG cropped to the
	/// device's aspect.
	/// </summary>
	public virtual byte[] MakeShortcut(Texture targetTexture, PL_MENUEXPORT exportMenu) {
		Camera camRender = p_mainFrm.p_camRender;

		// Keep state
		PLContent content = p_content;
		GameObject model = content.p_objectModel;
		// Layer, pose and camera settings are saved here, because every mode changes at least some
		// of them before rendering.
		int layer = model.layer;
		Vector3 pos = model.transform.position;
		Quaternion rot = model.transform.rotation;
		Vector3 posCam = camRender.transform.position;
		Quaternion rotCam = camRender.transform.rotation;
		bool orthoso = camRender.orthographic;
		float fov = camRender.fieldOfView;
		float size = camRender.orthographicSize;
		CameraClearFlags camClearFlags = camRender.clearFlags;
		camRender.orthographic = false;
		
		// Setting state
		if(exportMenu == PL_MENUEXPORT.ICON) {
			// Icons use the model's reference pose and a fixed camera at (0.5, 1, -6.5) with an
			// 18-degree field of view, so thumbnails are framed the same way whatever the user did
			// to the view.
			PLObjRef modelRef = content.p_objectModelReference;
			model.transform.position = modelRef.translate;
			model.transform.rotation = modelRef.rotate;
			camRender.transform.position = new Vector3(0.5f, 1.0f, -6.5f);
			camRender.transform.rotation = Quaternion.identity;
			camRender.fieldOfView = 18;
		}
		else {	
			Camera camModelMain = p_mainFrm.p_camModel;
			if(exportMenu == PL_MENUEXPORT.INFORMATION) {
				camRender.transform.position = p_camModelPosDefault;
				camRender.transform.rotation = Quaternion.identity;
				camRender.fieldOfView = PLScene.s_camFOVDefault;
				
				PLObjRef modelRef = p_content.p_objectModelReference;
				model.transform.position = modelRef.translate;
				model.transform.rotation = modelRef.rotate;
			}
			else {
				// Share and save exports copy the main model camera, so the image matches what is
				// on screen.
				camRender.transform.position = camModelMain.transform.position;
				camRender.transform.rotation = camModelMain.transform.rotation;
				camRender.fieldOfView = camModelMain.fieldOfView;
			}
		}
		
		// 3D texture thumbnail of userData for Showroom
		RenderTexture rtSave = RenderTexture.active;
		RenderTexture rtRecord = null;
		Texture2D texRecord = null;
		
		byte[] encodedPng = null;
		if(exportMenu == PL_MENUEXPORT.ICON) {
			// The model goes to the Render layer so p_camRender draws it.
			p_mainFrm.SetLayerRecursively(content.p_objectModel, LayerMask.NameToLayer("Render"));
			RenderTexture.active = (RenderTexture) targetTexture;
			camRender.targetTexture = (RenderTexture) targetTexture;
			camRender.enabled = true;
			camRender.Render();
			encodedPng = null;
		}
		else if(exportMenu == PL_MENUEXPORT.INFORMATION) {
			// The readback texture matches the target size and is destroyed right after encoding.
			texRecord = new Texture2D(targetTexture.width, targetTexture.height, TextureFormat.ARGB32, false);
			p_mainFrm.SetLayerRecursively(content.p_objectModel, LayerMask.NameToLayer("Render"));
			RenderTexture.active = (RenderTexture) targetTexture;
			camRender.targetTexture = (RenderTexture) targetTexture;
			camRender.enabled = true;
			camRender.Render();
			texRecord.ReadPixels(new Rect(0, 0, targetTexture.width, targetTexture.height), 0, 0);
			texRecord.Apply();
			encodedPng = texRecord.EncodeToPNG();
			DestroyImmediate(texRecord);
			
			string path = null;
			
			// Model for export
			if(Application.isEditor)
				path = p_content.p_name + "_Model.png";
			else
				path = Application.persistentDataPath + "/" + p_content.p_name + "_Model.png";
			// In the editor the path is relative to the working directory; on device it goes under
			// persistentDataPath.
			File.WriteAllBytes(path, encodedPng);
		}
		else {
			// Integer arithmetic gives the crop height for the device aspect. For a 512 target on
			// a 1024x768 device, 512 * 768 / 1024 = 384, and the band read starts at (512 - 384) /
			// 2 = 64.
			int heightSave = targetTexture.width*(int)MainFrm.s_deviceHeight/(int)MainFrm.s_deviceWidth;
			Texture2D texSave = new Texture2D(targetTexture.width, heightSave, TextureFormat.ARGB32, false);

			GameObject objBg = p_mainFrm.p_objBackground;
			float alpha = objBg.guiTexture.color.a;
			Rect rect = objBg.guiTexture.pixelInset;
			Texture tex = objBg.guiTexture.texture;
			
			// BG Texture for share with facebook
			Camera camBg = p_mainFrm.p_camBackground;
			// The background is rendered at full alpha into the target first, with its pixel inset
			// resized to the crop band; its alpha and inset are restored right after.
			objBg.guiTexture.color = new Color(objBg.guiTexture.color.r, objBg.guiTexture.color.g, objBg.guiTexture.color.b, 1.0F);
			RenderTexture.active = (RenderTexture) targetTexture;
			// Android places the inset from the left edge at the band's offset; iPhone centres it
			// on the origin. On other platforms the existing inset is kept.
			if(Application.platform == RuntimePlatform.Android)
				objBg.guiTexture.pixelInset = new Rect(0, (targetTexture.height-heightSave)/2, targetTexture.width, heightSave);
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
				objBg.guiTexture.pixelInset = new Rect(-targetTexture.width/2, -heightSave/2, targetTexture.width, heightSave);
			rtRecord = camBg.targetTexture;
			camBg.targetTexture = (RenderTexture) targetTexture;
			camBg.Render();
			camBg.targetTexture = rtRecord;
			objBg.guiTexture.color = new Color(objBg.guiTexture.color.r, objBg.guiTexture.color.g, objBg.guiTexture.color.b, alpha);
			objBg.guiTexture.pixelInset = rect;

			// Model Texture sited by top of background for share with facebook
			p_mainFrm.SetLayerRecursively(model, LayerMask.NameToLayer("Render"));
			// The model is pushed 2.2 units along positive z for this render only; the saved
			// position is restored at the end.
			Vector3 posModel = model.transform.position;
			posModel.z += 2.2f;
			model.transform.position = posModel;
			rtRecord = camRender.targetTexture;
			// Clear flags Nothing keep the background already in the target, so the model is drawn
			// on top of it.
			camRender.clearFlags = CameraClearFlags.Nothing;
			camRender.targetTexture = (RenderTexture) targetTexture;
			camRender.enabled = true;
			camRender.Render();
			// Both platforms read the same centred band.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				texSave.ReadPixels(new Rect(0, (targetTexture.height-heightSave)/2, targetTexture.width, heightSave), 0, 0);
			else if(Application.platform == RuntimePlatform.Android)
				texSave.ReadPixels(new Rect(0, (targetTexture.height-heightSave)/2, targetTexture.width, heightSave), 0, 0);
			texSave.Apply();
			camRender.targetTexture = rtRecord;
			
			encodedPng = texSave.EncodeToPNG();
			DestroyImmediate(texSave);
		}

		// Restore state
		camRender.targetTexture = null;
		// camRender is left with no target texture, while RenderTexture.active returns to the
		// value saved before rendering.
		RenderTexture.active = null;
		RenderTexture.active = rtSave;
		camRender.enabled = false;
		p_mainFrm.SetLayerRecursively(model, layer);
		model.transform.position = pos;
		model.transform.rotation = rot;
		camRender.transform.position = posCam;
		camRender.transform.rotation = rotCam;
		camRender.orthographic = orthoso;
		camRender.fieldOfView = fov;
		camRender.orthographicSize = size;
		camRender.clearFlags = camClearFlags;
		return encodedPng;
	}
	
	/// <summary>
	/// Runs every model event tied to the tapped mesh, in list order, without stopping at the first
	/// match. A HIDE event waits 0.6 s inside the loop, which delays later matches. A skipped
	/// one-shot ends the whole coroutine.
	/// </summary>
	public virtual IEnumerator StartModelEvent(GameObject mesh) {
		GameObject objModel = p_content.p_objectModel;
		Array listModelevent = p_content.p_listModelevent;
		Animation action = objModel.animation;
		AudioSource sound = p_mainFrm.p_audioSource;
		
		for(int i=0 ; i < listModelevent.length ; i++) {
			PLModelevent modelEvent = (PLModelevent) listModelevent[i];
			if(modelEvent.mesh == mesh) {
				// Hide mesh logic
				if(modelEvent.type == PL_MODELEVENT.HIDE) {
					// Judge a switch whether be on or off
					Color colorTarget = new Color();
					// The target counts as visible when the first child with a renderer has alpha
					// above 0.5. With no such child the alpha stays 0, so the target is treated as
					// hidden and gets shown.
					GameObject objTarget = modelEvent.objParam0;
					foreach(Transform child in objTarget.transform) {
						Renderer renderTarget = child.gameObject.renderer;
						if(renderTarget) {
							colorTarget = renderTarget.material.color;
							break;
						}
					}
					if(colorTarget.a > 0.5f)	modelEvent.switchOn = false;
					else						modelEvent.switchOn = true;
					
					// After the flip, switchOn true means hide: switch to the transparent shader,
					// fade out over 0.6 s, then deactivate. The show path activates first so the
					// fade-in is visible, and restores the opaque model shader only after it.
					modelEvent.switchOn = !modelEvent.switchOn;
					if(modelEvent.switchOn == true) {
						p_content.SetMaterialRecursively(Shader.Find("Shaders/Model Transparent"), objTarget);
						p_mainFrm.StartAnimationObject(objTarget, 1.0f, 0.0f, 0.0f, 0.6f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.ALPHAONLY);
						yield return new WaitForSeconds(0.6f);
						objTarget.SetActive(false);
					}
					else {
						objTarget.SetActive(true);
						p_mainFrm.StartAnimationObject(objTarget, 0.0f, 1.0f, 0.0f, 0.6f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.ALPHAONLY);
						yield return new WaitForSeconds(0.6f);
						p_content.SetMaterialRecursively(Shader.Find("Shaders/Model"), objTarget);
					}
				}
				// Animation & Sound logic
				else {
					string strAction = string.Empty;
					AudioClip soundClip = null;
					// Set action & sound
					if(modelEvent.type == PL_MODELEVENT.SWITCH) {
						// When the switch is off, action and sound 0 are used; when on, action and
						// sound 1.
						if(modelEvent.switchOn == false) {
							strAction = modelEvent.strParam0;
							soundClip = modelEvent.soundClip0;
						}
						else {
							strAction = modelEvent.strParam1;
							soundClip = modelEvent.soundClip1;
						}
						
						// Set opposite switch
						modelEvent.switchOn = !modelEvent.switchOn;
						string strAct0 = modelEvent.strParam0;
						string strAct1 = modelEvent.strParam1;
						// Other SWITCH events with the same pair of action names take the new
						// state, so every trigger of one switch stays in step.
						for(int j=0 ; j < listModelevent.length ; j++) {
							PLModelevent curEvent = (PLModelevent) listModelevent[j];
							if(curEvent == modelEvent || curEvent.type != PL_MODELEVENT.SWITCH)
								continue;
							if(curEvent.strParam0 == strAct0 && curEvent.strParam1 == strAct1)
								curEvent.switchOn = modelEvent.switchOn;
						}
					}
					else {
						strAction = modelEvent.strParam0;
						soundClip = modelEvent.soundClip0;
					}
					
					// Check continuous ONESHOT action
					if(string.IsNullOrEmpty(strAction) == false && action[strAction].wrapMode == WrapMode.Once && action.isPlaying == true)	yield break;
					
					// Any current sound stops before the new one starts; a one-shot press that the
					// check above skips leaves the sound playing.
					sound.Stop();
					// Corresponding animation & sound
					if(modelEvent.type == PL_MODELEVENT.ONESHOT || modelEvent.type == PL_MODELEVENT.SWITCH) {
						// ONESHOT and SWITCH play once with p_mainFrm.Play(soundClip, false). An
						// empty action name skips the animation but still plays the sound.
						if(string.IsNullOrEmpty(strAction) == false)	action.Play(strAction);
						if(soundClip) p_mainFrm.Play(soundClip, false);
					}
					else if(modelEvent.type == PL_MODELEVENT.REPEAT) {
						// REPEAT toggles. If any animation is playing, it stops the animation and
						// sound; otherwise it starts both, passing true to p_mainFrm.Play.
						if(action.isPlaying == true) {
							if(string.IsNullOrEmpty(strAction) == false)	action.Stop();
							if(soundClip) sound.Stop();
						}
						else {
							if(string.IsNullOrEmpty(strAction) == false)	action.Play(strAction);
							if(soundClip) p_mainFrm.Play(soundClip, true);
						}
					}
				}
			}
		}
	}
}
