using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Array = UnityScript.Lang.Array;

// The main controller on the main camera: it owns the four scenes, the cameras, the background, the sound,
// the popups and the animations, and switches and updates the current scene every frame.
[Serializable]
public class MainFrm : MonoBehaviour
{
	// design resolution, in which all UI rects and points are given
	[NonSerialized]
	public static int s_deviceWidth = 1024;

	[NonSerialized]
	public static int s_deviceHeight = 768;

	[NonSerialized]
	public static bool s_enableHighPerformance = false;

	// scenes
	public PLScene p_scene;
	public PLScene p_scenePrev;
	public PLSceneCollection p_sceneCollection;
	public PLSceneInformation p_sceneInformation;
	public PLSceneWorkbench p_sceneWorkbench;
	public PLSceneShowroom p_sceneShowroom;
	private PLScene p_sceneNext;		// the scene IntoScene switches to once the current one has faded out

	// kits
	public PLContents p_contents;
	public PLContent p_content;

	// cameras ( p_camMain is this camera )
	public Camera p_camMain;
	public Camera p_camBackground;
	public Camera p_camRunner;
	public Camera p_camBillboard;
	public Camera p_camRunnerUI;
	public Camera p_camModel;
	public Camera p_camModelUI;
	public Camera p_camRender;
	private Camera[] p_listCamera;

	public GameObject p_objBackground;
	public AudioSource p_audioSource;
	public RenderTexture texRenderRunner;

	// shared buttons: [0] normal, [1] pressed
	public Texture[] p_texCollection;
	public Texture[] p_texWorkbench;
	public Texture[] p_texShowroom;
	public Texture[] p_texReset;
	public Texture[] p_texRunnerLeft;
	public Texture[] p_texRunnerRight;

	// times
	public float p_timeDelta;
	public float p_fps;
	public float p_timeScene;			// since the current scene began; negative while it fades out
	public AsyncOperation p_async;
	public ScreenOrientation orientation;

	// popups
	public Array p_popup;				// of PLPopup
	public PL_POPUP p_popupAnswer;
	private Texture p_texPopup;

	private List<PLAnimationControl> p_listAnimation;

	public virtual void Awake()
	{
		// The four scenes are components on this object so that IntoScene can find them with
		// GetComponent by class name.
		p_sceneCollection = (PLSceneCollection)gameObject.AddComponent(typeof(PLSceneCollection));
		p_sceneInformation = (PLSceneInformation)gameObject.AddComponent(typeof(PLSceneInformation));
		p_sceneWorkbench = (PLSceneWorkbench)gameObject.AddComponent(typeof(PLSceneWorkbench));
		p_sceneShowroom = (PLSceneShowroom)gameObject.AddComponent(typeof(PLSceneShowroom));

		// cameras by depth: background, model, runners, billboards, workbench UI, showroom UI, UI; render is off-screen
		p_camBackground = CreateCamera("CameraBackground", Vector3.zero, true, 3.84f, 0, "Background");
		p_camBackground.backgroundColor = new Color(0, 0, 0, 1);
		p_camModel = CreateCamera("CameraModel", new Vector3(0, 0, PLScene.s_depthCamModel), false, PLScene.s_camFOVDefault, 1, "Model");
		p_camRunner = CreateCamera("CameraRunner", new Vector3(0, 0, PLScene.s_depthCamRunner), true, PLScene.s_camOrthoSizeMax, 2, "Runner", "Parts");
		p_camBillboard = CreateCamera("CameraBillboard", p_camRunner.transform.position, true, PLScene.s_camOrthoSizeMax, 3, "Billboard");
		// The billboard and runner UI cameras are parented to the runner camera, so moving or
		// animating the runner camera carries them along.
		p_camBillboard.transform.parent = p_camRunner.transform;
		p_camRunnerUI = CreateCamera("CameraRunnerUI", p_camRunner.transform.position, true, PLScene.s_camOrthoSizeMax, 4, "Slot", "WorkbenchUI");
		p_camRunnerUI.transform.parent = p_camRunner.transform;
		p_camModelUI = CreateCamera("CameraModelUI", new Vector3(0, 0, PLScene.s_depthCamModelUI), true, 3.84f, 5, "ShowroomUI");
		p_camMain = camera;
		SetCamera(p_camMain, true, 3.84f, 6, "UI");
		p_camRender = CreateCamera("CameraRender", new Vector3(0, 0, PLScene.s_depthCamModel), false, PLScene.s_camFOVDefault, 7, "Render");
		p_camRender.enabled = false;
		// Order matters: FindCameraByLayer returns the first enabled camera here that shows a
		// layer. p_camRender is left out, so its layer never matches a hit test.
		p_listCamera = new Camera[]{ p_camBackground, p_camModel, p_camRunner, p_camBillboard, p_camRunnerUI, p_camModelUI, p_camMain };
		texRenderRunner = new RenderTexture(128, 128, 24, RenderTextureFormat.ARGB32);

		// full screen picture, hidden ( layer 0 ) until a scene shows it
		p_objBackground = new GameObject("Background");
		p_objBackground.transform.position = new Vector3(0.5f, 0.5f, 0);
		p_objBackground.transform.localScale = Vector3.zero;
		GUITexture gui = (GUITexture)p_objBackground.AddComponent(typeof(GUITexture));
		// The inset is centred on the viewport point (0.5, 0.5) and sized to the screen as it is
		// in Awake, so it covers the whole screen at that resolution.
		gui.pixelInset = new Rect(-Screen.width / 2, -Screen.height / 2, Screen.width, Screen.height);
		// A GUITexture tinted 0.5 grey keeps the texture's own colours. Alpha 0 keeps it invisible
		// until a scene fades it in.
		gui.color = new Color(0.5f, 0.5f, 0.5f, 0);
		p_objBackground.layer = 0;

		p_audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));

		p_texCollection = LoadButton("UI/Common/button_collection");
		p_texWorkbench = LoadButton("UI/Common/button_workbench");
		p_texShowroom = LoadButton("UI/Common/button_showroom");
		p_texReset = LoadButton("UI/Common/button_reset");
		p_texRunnerLeft = LoadButton("UI/Common/button_runner_left");
		p_texRunnerRight = LoadButton("UI/Common/button_runner_right");
		p_texPopup = (Texture2D)Resources.Load("UI/Common/popup", typeof(Texture2D));

		p_popup = new Array();
		p_popupAnswer = PL_POPUP.NONE;
		orientation = Screen.orientation;
		p_listAnimation = new List<PLAnimationControl>();
	}

	public virtual Camera CreateCamera(string name, Vector3 position, bool orthographic, float size, float depth, params string[] layers)
	{
		GameObject obj = new GameObject(name);
		obj.transform.position = position;
		Camera cam = (Camera)obj.AddComponent(typeof(Camera));
		SetCamera(cam, orthographic, size, depth, layers);
		return cam;
	}

	// size: the orthographic size, or the field of view of a perspective camera; layers: the layers it shows
	public virtual void SetCamera(Camera cam, bool orthographic, float size, float depth, params string[] layers)
	{
		cam.orthographic = orthographic;
		if (orthographic)
			cam.orthographicSize = size;
		else
			cam.fieldOfView = size;
		cam.depth = depth;
		int mask = 0;
		// Each name must be a defined layer. NameToLayer gives -1 for an unknown name, and 1 << -1
		// sets bit 31.
		foreach (string layer in layers)
			mask |= 1 << LayerMask.NameToLayer(layer);
		cam.cullingMask = mask;
	}

	public virtual Texture[] LoadButton(string path)
	{
		Texture[] tex = new Texture[2];
		// The "_bf" texture is the normal look ([0]) and "_af" is the pressed look ([1]).
		tex[0] = (Texture2D)Resources.Load(path + "_bf", typeof(Texture2D));
		tex[1] = (Texture2D)Resources.Load(path + "_af", typeof(Texture2D));
		return tex;
	}

	public virtual void Update()
	{
		p_timeDelta = Time.deltaTime;
		// When deltaTime is 0 this float division gives infinity, not an exception.
		p_fps = 1.0f / p_timeDelta;
		p_timeScene += p_timeDelta;

		// The index only advances when nothing is removed. An animation is dropped once its
		// component is destroyed or its Update returns false. Animations added during the loop
		// still run this frame because Count is read again on each pass.
		for (int i = 0; i < p_listAnimation.Count; )
		{
			PLAnimationControl ani = p_listAnimation[i];
			if (ani.p_component == null || ani.Update() == false)
				p_listAnimation.RemoveAt(i);
			else
				i++;
		}

		// the old scene has faded out
		if (p_sceneNext != null && p_timeScene >= 0)
			ChangeScene();

		// This runs after ChangeScene, so a new scene gets its first UpdateScene in the same frame
		// it starts.
		if (p_scene != null)
			p_scene.UpdateScene();
	}

	public virtual void OnGUI()
	{
		if (p_scene != null)
			p_scene.UpdateGUI();

		// Only the oldest popup is drawn. The others wait in order behind it.
		if (p_popup.length > 0)
		{
			PLPopup popup = (PLPopup)p_popup[0];
			Rect rc = popup.rc;
			// Only RESTARTCONTENT has its own text. Any other message shows its enum name.
			string text = popup.message == PL_POPUP.RESTARTCONTENT ? "Restart this kit from the beginning?" : popup.message.ToString();
			GUI.DrawTexture(UI_RectOriginToScreen(rc.x, rc.y, rc.width, rc.height), p_texPopup);
			GUI.Label(UI_RectOriginToScreen(rc.x + 20, rc.y + 30, rc.width - 40, 60), text);
			PL_POPUP answer = PL_POPUP.NONE;
			// Both buttons are 160x50, set 20 in from the sides and 70 up from the bottom. For the
			// rect (312, 284, 400, 200), OK sits at (332, 414) and Cancel at (532, 414).
			if (GUI.Button(UI_RectOriginToScreen(rc.x + 20, rc.y + rc.height - 70, 160, 50), "OK"))
				answer = PL_POPUP.OK;
			if (GUI.Button(UI_RectOriginToScreen(rc.x + rc.width - 180, rc.y + rc.height - 70, 160, 50), "Cancel"))
				answer = PL_POPUP.CANCEL;
			// The answer is only set on a click. Removing the popup lets the next one show on the
			// next OnGUI.
			if (answer != PL_POPUP.NONE)
			{
				p_popupAnswer = answer;
				p_popup.RemoveAt(0);
			}
		}
	}

	// ================================
	// Scenes
	// ================================

	// name: the scene's class. The current scene stays while it fades out ( p_timeScene < 0 ), then it is dropped
	// and the new one prepared and started; a second call while a switch is pending is ignored
	public virtual void IntoScene(string name)
	{
		if (p_sceneNext != null)
			return;
		p_sceneNext = (PLScene)GetComponent(name);
		// With no current scene the switch happens at once. Otherwise p_timeScene counts up from
		// minus the fade-out time, and Update switches at 0. With a fade-out of 0.5, the switch
		// comes about 0.5 s later.
		if (p_scene == null)
			ChangeScene();
		else
			p_timeScene = -p_scene.p_timeFadeOut;
	}

	public virtual void ChangeScene()
	{
		// The old scene is dropped before the new one is prepared. p_timeScene is reset first, so
		// Prepare and Go both see 0.
		p_scenePrev = p_scene;
		p_scene = p_sceneNext;
		p_sceneNext = null;
		if (p_scenePrev != null)
			p_scenePrev.Drop();
		p_timeScene = 0;
		p_scene.Prepare();
		StartCoroutine(p_scene.Go());
	}

	// contentsOnly: only contents.xml, not the current kit's assembly or user data
	public virtual void SaveData(bool contentsOnly, bool updateRunnermap)
	{
		if (contentsOnly == false && p_content != null)
			p_content.SaveData(updateRunnermap);
		// contents.xml is saved on every call, even when there is no current kit.
		p_contents.SaveData();
	}

	public virtual void SaveData()
	{
		SaveData(false, false);
	}

	// after an assembly step: the kit is in progress once a slot holds a part
	public virtual void SaveDataByContent()
	{
		// p_progress is only ever set to true here, never cleared.
		foreach (PLSlot slot in p_content.p_listSlot)
			if (slot.countOfFactor > 0)
				p_content.p_progress = true;
		SaveData(false, false);
	}

	// shows a modal popup ( drawn in OnGUI ) and ends when it is answered in p_popupAnswer
	public virtual IEnumerator RequestPopup(PL_POPUP message)
	{
		// The answer is cleared before the popup is queued, so an earlier answer cannot end this
		// wait at once.
		p_popupAnswer = PL_POPUP.NONE;
		// The rect is centred in the 1024x768 design space: 312 + 200 = 512 and 284 + 100 = 384.
		p_popup.Push(new PLPopup(message, new Rect(312, 284, 400, 200)));
		while (p_popupAnswer == PL_POPUP.NONE)
			yield return null;
	}

	// ================================
	// Animations
	// ================================

	// target: a GameObject or a component ( a Camera ) of one
	public virtual Component GetTargetComponent(object target)
	{
		if (target is GameObject)
			return ((GameObject)target).transform;
		return (Component)target;
	}

	// the state of the object now, in the spaces and colour the animation works in
	public virtual PLObjRef GetObjRef(Component comp, PL_ANIPARAM param)
	{
		Transform tr = comp.transform;
		Camera cam = comp as Camera;
		Vector3 scale = tr.localScale;
		// A camera's size goes in the scale as a uniform vector. Update reads scale.x back as the
		// orthographic size or field of view.
		if (cam != null)
			scale = Vector3.one * (cam.orthographic ? cam.orthographicSize : cam.fieldOfView);

		Color color = Color.clear;
		// The GUITexture colour is used with GUITEXTURE. Otherwise the material colour under the
		// name from param is used, and Color.clear when there is neither. Reading
		// renderer.material gives the renderer its own material instance.
		if ((param & PL_ANIPARAM.GUITEXTURE) != 0 && comp.guiTexture != null)
			color = comp.guiTexture.color;
		else if (comp.renderer != null)
			color = comp.renderer.material.GetColor(GetColorName(param));

		return new PLObjRef((param & PL_ANIPARAM.LOCALPOS) != 0 ? tr.localPosition : tr.position,
			(param & PL_ANIPARAM.LOCALROT) != 0 ? tr.localRotation : tr.rotation, scale, color);
	}

	public virtual void StartAnimationObject(object target, PLObjRef begin, PLObjRef end, float timeReserved, float timeDuration, PL_ANICTRLTYPE type, PL_ANIPARAM param)
	{
		Component comp = GetTargetComponent(target);
		if (comp == null)
			return;
		// SRCBEGIN ( or no begin ): from the current state; the colour too where the animation sets it on this object only
		if (begin == null || (param & PL_ANIPARAM.SRCBEGIN) != 0)
		{
			PLObjRef current = GetObjRef(comp, param);
			// With a given begin and SRCBEGIN, position, rotation and scale come from the object,
			// but the colour stays begin's unless COLORONLYSELF is set.
			if (begin != null && (param & PL_ANIPARAM.COLORONLYSELF) == 0)
				current.color = begin.color;
			begin = current;
		}
		p_listAnimation.Add(new PLAnimationControl(comp, begin, end, timeReserved, timeDuration, type, param));
	}

	public virtual void StartAnimationObject(object target, Color begin, Color end, float timeReserved, float timeDuration, PL_ANICTRLTYPE type, PL_ANIPARAM param)
	{
		Component comp = GetTargetComponent(target);
		if (comp == null)
			return;
		PLObjRef factorBegin = GetObjRef(comp, param);
		// The end starts as a copy of the begin, so only the field set below differs.
		// PLAnimationControl animates only the attributes that differ.
		PLObjRef factorEnd = new PLObjRef(factorBegin);
		factorBegin.color = begin;
		factorEnd.color = end;
		StartAnimationObject(comp, factorBegin, factorEnd, timeReserved, timeDuration, type, param);
	}

	// begin, end: the alpha with ALPHAONLY, the line width with LINERENDERER, the size of a camera, else the scale
	public virtual void StartAnimationObject(object target, float begin, float end, float timeReserved, float timeDuration, PL_ANICTRLTYPE type, PL_ANIPARAM param)
	{
		Component comp = GetTargetComponent(target);
		if (comp == null)
			return;
		PLObjRef factorBegin = GetObjRef(comp, param);
		PLObjRef factorEnd = new PLObjRef(factorBegin);
		if ((param & PL_ANIPARAM.ALPHAONLY) != 0)
		{
			factorBegin.color.a = begin;
			factorEnd.color.a = end;
		}
		else
		{
			// For a camera this is its orthographic size or field of view. With LINERENDERER it is
			// the line width.
			factorBegin.scale = Vector3.one * begin;
			factorEnd.scale = Vector3.one * end;
		}
		StartAnimationObject(comp, factorBegin, factorEnd, timeReserved, timeDuration, type, param);
	}

	public virtual void StartAnimationObject(object target, Vector3 begin, Vector3 end, float timeReserved, float timeDuration, PL_ANICTRLTYPE type, PL_ANIPARAM param)
	{
		Component comp = GetTargetComponent(target);
		if (comp == null)
			return;
		PLObjRef factorBegin = GetObjRef(comp, param);
		PLObjRef factorEnd = new PLObjRef(factorBegin);
		factorBegin.translate = begin;
		factorEnd.translate = end;
		StartAnimationObject(comp, factorBegin, factorEnd, timeReserved, timeDuration, type, param);
	}

	public virtual void StartAnimationObject(object target, Quaternion begin, Quaternion end, float timeReserved, float timeDuration, PL_ANICTRLTYPE type, PL_ANIPARAM param)
	{
		Component comp = GetTargetComponent(target);
		if (comp == null)
			return;
		PLObjRef factorBegin = GetObjRef(comp, param);
		PLObjRef factorEnd = new PLObjRef(factorBegin);
		factorBegin.rotate = begin;
		factorEnd.rotate = end;
		StartAnimationObject(comp, factorBegin, factorEnd, timeReserved, timeDuration, type, param);
	}

	// spins the object by degree about axis every frame
	public virtual void StartAnimationObject(object target, Vector3 axis, float degree, float timeReserved, float timeDuration, PL_ANICTRLTYPE type)
	{
		Component comp = GetTargetComponent(target);
		if (comp == null)
			return;
		// degree is applied once per Update call, so the spin speed follows the frame rate.
		p_listAnimation.Add(new PLAnimationControl(comp, axis, degree, timeReserved, timeDuration, type));
	}

	// keeps the line of objBegin's LineRenderer between the two objects
	public virtual void StartAnimationObject(GameObject objBegin, GameObject objEnd, float timeReserved, float timeDuration)
	{
		// objBegin needs a LineRenderer. Both line ends are re-read from the two objects every
		// frame.
		p_listAnimation.Add(new PLAnimationControl(objBegin.transform, objEnd.transform, timeReserved, timeDuration));
	}

	// ================================
	// Objects and materials
	// ================================

	public virtual string GetColorName(PL_ANIPARAM param)
	{
		// SUBCOLOR takes precedence over SPECULAR.
		if ((param & PL_ANIPARAM.SUBCOLOR) != 0)
			return GetColorName(PL_COLOR.BLEND);
		if ((param & PL_ANIPARAM.SPECULAR) != 0)
			return GetColorName(PL_COLOR.SPECULAR);
		return GetColorName(PL_COLOR.MAIN);
	}

	public virtual string GetColorName(PL_COLOR type)
	{
		if (type == PL_COLOR.BLEND)
			return "_BlendColor";
		if (type == PL_COLOR.SPECULAR)
			return "_SpecColor";
		return "_Color";
	}

	public virtual void SetMaterialColorRecursively(GameObject obj, Color color)
	{
		SetMaterialColorRecursively(obj, color, PL_COLOR.MAIN, false);
	}

	// exceptPoint: leave out the attach points and links ( SHAPE_ objects )
	public virtual void SetMaterialColorRecursively(GameObject obj, Color color, PL_COLOR type, bool exceptPoint)
	{
		// Returning here also skips the children of an object that is not a part.
		if (exceptPoint == true && p_sceneWorkbench.IsPartObject(obj) == false)
			return;
		if (obj.renderer != null)
			obj.renderer.material.SetColor(GetColorName(type), color);
		foreach (Transform child in obj.transform)
			SetMaterialColorRecursively(child.gameObject, color, type, exceptPoint);
	}

	// moves each material's own colour towards color by ratio
	public virtual void SetMaterialColorRecursively(GameObject obj, Color color, float ratio, PL_COLOR type, bool exceptPoint)
	{
		if (exceptPoint == true && p_sceneWorkbench.IsPartObject(obj) == false)
			return;
		if (obj.renderer != null)
		{
			Material mat = obj.renderer.material;
			string name = GetColorName(type);
			// This blends from the colour the material has now, so repeated calls compound. With
			// ratio 0.25, white towards black gives (0.75, 0.75, 0.75) in RGB.
			mat.SetColor(name, mat.GetColor(name) * (1.0f - ratio) + color * ratio);
		}
		foreach (Transform child in obj.transform)
			SetMaterialColorRecursively(child.gameObject, color, ratio, type, exceptPoint);
	}

	public virtual void SetMaterialAlphaRecursively(GameObject obj, float alpha)
	{
		if (obj.renderer != null)
		{
			Color color = obj.renderer.material.color;
			color.a = alpha;
			obj.renderer.material.color = color;
		}
		foreach (Transform child in obj.transform)
			SetMaterialAlphaRecursively(child.gameObject, alpha);
	}

	public virtual void SetMaterialRecursively(GameObject obj, Material mat)
	{
		if (obj.renderer != null)
			obj.renderer.material = mat;
		foreach (Transform child in obj.transform)
			SetMaterialRecursively(child.gameObject, mat);
	}

	public virtual void SetLayerRecursively(GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform child in obj.transform)
			SetLayerRecursively(child.gameObject, layer);
	}

	public virtual GameObject FindObjectByName(GameObject obj, string name)
	{
		if (obj.name == name)
			return obj;
		foreach (Transform child in obj.transform)
		{
			GameObject found = FindObjectByName(child.gameObject, name);
			if (found != null)
				return found;
		}
		return null;
	}

	// order: the drawing order among UI planes; additive: a glowing material ( attach points, links )
	public virtual Material GenerateUIMaterial(int order, Texture tex, Texture texSub, bool additive)
	{
		Material mat = new Material(Shader.Find(additive ? "Shaders/UI Additive" : "Shaders/UI"));
		mat.mainTexture = tex;
		if (texSub != null)
			mat.SetTexture("_SubTex", texSub);
		mat.color = Color.white;
		mat.renderQueue = 3000 + order;	// the transparent queue: a higher order is drawn later, on top
		return mat;
	}

	// a plane of the information frame: it starts transparent, the scene fades in what it shows
	public virtual Material GenerateUIMaterial(int order)
	{
		Material mat = GenerateUIMaterial(order, null, null, false);
		mat.color = new Color(1, 1, 1, 0);
		return mat;
	}

	public virtual Material GenerateRunnerMaterial()
	{
		Material mat = new Material(Shader.Find("Shaders/Runner"));
		mat.color = Color.white;
		return mat;
	}

	// a textured quad facing cam on the layer, covering rc ( screen pixels, top-left origin ), pivot at its centre
	public virtual GameObject CreatePlaneOnScreen(string name, Rect rc, Texture tex, Texture texSub, Camera cam, string layer, int order, bool additive)
	{
		Transform trCam = cam.transform;
		// rc is given with a top-left origin and screen points start at the bottom, so y is
		// flipped. With height 768 and rc (0, 0, 100, 100), the bottom edge is at y 668. z 10 is
		// the distance in front of the camera, and p0 is the bottom-left corner.
		Vector3 p0 = cam.ScreenToWorldPoint(new Vector3(rc.x, Screen.height - (rc.y + rc.height), 10));
		Vector3 p1 = cam.ScreenToWorldPoint(new Vector3(rc.x + rc.width, Screen.height - rc.y, 10));
		// The half size is measured in the camera's local space, which matches the quad because
		// the quad takes the camera's rotation.
		Vector3 half = (trCam.InverseTransformPoint(p1) - trCam.InverseTransformPoint(p0)) * 0.5f;

		GameObject obj = new GameObject(name);
		obj.layer = LayerMask.NameToLayer(layer);
		obj.transform.position = (p0 + p1) * 0.5f;
		obj.transform.rotation = trCam.rotation;
		// Parenting keeps the world pose set above, so the plane follows the camera afterwards.
		obj.transform.parent = trCam;
		MeshFilter meshFilter = (MeshFilter)obj.AddComponent(typeof(MeshFilter));
		MeshRenderer meshRenderer = (MeshRenderer)obj.AddComponent(typeof(MeshRenderer));
		Mesh mesh = meshFilter.mesh;
		mesh.vertices = new Vector3[]{
			new Vector3(-half.x, -half.y, 0),
			new Vector3(half.x, -half.y, 0),
			new Vector3(-half.x, half.y, 0),
			new Vector3(half.x, half.y, 0)
		};
		mesh.uv = new Vector2[]{
			new Vector2(0, 0),
			new Vector2(1, 0),
			new Vector2(0, 1),
			new Vector2(1, 1)
		};
		// Both triangles wind clockwise as the camera sees them, which makes them front-facing.
		mesh.triangles = new int[]{0, 2, 1, 1, 2, 3};
		mesh.RecalculateBounds();
		meshRenderer.material = GenerateUIMaterial(order, tex, texSub, additive);
		return obj;
	}

	// rc: design rect, top-left origin
	public virtual GameObject CreatePlane(string name, Rect rc, Texture tex, Camera cam, string layer, int order)
	{
		return CreatePlane(name, rc, tex, cam, layer, order, false);
	}

	public virtual GameObject CreatePlane(string name, Rect rc, Texture tex, Camera cam, string layer, int order, bool additive)
	{
		// UI_RectOriginToScreen keeps the top-left origin that CreatePlaneOnScreen expects.
		return CreatePlaneOnScreen(name, UI_RectOriginToScreen(rc.x, rc.y, rc.width, rc.height), tex, null, cam, layer, order, additive);
	}

	// ( the last flag is not known to mean anything here )
	public virtual GameObject CreatePlane(string name, Rect rc, Texture tex, Texture texSub, Camera cam, string layer, int order, bool additive, bool flag)
	{
		return CreatePlaneOnScreen(name, UI_RectOriginToScreen(rc.x, rc.y, rc.width, rc.height), tex, texSub, cam, layer, order, additive);
	}

	public virtual GameObject CreatePlaneByRatioX(string name, Rect rc, Texture tex, Camera cam, string layer, int order, bool additive)
	{
		return CreatePlaneOnScreen(name, UI_RectOriginToScreenByRatioX(rc.x, rc.y, rc.width, rc.height), tex, null, cam, layer, order, additive);
	}

	public virtual GameObject CreatePlaneByRatioX(string name, Rect rc, Texture tex, Texture texSub, Camera cam, string layer, int order, bool additive, bool flag)
	{
		return CreatePlaneOnScreen(name, UI_RectOriginToScreenByRatioX(rc.x, rc.y, rc.width, rc.height), tex, texSub, cam, layer, order, additive);
	}

	// ================================
	// Hit tests ( screen points: pixels, bottom-left origin )
	// ================================

	// the camera that shows the layer, null for a hidden one
	public virtual Camera FindCameraByLayer(int layer)
	{
		// A disabled camera never matches, so objects on its layers cannot be hit.
		foreach (Camera cam in p_listCamera)
			if (cam.enabled && (cam.cullingMask & (1 << layer)) != 0)
				return cam;
		return null;
	}

	public virtual bool PLButton(GameObject obj, Vector2 point)
	{
		Camera cam = FindCameraByLayer(obj.layer);
		return cam != null && PLButton(obj, point, cam);
	}

	// ( activate: the pressed look, which no button has; see PLButtonDeactivate )
	public virtual bool PLButton(GameObject obj, Vector2 point, bool activate)
	{
		return PLButton(obj, point);
	}

	// on the screen rect of the object's bounds as cam sees them ( an object without a mesh, as an assembled part: on one of its children )
	public virtual bool PLButton(GameObject obj, Vector2 point, Camera cam)
	{
		if (obj == null)
			return false;
		if (obj.renderer == null)
		{
			foreach (Transform child in obj.transform)
				if (PLButton(child.gameObject, point, cam))
					return true;
			return false;
		}
		Bounds bounds = obj.renderer.bounds;
		Vector3 c = bounds.center;
		Vector3 e = bounds.extents;
		float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
		// Bits 0, 1 and 2 of i pick the min or max of x, y and z, which gives the 8 corners of the
		// bounds. The test then uses the screen rect that encloses them.
		for (int i = 0; i < 8; i++)
		{
			Vector3 p = cam.WorldToScreenPoint(new Vector3(
				(i & 1) == 0 ? c.x - e.x : c.x + e.x,
				(i & 2) == 0 ? c.y - e.y : c.y + e.y,
				(i & 4) == 0 ? c.z - e.z : c.z + e.z));
			xMin = Math.Min(xMin, p.x); xMax = Math.Max(xMax, p.x);
			yMin = Math.Min(yMin, p.y); yMax = Math.Max(yMax, p.y);
		}
		// The edges count as inside. point must use a bottom-left origin, as WorldToScreenPoint
		// does.
		return point.x >= xMin && point.x <= xMax && point.y >= yMin && point.y <= yMax;
	}

	// buttons keep no pressed state, so there is nothing to release
	public virtual void PLButtonDeactivate()
	{
	}

	// the world point within the object's bounds in x and y
	public virtual bool IsContainsInObject(Vector3 pos, GameObject obj)
	{
		if (obj.renderer == null)
			return false;
		Bounds bounds = obj.renderer.bounds;
		// z is ignored and the edges count as inside.
		return Math.Abs(pos.x - bounds.center.x) <= bounds.extents.x && Math.Abs(pos.y - bounds.center.y) <= bounds.extents.y;
	}

	// ================================
	// Design space to screen and world ( callers give y from the bottom where they mean screen points )
	// ================================

	public virtual Vector2 UI_Vector2OriginToScreen(float x, float y)
	{
		// For example, the design point (512, 384) on a 2048x1536 screen becomes (1024, 768).
		return new Vector2(x * Screen.width / s_deviceWidth, y * Screen.height / s_deviceHeight);
	}

	public virtual Vector2 UI_Vector2OriginToScreenByRatioX(float x, float y)
	{
		float ratio = (float)Screen.width / s_deviceWidth;
		return new Vector2(x * ratio, y * ratio);
	}

	public virtual Vector3 UI_Vector3OriginToScreen(float x, float y, float z)
	{
		Vector2 v = UI_Vector2OriginToScreen(x, y);
		return new Vector3(v.x, v.y, z);
	}

	public virtual Vector3 UI_Vector3OriginToScreenByRatioX(float x, float y, float z)
	{
		Vector2 v = UI_Vector2OriginToScreenByRatioX(x, y);
		return new Vector3(v.x, v.y, z);
	}

	public virtual Rect UI_RectOriginToScreen(float x, float y, float w, float h)
	{
		Vector2 p = UI_Vector2OriginToScreen(x, y);
		Vector2 s = UI_Vector2OriginToScreen(w, h);
		return new Rect(p.x, p.y, s.x, s.y);
	}

	public virtual Rect UI_RectOriginToScreenByRatioX(float x, float y, float w, float h)
	{
		// Both axes scale by the width ratio, so the aspect is kept. On 1280x800 the ratio is
		// 1.25, and a 100x100 design rect becomes 125x125. UI_RectOriginToScreen would give
		// 125x104.2 there.
		float ratio = (float)Screen.width / s_deviceWidth;
		return new Rect(x * ratio, y * ratio, w * ratio, h * ratio);
	}

	// rc: design rect, bottom-left origin; the result is in world units on cam's plane
	public virtual Rect UI_RectOriginToWorld(Camera cam, Rect rc)
	{
		// The Vector2 converts with z 0, so the points lie at the camera's depth. Only an
		// orthographic camera spreads them over x and y.
		Vector3 p0 = cam.ScreenToWorldPoint(UI_Vector2OriginToScreen(rc.x, rc.y));
		Vector3 p1 = cam.ScreenToWorldPoint(UI_Vector2OriginToScreen(rc.x + rc.width, rc.y + rc.height));
		return new Rect(p0.x, p0.y, p1.x - p0.x, p1.y - p0.y);
	}

	// ================================
	// GUI ( from OnGUI; x, y: design point, top-left origin )
	// ================================

	// true when clicked, once the scene's buttons are enabled and no popup is open
	public virtual bool UI_Button(float x, float y, Texture texNormal, Texture texPressed, Color color)
	{
		// The button takes the pixel size of texNormal in design units. p_scene must be set. While
		// a scene fades out, p_timeScene is negative, so the button stays off unless
		// p_timeButtonEnabled is negative as well.
		Rect rc = UI_RectOriginToScreen(x, y, texNormal.width, texNormal.height);
		// a dimmed button ( alpha under 0.5 ) is only drawn
		if (p_popup.length > 0 || p_timeScene < p_scene.p_timeButtonEnabled || color.a < 0.5f)
		{
			UI_DrawImage(x, y, texNormal, color);
			return false;
		}
		Vector3 mouse = Input.mousePosition;
		// Input.mousePosition counts y from the bottom and the GUI rect counts from the top, so y
		// is flipped to show the pressed texture.
		bool pressed = Input.GetMouseButton(0) && rc.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
		Color colorPrev = GUI.color;
		GUI.color = color;
		bool clicked = GUI.Button(rc, pressed ? texPressed : texNormal);
		GUI.color = colorPrev;
		return clicked;
	}

	public virtual void UI_DrawImage(float x, float y, Texture tex, Color color)
	{
		Color colorPrev = GUI.color;
		GUI.color = color;
		GUI.DrawTexture(UI_RectOriginToScreen(x, y, tex.width, tex.height), tex);
		GUI.color = colorPrev;
	}

	// the fade ratio at time: in over duration after begin, out over the last duration before 0 when time < 0
	// ( obj and the flag: callers give null and true )
	public virtual float UI_SetFadeIO(float time, float begin, float duration, GameObject obj, bool flag)
	{
		// With begin 1 and duration 0.5, time 1.25 gives 0.5. Time -0.2 gives 0.4, falling to 0 as
		// time reaches 0. The result is clamped to 0..1.
		float ratio = time < 0 ? -time / duration : (time - begin) / duration;
		return Math.Max(0, Math.Min(1, ratio));
	}

	// ================================
	// Sound and sharing
	// ================================

	public virtual void Play(AudioClip clip)
	{
		// A one-shot plays on top of the clip set by the looping overload.
		p_audioSource.PlayOneShot(clip);
	}

	public virtual IEnumerator Play(AudioClip clip, float delay)
	{
		// This only waits when it is run through StartCoroutine.
		yield return new WaitForSeconds(delay);
		Play(clip);
	}

	// on p_audioSource, so that Stop ends it
	public virtual void Play(AudioClip clip, bool loop)
	{
		p_audioSource.clip = clip;
		p_audioSource.loop = loop;
		p_audioSource.Play();
	}

	public virtual IEnumerator FacebookPostImage(RenderTexture texture, PL_MENUEXPORT exportMenu)
	{
		// The showroom builds the PNG bytes from the texture for the chosen export menu.
		byte[] png = p_sceneShowroom.MakeShortcut(texture, exportMenu);
		FacebookService.postImage(png, "PLapp");
		yield break;
	}
}
