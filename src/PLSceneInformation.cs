/*
 * Drives the information screen for the current content. It builds a UI frame under the main
 * camera and fills a table of component objects in INFORMATION_COMPONENT order. It fades those
 * objects in or out depending on which scene came before or comes next, and turns taps into runner
 * selection, instruction toggling, content restart and scene changes. LoadScene must run before
 * FadeIO, touch handling, MakeShortcut or SwitchOnRunner, because all of them index p_objects, and
 * DropScene releases what LoadScene built. p_gotoWorkbench picks between a row of runner shortcuts
 * leading to the workbench and a single model shortcut leading to the showroom, while p_onSwitch0
 * and p_selectedRunnerIndex record which instruction panel and which runner are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class PLSceneInformation : PLScene
{
	public GameObject p_objectInformation = null;
	
	/// <summary>
	/// True while the three INSTRUCTIONA objects are the visible instruction panel; false while
	/// INSTRUCTIONB1 is shown instead. ShowInstruction flips it.
	/// </summary>
	private bool p_onSwitch0 = true;
	/// <summary>
	/// Three restart-button textures: [0] is the state that accepts a tap, [1] is set while the
	/// restart popup is pending, and [2] is shown when restart is not offered.
	/// </summary>
	private Texture[] p_texRestart = null;
	/// <summary>
	/// Cleared by RestartContent and GotoScene while they run, so UpdateTouchEvent ignores taps
	/// during those sequences.
	/// </summary>
	public bool p_enableTouch = true;
	/// <summary>
	/// Component objects indexed by INFORMATION_COMPONENT, filled in LoadScene from the frame's
	/// children.
	/// </summary>
	public GameObject[] p_objects = null;
	
	/// <summary>
	/// Runner slot currently highlighted; -1 means none is selected.
	/// </summary>
	public int p_selectedRunnerIndex = -1;
	/// <summary>
	/// Slots 0 and 1 hold instruction01 and instruction02; from slot 2 on, it holds one "index"
	/// texture per runner, so runner n uses slot 2 + n.
	/// </summary>
	public UnityScript.Lang.Array p_texInstruction = null;
	public UnityScript.Lang.Array p_camRunnerPositionDefault = null;
	
	/// <summary>
	/// True when the screen offers the per-runner row and the workbench; false when it shows one
	/// model shortcut and leads to the showroom.
	/// </summary>
	public bool p_gotoWorkbench = false;
	
	/// <summary>
	/// Sets the fade timings used throughout FadeIO: 0.8 s in, 0.4 s out. All per-scene state is
	/// reset to the empty values that LoadScene checks for.
	/// </summary>
	virtual public void Start()
	{
	this.First();
	p_timeFadeIn = 0.8f;
	p_timeFadeOut = 0.4f;
	p_objectInformation = null;
	p_onSwitch0 = true;
	p_texRestart = null;
	p_enableTouch = true;
	p_objects = null;
	p_selectedRunnerIndex = -1;
	p_texInstruction = null;
	p_camRunnerPositionDefault = null;
	}
	
	/// <summary>
	/// Builds the screen lazily: each block runs only while its field is still null, so a second
	/// call after a full build returns at once, and DropScene must clear the fields for a rebuild.
	/// </summary>
	virtual public void LoadScene()
	{
	if (p_objectInformation)
	{
	return;
	}
	PLContent content = p_mainFrm.p_content;
	// The workbench path is chosen when the current scene is the workbench, when assembly is in
	// progress, or when assembly is not complete. Only a completed, not-in-progress content gets
	// the single-model view.
	if ((p_mainFrm.p_scene == p_mainFrm.p_sceneWorkbench) || ((content.p_progress == true) || (content.p_completeAssemble != true)))
	{
	p_gotoWorkbench = true;
	}
	else
	{
	p_gotoWorkbench = false;
	}
	if (p_texRestart == null)
	{
	p_texRestart = new Texture[3];
	p_texRestart[0] = ((Texture2D)Resources.Load("UI/Information/button_tryagain_af", typeof(Texture2D)));
	p_texRestart[1] = ((Texture2D)Resources.Load("UI/Information/button_tryagain_bf", typeof(Texture2D)));
	p_texRestart[2] = ((Texture2D)Resources.Load("UI/Information/button_tryagain_disable", typeof(Texture2D)));
	}
	int[] materialIndexes = null;
	object[] objectNames = null;
	if (p_objectInformation == null)
	{
	// Entry i of both arrays fills p_objects[i], so both must stay in INFORMATION_COMPONENT order
	// and hold INFORMATION_COMPONENT.COUNT entries.
	materialIndexes = new int[] { 8, 3, 3, 10, 7, 6, 5, 1, 9, 9, 9, 9, 9, 9, 9, 9, 9, 9, 9, 9, 3, 2, 4 };
	objectNames = new object[] { "sticker", "slot", "info", "goal", "instruction03", "instruction02", "instruction01", "background", "runner01", "runner02", "runner03", "runner04", "runner05", "runner06", "runner07", "runner08", "runner09", "runner10", "runner11", "runner12", "gray_layer", "illust_board", "instruction04" };
	p_objectInformation = UnityEngine.Object.Instantiate(((GameObject)Resources.Load("UI/Information/frame", typeof(GameObject)))) as GameObject;
	// Parenting to the main camera keeps the frame fixed in view; the local z then sets its depth
	// in front of the camera.
	p_objectInformation.transform.parent = p_mainFrm.p_camMain.transform;
	float z = 6.656f;
	Vector3 localPosition = p_objectInformation.transform.localPosition;
	localPosition.z = z;
	 p_objectInformation.transform.localPosition = localPosition;
	}
	if (p_objects == null)
	{
	p_objects = new GameObject[(int)INFORMATION_COMPONENT.COUNT];
	for (int i = 0; i < (int)INFORMATION_COMPONENT.COUNT; i++)
	{
	GameObject item = p_mainFrm.FindObjectByName(p_objectInformation, (string) objectNames[i]);
	item.renderer.material = p_mainFrm.GenerateUIMaterial(materialIndexes[i]);
	p_objects[i] = item;
	}
	// The three INSTRUCTIONA objects get a shader with a second texture, which SwitchOnRunner
	// fills through _SubTex and which the SUBCOLOR animations fade through _BlendColor.
	Shader sh = Shader.Find("Shaders/UI/Multi texture");
	p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1].renderer.material.shader = sh;
	p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA2].renderer.material.shader = sh;
	p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA3].renderer.material.shader = sh;
	p_objects[(int)INFORMATION_COMPONENT.GRAY_LAYER].renderer.material.mainTexture = ((Texture2D)Resources.Load("UI/Information/gray_layer", typeof(Texture2D)));
	}
	if (p_texInstruction == null)
	{
	string contentFolder = ("Contents/" + content.p_name) + "/";
	p_texInstruction = new UnityScript.Lang.Array();
	p_texInstruction.Push((Texture2D)Resources.Load(contentFolder + "instruction01", typeof(Texture2D)));
	p_texInstruction.Push((Texture2D)Resources.Load(contentFolder + "instruction02", typeof(Texture2D)));
	for (int j = 0; j < content.p_countOfRunner; j++)
	{
	// Runner textures are numbered from one with two digits, so runner 0 loads index01 and runner
	// 11 loads index12.
	p_texInstruction.Push((Texture2D)Resources.Load(contentFolder + "index" + (j + 1).ToString("d2"), typeof(Texture2D)));
	}
	// All three INSTRUCTIONA objects share instruction01, and INSTRUCTIONB1 gets instruction02.
	p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1].renderer.material.mainTexture = (Texture)p_texInstruction[0];
	p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA2].renderer.material.mainTexture = (Texture)p_texInstruction[0];
	p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA3].renderer.material.mainTexture = (Texture)p_texInstruction[0];
	p_objects[(int)INFORMATION_COMPONENT.GOAL].renderer.material.mainTexture = ((Texture2D)Resources.Load(contentFolder + "goal", typeof(Texture2D)));
	p_objects[(int)INFORMATION_COMPONENT.INFO].renderer.material.mainTexture = ((Texture2D)Resources.Load(contentFolder + "description", typeof(Texture2D)));
	p_objects[(int)INFORMATION_COMPONENT.ILLUST_BOARD].renderer.material.mainTexture = ((Texture2D)Resources.Load(contentFolder + "illust", typeof(Texture2D)));
	p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONB1].renderer.material.mainTexture = (Texture)p_texInstruction[1];
	p_objects[(int)INFORMATION_COMPONENT.STICKER].renderer.material.mainTexture = ((Texture2D)Resources.Load(contentFolder + "sticker", typeof(Texture2D)));
	}
	// Shortcut images depend on p_gotoWorkbench, so this call must follow the point where that
	// flag is set above.
	this.MakeShortcut(false);
	// Marks the first runner slot to hide. In workbench mode with 4 runners it is RUNNER01 + 4; in
	// model mode it is RUNNER01 + 1, so only the first slot stays as the model shortcut.
	INFORMATION_COMPONENT firstUnusedRunner = INFORMATION_COMPONENT.RUNNER01;
	if (p_gotoWorkbench == true)
	{
	firstUnusedRunner += content.p_countOfRunner;
	}
	else
	{
	firstUnusedRunner++;
	}
	int layerUI = LayerMask.NameToLayer("UI");
	for (int k = 0; k < (int)INFORMATION_COMPONENT.COUNT; k++)
	{
	// Index 20 is one past "runner12" in the names array. Runner slots from firstUnusedRunner
	// through 19 and the background go to layer 0, which takes them off the UI layer, and
	// everything else goes to the UI layer.
	if (((k >= ((int) firstUnusedRunner)) && (k < 20)) || (k == (int)INFORMATION_COMPONENT.BACKGROUND))
	{
	p_objects[k].layer = 0;
	}
	else
	{
	p_objects[k].layer = layerUI;
	}
	Color color = p_objects[k].renderer.material.color;
	// Every component starts fully transparent; FadeIO then animates the alpha up.
	color.a = 0f;
	p_objects[k].renderer.material.color = color;
	}
	p_objectInformation.animation.Play();
	// Unless arriving from the collection in workbench mode, the frame animation is jumped to its
	// last frame by sampling at normalized time 1, so it appears already in place instead of
	// playing.
	if ((p_mainFrm.p_scenePrev != p_mainFrm.p_sceneCollection) || (p_gotoWorkbench != true))
	{
	Animation anim = p_objectInformation.animation;
	AnimationState state = anim[anim.clip.name];
	state.normalizedTime = 1f;
	state.enabled = true;
	anim.Sample();
	state.enabled = false;
	}
	// Restart is enabled when assembly is in progress, since progress forces workbench mode, or
	// when the content is completely assembled and shown in model mode. For example, with progress
	// false, completeAssemble false and workbench mode, the disabled texture is used.
	if (((content.p_progress == true) && (p_gotoWorkbench == true)) || (((content.p_completeAssemble == true) && (content.p_progress != true)) && (p_gotoWorkbench != true)))
	{
	p_objects[(int)INFORMATION_COMPONENT.RESTART].renderer.material.mainTexture = p_texRestart[0];
	}
	else
	{
	p_objects[(int)INFORMATION_COMPONENT.RESTART].renderer.material.mainTexture = p_texRestart[2];
	}
	 p_onSwitch0 = true;
	}
	
	/// <summary>
	/// Releases everything LoadScene built and destroys the frame immediately, leaving every
	/// lazy-build field null so the next LoadScene starts over.
	/// </summary>
	virtual public void DropScene()
	{
	for (int i = 0; i < p_texInstruction.length; i++)
	{
	p_texInstruction[i] = null;
	}
	p_texInstruction.Clear();
	p_texInstruction = null;
	p_texRestart[0] = null;
	p_texRestart[1] = null;
	p_texRestart[2] = null;
	p_texRestart = null;
	for (int j = 0; j < p_objects.Length; j++)
	{
	p_objects[j] = null;
	}
	p_objects = null;
	UnityEngine.Object.DestroyImmediate(p_objectInformation);
	p_objectInformation = null;
	}
	
	/// <summary>
	/// Builds only the frame, with the same placement as LoadScene, without filling p_objects or
	/// textures.
	/// </summary>
	virtual public void LoadScene2()
	{
	if (p_objectInformation)
	{
	return;
	}
	PLContent content = p_mainFrm.p_content;
	if (p_objectInformation == null)
	{
	int[] materialIndexes = new int[] { 8, 3, 3, 10, 7, 6, 5, 1, 9, 9, 9, 9, 9, 9, 9, 9, 9, 9, 9, 9, 3, 2, 4 };
	object[] objectNames = new object[] { "sticker", "slot", "info", "goal", "instruction03", "instruction02", "instruction01", "background", "runner01", "runner02", "runner03", "runner04", "runner05", "runner06", "runner07", "runner08", "runner09", "runner10", "runner11", "runner12", "gray_layer", "illust_board", "instruction04" };
	p_objectInformation = UnityEngine.Object.Instantiate(((GameObject)Resources.Load("UI/Information/frame", typeof(GameObject)))) as GameObject;
	p_objectInformation.transform.parent = p_mainFrm.p_camMain.transform;
	float z = 6.656f;
	Vector3 localPosition = p_objectInformation.transform.localPosition;
	localPosition.z = z;
	 p_objectInformation.transform.localPosition = localPosition;
	}
	}
	
	override public void Prepare()
	{
	}
	
	override public IEnumerator Go()
	{
	// Coming back from the workbench, the objects built earlier are reused, so loading and the
	// platform spinner are skipped.
	if (p_mainFrm.p_scenePrev != p_mainFrm.p_sceneWorkbench)
	{
	if (Application.platform == RuntimePlatform.IPhonePlayer)
	{
	InternalAPI.iOSShowSpinner(true);
	// Gives the iOS spinner a frame to appear before the blocking load runs.
	yield return new WaitForSeconds(0.3f);
	}
	this.LoadScene();
	if (Application.platform == RuntimePlatform.IPhonePlayer)
	{
	InternalAPI.iOSShowSpinner(false);
	}
	else if (Application.platform == RuntimePlatform.Android)
	{
	EtceteraAndroid.hideProgressDialog();
	}
	}
	yield return new WaitForSeconds(0.3f);
	if (p_mainFrm.p_scenePrev == p_mainFrm.p_sceneWorkbench)
	{
	// Content data is dropped only after the return from the workbench, after the 0.3 s wait.
	p_mainFrm.p_content.Drop();
	}
	this.FadeIO(PL_SCENE.INFORMATION);
	this.StartCoroutine_Auto(base.Go());
	}
	
	override public void Drop()
	{
	this.DropScene();
	base.Drop();
	}
	
	/// <summary>
	/// Sets p_timeButtonEnabled and starts the alpha animations for entering this screen, or for
	/// leaving it toward SHOWROOM, COLLECTION or WORKBENCH. Fade times come from p_timeFadeIn and
	/// p_timeFadeOut, set in Start.
	/// </summary>
	virtual public void FadeIO(PL_SCENE scene)
	{
	int i;
	PLObjRef objRef = null;
	PLObjRef ref3 = null;
	PLContent content = p_mainFrm.p_content;
	UnityScript.Lang.Array listRunner = content.p_listRunner;
	PLRunner selectedRunner = content.p_selectedRunner;
	object obj2 = null;
	GameObject item = null;
	if (scene == PL_SCENE.INFORMATION)
	{
	if (p_mainFrm.p_scenePrev == p_mainFrm.p_sceneCollection)
	{
	if (p_gotoWorkbench == true)
	{
	// Arriving from the collection in workbench mode uses a staged reveal. For example, INFO
	// starts at 1.3 s and runs 0.8 s, and RESTART starts at 1.6 s, so buttons wait 2.5 s.
	p_timeButtonEnabled = 2.5f;
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.GRAY_LAYER], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.GOAL], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	for (i = 0; i < 3; i++)
	{
	item = p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1 + i];
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, 1.7f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.STICKER], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0.8f, 1.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.ILLUST_BOARD], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0.9f, 0.5f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.INFO], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 1.3f, 0.8f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.RESTART], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 1.6f, 0.8f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	for (i = 0; i < content.p_countOfRunner; i++)
	{
	item = p_objects[i + (int)INFORMATION_COMPONENT.RUNNER01];
	// Unselected runners fade in at 0.6 grey and the selected one fades to full white; the
	// continue has no effect as the last statement.
	if (i != p_selectedRunnerIndex)
	{
	p_mainFrm.StartAnimationObject(item, new Color(0.6f, 0.6f, 0.6f, 0f), new Color(0.6f, 0.6f, 0.6f, 1f), 0.3f, 0.6f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	else
	{
	p_mainFrm.StartAnimationObject(item, new Color(0.6f, 0.6f, 0.6f, 0f), Color.white, 0.3f, 0.6f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	continue;
	}
	}
	}
	else
	{
	p_timeButtonEnabled = p_timeFadeIn;
	for (i = 0; i < (int)INFORMATION_COMPONENT.COUNT; i++)
	{
	item = p_objects[i];
	if (i == (int)INFORMATION_COMPONENT.INSTRUCTIONB1)
	{
	// INSTRUCTIONB1 is hidden at once, because p_onSwitch0 starts true and the A panel is the one
	// shown.
	item.renderer.material.color = new Color(1f, 1f, 1f, 0f);
	}
	else
	{
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	continue;
	}
	}
	}
	}
	else if (p_mainFrm.p_scenePrev == p_mainFrm.p_sceneWorkbench)
	{
	p_timeButtonEnabled = p_timeFadeIn + 0.1f;
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.GRAY_LAYER], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.GOAL], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.STICKER], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.ILLUST_BOARD], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.INFO], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.RESTART], new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	for (i = 0; i < content.p_countOfRunner; i++)
	{
	item = p_objects[i + (int)INFORMATION_COMPONENT.RUNNER01];
	// From the workbench, runners appear grey at once without fading. The selected one is then
	// turned white by SwitchOnRunner below.
	item.renderer.material.color = new Color(0.6f, 0.6f, 0.6f, 1f);
	}
	}
	else
	{
	p_timeButtonEnabled = p_timeFadeIn;
	for (i = 0; i < (int)INFORMATION_COMPONENT.COUNT; i++)
	{
	item = p_objects[i];
	if (i == (int)INFORMATION_COMPONENT.INSTRUCTIONB1)
	{
	item.renderer.material.color = new Color(1f, 1f, 1f, 0f);
	}
	else
	{
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	continue;
	}
	}
	}
	if (p_mainFrm.p_scenePrev == p_mainFrm.p_sceneWorkbench)
	{
	int idx = p_selectedRunnerIndex;
	// Clearing the index first keeps SwitchOnRunner from greying a previous runner. In immediate
	// mode the coroutine has no yield, so Unity runs it to the end inside StartCoroutine, and
	// p_selectedRunnerIndex is already idx on the next check.
	p_selectedRunnerIndex = -1;
	this.StartCoroutine_Auto(this.SwitchOnRunner(idx, true));
	if (p_onSwitch0 == true)
	{
	if (p_selectedRunnerIndex >= 0)
	{
	for (i = 0; i < 3; i++)
	{
	item = p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1 + i];
	if (p_selectedRunnerIndex < content.p_countOfRunnerDefault)
	{
	// The SUBCOLOR animation fades the runner-specific subtexture, which exists only for runners
	// below p_countOfRunnerDefault; the NONE animation fades the base panel.
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn * 0.5f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SUBCOLOR);
	}
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	}
	else
	{
	for (i = 0; i < 3; i++)
	{
	item = p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1 + i];
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	}
	}
	else
	{
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONB1], new Color(1f, 1f, 1f, 0f), Color.white, 0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	}
	}
	else if (scene == PL_SCENE.SHOWROOM)
	{
	// Leaving for the showroom hides everything except the instruction panels, which are handled
	// below by their current visibility.
	p_timeButtonEnabled = 0f;
	for (i = 0; i < (int)INFORMATION_COMPONENT.COUNT; i++)
	{
	if (i == (int)INFORMATION_COMPONENT.INSTRUCTIONB1)
	{
	continue;
	}
	if ((i >= (int)INFORMATION_COMPONENT.INSTRUCTIONA1) && (i <= (int)INFORMATION_COMPONENT.INSTRUCTIONA3))
	{
	continue;
	}
	p_mainFrm.StartAnimationObject(p_objects[i], new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	item = p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONB1];
	// An alpha above 0.9 is taken as "visible". Only the visible panel, B or A, is faded out, and
	// for A the subtexture blend is faded only if it is also showing.
	if (item.renderer.material.color.a > 0.9f)
	{
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	else
	{
	for (i = 0; i < 3; i++)
	{
	item = p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1 + i];
	Color color = item.renderer.material.GetColor("_BlendColor");
	if (color.a > 0.9f)
	{
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SUBCOLOR);
	}
	if (item.renderer.material.color.a > 0.9f)
	{
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	continue;
	}
	}
	}
	}
	else
	{
	// Any other target, collection or workbench, fades out the visible instruction panel, then the
	// shared components, then the runners.
	p_timeButtonEnabled = 0f;
	if (p_onSwitch0 == true)
	{
	if (p_selectedRunnerIndex >= 0)
	{
	for (i = 0; i < 3; i++)
	{
	item = p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1 + i];
	if (p_selectedRunnerIndex < content.p_countOfRunnerDefault)
	{
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut * 0.5f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SUBCOLOR);
	}
	// The base panel fade starts after the subcolor fade. For example, with p_timeFadeOut at 0.4,
	// the subtexture fades over 0-0.2 s and the panel over 0.2-0.4 s.
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), p_timeFadeOut * 0.5f, p_timeFadeOut * 0.5f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	}
	else
	{
	for (i = 0; i < 3; i++)
	{
	item = p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1 + i];
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	}
	}
	else
	{
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONB1], new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.GRAY_LAYER], new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.GOAL], new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.STICKER], new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.ILLUST_BOARD], new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.INFO], new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.RESTART], new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	if (p_gotoWorkbench == true)
	{
	for (i = 0; i < content.p_countOfRunner; i++)
	{
	// When heading to the workbench, the selected runner is left visible. Every other runner, or
	// all runners for any other target, fades from its current colour to alpha 0.
	if ((i != p_selectedRunnerIndex) || (scene != PL_SCENE.WORKBENCH))
	{
	item = p_objects[i + (int)INFORMATION_COMPONENT.RUNNER01];
	Color color = item.renderer.material.color;
	p_mainFrm.StartAnimationObject(item, color, new Color(color.r, color.g, color.b, 0f), 0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	}
	}
	else
	{
	for (i = 0; i < content.p_countOfRunner; i++)
	{
	Color color = p_objects[i + (int)INFORMATION_COMPONENT.RUNNER01].renderer.material.color;
	// In model mode, runner alphas are zeroed at once without animation.
	color.a = 0;
	p_objects[i + (int)INFORMATION_COMPONENT.RUNNER01].renderer.material.color = color;
	}
	}
	}
	}

	/// <summary>
	/// Handles taps only while both flags allow it. It always returns the zero PL_EVENT value,
	/// whatever was tapped.
	/// </summary>
	override public PLScene.PL_EVENT UpdateTouchEvent()
	{
	if (p_enableUpdate && p_enableTouch)
	{
	int i;
	GameObject item = null;
	Color white;
	Color color2;
	PLContent content = p_mainFrm.p_content;
	switch (base.UpdateTouchEvent())
	{
	case PLScene.PL_EVENT.TOUCH:
	// Instruction toggling unlocks 1.7 s into the scene, matching the staged fade of the A panels.
	if (p_mainFrm.p_timeScene > 1.7f)
	{
	for (i = 0; i < 3; i++)
	{
	item = p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1 + i];
	if (p_mainFrm.PLButton(item, p_touchPoint, false))
	{
	// Breaking leaves i below 3 when one of the A panels was hit. A tap on either panel set
	// toggles which one is shown.
	break;
	}
	}
	if ((i < 3) || p_mainFrm.PLButton(p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONB1], p_touchPoint))
	{
	this.ShowInstruction();
	}
	}
	if (p_mainFrm.p_timeScene > 0.9f)
	{
	if (p_gotoWorkbench == true)
	{
	for (i = 0; i < content.p_countOfRunner; i++)
	{
	if (p_mainFrm.PLButton(p_objects[i + (int)INFORMATION_COMPONENT.RUNNER01], p_touchPoint))
	{
	// A second tap on the selected runner enters the workbench; a tap on another runner only
	// selects it.
	if (p_selectedRunnerIndex == i)
	{
	this.StartCoroutine_Auto(this.GotoScene(PL_SCENE.WORKBENCH));
	}
	else
	{
	this.StartCoroutine_Auto(this.SwitchOnRunner(i, false));
	}
	}
	}
	}
	else if (p_mainFrm.PLButton(p_objects[(int)INFORMATION_COMPONENT.RUNNER01], p_touchPoint))
	{
	this.FadeIO(PL_SCENE.SHOWROOM);
	p_mainFrm.IntoScene("PLSceneShowroom");
	}
	}
	item = p_objects[(int)INFORMATION_COMPONENT.RESTART];
	Material material = item.renderer.material;
	// Restart reacts only when its button is mostly visible and shows the enabled texture.
	// Switching to p_texRestart[1] at once blocks repeat taps until RestartContent restores or
	// replaces it.
	if (((material.color.a > 0.5f) && (material.mainTexture == p_texRestart[0])) && p_mainFrm.PLButton(item, p_touchPoint))
	{
	item.renderer.material.mainTexture = p_texRestart[1];
	this.StartCoroutine_Auto(this.RestartContent());
	}
	break;
	
	default:
	return 0;
	}
	return 0;
	}
	return 0;
	}
	
	/// <summary>
	/// Points each visible runner slot at a shortcut image. A saved PNG in persistent storage is
	/// used first, or a relative path in the editor; otherwise built-in textures are used. With
	/// reset true, the saved files for the current mode are deleted first, so the built-in images
	/// are used.
	/// </summary>
	virtual public void MakeShortcut(bool reset)
	{
	PLContent content = p_mainFrm.p_content;
	Texture2D texShortcut = null;
	string filePrefix = null;
	if (Application.isEditor)
	{
	filePrefix = content.p_name;
	}
	else
	{
	filePrefix = Application.persistentDataPath + "/" + content.p_name;
	}
	if (reset == true)
	{
	if (!p_gotoWorkbench)
	{
	try
	{
	// A failed delete is ignored; the File.Exists check below then decides which texture is used.
	File.Delete(filePrefix + "_Model.png");
	}
	catch (Exception)
	{
	}
	}
	else
	{
	for (int j = 0; j < content.p_countOfRunner; j++)
	{
	try
	{
	// Saved runner files are numbered from zero, so runner 0 reads "<name>_Runner00.png".
	File.Delete(filePrefix + "_Runner" + j.ToString("d2") + ".png");
	}
	catch (Exception)
	{
	}
	}
	}
	}
	string path;
	if (p_gotoWorkbench == false)
	{
	path = filePrefix + "_Model.png";
	if (File.Exists(path) == true)
	{
	// The 256x256 size is a placeholder: LoadImage replaces the size and contents with those of
	// the decoded PNG.
	texShortcut = new Texture2D(0x100, 0x100);
	texShortcut.LoadImage(File.ReadAllBytes(path));
	}
	else
	{
	texShortcut = (Texture2D)Resources.Load("UI/Information/default", typeof(Texture2D));
	}
	p_objects[(int)INFORMATION_COMPONENT.RUNNER01].renderer.material.mainTexture = texShortcut;
	}
	else
	{
	Texture2D texDefault = (Texture2D)Resources.Load("UI/Information/default", typeof(Texture2D));
	for (int i = 0; i < content.p_countOfRunner; i++)
	{
	string fileName = "_Runner" + i.ToString("d2") + ".png";
	path = filePrefix + fileName;
	if (!File.Exists(path))
	{
	// With no saved file, the content's own shortcutNN texture is used, also numbered from zero,
	// and the generic default is used if the content has none.
	texShortcut = (Texture2D)Resources.Load("Contents/" + content.p_name + "/shortcut" + i.ToString("d2"), typeof(Texture2D));
	if (texShortcut == null)
	{
	texShortcut = texDefault;
	}
	}
	else
	{
	texShortcut = new Texture2D(0x100, 0x100);
	texShortcut.LoadImage(File.ReadAllBytes(path));
	}
	p_objects[i + (int)INFORMATION_COMPONENT.RUNNER01].renderer.material.mainTexture = texShortcut;
	}
	}
	}
	
	/// <summary>
	/// Asks for confirmation and, on OK, switches to workbench mode with fresh runner shortcuts. It
	/// disables restart, clears progress and the saved assembly, and saves. On any other answer,
	/// the button returns to its enabled texture.
	/// </summary>
	virtual public IEnumerator RestartContent()
	{
	yield return this.StartCoroutine_Auto(p_mainFrm.RequestPopup(PL_POPUP.RESTARTCONTENT));
	if (p_mainFrm.p_popupAnswer == PL_POPUP.OK)
	{
	p_enableTouch = false;
	GameObject r = null;
	PLContent content = p_mainFrm.p_content;
	// Only the model slot is visible in model mode, so one slot is faded; in workbench mode every
	// runner slot is faded.
	int outCount = 1;
	if (p_gotoWorkbench == true)
	{
	outCount = content.p_countOfRunner;
	}
	for (int i = 0; i < outCount; i++)
	{
	p_mainFrm.StartAnimationObject(p_objects[i + (int)INFORMATION_COMPONENT.RUNNER01], 1f, 0f, i * 0.05f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.ALPHAONLY);
	}
	// Each fade starts 0.05 s after the previous one and lasts 0.3 s. With 4 runners the last one
	// ends at 0.15 + 0.3 = 0.45 s, which is the wait here.
	yield return new WaitForSeconds(((outCount - 1) * 0.05f) + 0.3f);
	for (int j = (int)INFORMATION_COMPONENT.RUNNER01; j < ((int)INFORMATION_COMPONENT.RUNNER01 + outCount); j++)
	{
	p_objects[j].layer = 0;
	}
	p_gotoWorkbench = true;
	// The flag is set before MakeShortcut so it deletes and reloads runner files, not the model
	// file. It still uses the old runner count, which is reset to the default on the next line.
	this.MakeShortcut(true);
	content.p_countOfRunner = content.p_countOfRunnerDefault;
	int layerUI = LayerMask.NameToLayer("UI");
	for (int k = 0; k < content.p_countOfRunner; k++)
	{
	r = p_objects[k + (int)INFORMATION_COMPONENT.RUNNER01];
	r.layer = layerUI;
	// Each runner restarts from transparent grey, and the selected one fades to white, as in the
	// entry animation.
	r.renderer.material.color = new Color(0.6f, 0.6f, 0.6f, 0f);
	if (k != p_selectedRunnerIndex)
	{
	p_mainFrm.StartAnimationObject(r, new Color(0.6f, 0.6f, 0.6f, 0f), new Color(0.6f, 0.6f, 0.6f, 1f), 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	else
	{
	p_mainFrm.StartAnimationObject(r, new Color(0.6f, 0.6f, 0.6f, 0f), Color.white, 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	}
	yield return new WaitForSeconds(0.3f);
	r = p_objects[(int)INFORMATION_COMPONENT.RESTART];
	Material mat = r.renderer.material;
	mat.mainTexture = p_texRestart[2];
	Color color = mat.color;
	color.a = 0;
	mat.color = color;
	// The restart button fades back in showing the disabled texture, so the tap check in
	// UpdateTouchEvent no longer accepts it.
	p_mainFrm.StartAnimationObject(r, 0f, 1f, 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.ALPHAONLY);
	yield return new WaitForSeconds(0.3f);
	p_enableTouch = true;
	p_gotoWorkbench = true;
	content.p_progress = false;
	content.DeleteAssemble();
	p_mainFrm.SaveData(true, false);
	}
	else
	{
	p_objects[(int)INFORMATION_COMPONENT.RESTART].renderer.material.mainTexture = p_texRestart[0];
	}
	}
	
	/// <summary>
	/// Makes runner idx the selected one: it turns white and the previously selected runner returns
	/// to 0.6 grey, at once or over 0.3 s. The A panels' subtexture is updated for the new runner.
	/// Only the non-immediate path can yield, so immediate calls finish inside StartCoroutine.
	/// </summary>
	virtual public IEnumerator SwitchOnRunner(int idx, bool immediate)
	{
	GameObject runnerUI = p_objects[idx + (int)INFORMATION_COMPONENT.RUNNER01];
	if (immediate == true)
	{
	p_mainFrm.SetMaterialColorRecursively(runnerUI, Color.white);
	}
	else
	{
	p_mainFrm.StartAnimationObject(runnerUI, runnerUI.renderer.material.color, Color.white, 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	if (p_selectedRunnerIndex != -1)
	{
	runnerUI = p_objects[p_selectedRunnerIndex + (int)INFORMATION_COMPONENT.RUNNER01];
	if (immediate == true)
	{
	p_mainFrm.SetMaterialColorRecursively(runnerUI, new Color(0.6f, 0.6f, 0.6f, 1f));
	}
	else
	{
	p_mainFrm.StartAnimationObject(runnerUI, runnerUI.renderer.material.color, new Color(0.6f, 0.6f, 0.6f, 1f), 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	}
	for (int i = 0; i < 3; i++)
	{
	GameObject item = p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1 + i];
	Material material = item.renderer.material;
	if (idx < p_mainFrm.p_content.p_countOfRunnerDefault)
	{
	// Runners below the default count have their own instruction texture at slot 2 + idx. For
	// example, runner 0 uses slot 2, which holds index01.
	material.SetTexture("_SubTex", p_texInstruction[2 + idx] as Texture2D);
	// The new subtexture is faded in only while the A panel is the one shown.
	if (p_onSwitch0 == true)
	{
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SUBCOLOR);
	}
	continue;
	}
	if (immediate == true)
	{
	material.SetTexture("_SubTex", null);
	// Extra runners have no instruction texture: immediate mode clears it and makes the blend
	// transparent at once.
	material.SetColor("_BlendColor", new Color(1f, 1f, 1f, 0f));
	continue;
	}
	if (material.GetTexture("_SubTex") != null)
	{
	p_mainFrm.StartAnimationObject(item, new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SUBCOLOR);
	// The wait sits inside the loop, so the three panels are cleared one after another, 0.1 s
	// apart, before the new index is stored.
	yield return new WaitForSeconds(0.1f);
	material.SetTexture("_SubTex", null);
	continue;
	}
	}
	p_selectedRunnerIndex = idx;
	// Selecting a runner while panel B is shown switches back to the A panels.
	if (p_onSwitch0 != true)
	{
	this.ShowInstruction();
	}
	}
	
	virtual public void ShowInstruction()
	{
	// Toggles between the A and B instruction panels.
	this.ShowInstruction(!p_onSwitch0);
	}
	
	virtual public void ShowInstruction(bool onSwitch)
	{
	// A true value fades the A panels, and the subtexture for a default runner, from alpha 0 to 1
	// while B fades from 1 to 0. A false value runs both fades in reverse, all over 0.2 s.
	p_onSwitch0 = onSwitch;
	GameObject item = null;
	Color w1 = new Color(1f, 1f, 1f, 1f);
	Color w2 = new Color(1f, 1f, 1f, 0f);
	Color w3 = new Color(1f, 1f, 1f, 0f);
	Color w4 = new Color(1f, 1f, 1f, 1f);
	if (p_onSwitch0 == true)
	{
	w1.a = w4.a = 0f;
	w2.a = w3.a = 1f;
	}
	PLContent content = p_mainFrm.p_content;
	for (int i = 0; i < 3; i++)
	{
	item = p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONA1 + i];
	p_mainFrm.StartAnimationObject(item, w1, w2, 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	if ((p_selectedRunnerIndex >= 0) && (p_selectedRunnerIndex < content.p_countOfRunnerDefault))
	{
	p_mainFrm.StartAnimationObject(item, w1, w2, 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SUBCOLOR);
	}
	}
	p_mainFrm.StartAnimationObject(p_objects[(int)INFORMATION_COMPONENT.INSTRUCTIONB1], w3, w4, 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	}
	
	override public void UpdateGUI()
	{
	if (p_enableUpdate)
	{
	GameObject r = null;
	PLContent content = p_mainFrm.p_content;
	// All three buttons share one alpha that fades in over p_timeFadeIn from the scene start.
	float alpha = p_mainFrm.UI_SetFadeIO(p_mainFrm.p_timeScene, 0f, p_timeFadeIn, null, true);
	Color col = new Color(1f, 1f, 1f, alpha);
	if (p_mainFrm.UI_Button(15f, 14f, p_mainFrm.p_texCollection[0], p_mainFrm.p_texCollection[1], col))
	{
	this.FadeIO(PL_SCENE.COLLECTION);
	p_mainFrm.IntoScene("PLSceneCollection");
	}
	Color c1 = col;
	Color c2 = col;
	if (p_gotoWorkbench != true)
	{
	// The workbench button is drawn at 30% alpha in model mode, and the showroom button while
	// assembly is incomplete.
	c1.a *= 0.3f;
	}
	if (content.p_completeAssemble != true)
	{
	c2.a *= 0.3f;
	}
	if (p_mainFrm.UI_Button(77f, 13f, p_mainFrm.p_texWorkbench[0], p_mainFrm.p_texWorkbench[1], c1))
	{
	content = p_mainFrm.p_content;
	if (p_selectedRunnerIndex == -1)
	{
	// With no runner selected, runner 0 is selected. When 0 is below p_countOfRunnerDefault, that
	// coroutine ends without yielding, so p_selectedRunnerIndex is 0 before the next line reads
	// it.
	this.StartCoroutine_Auto(this.SwitchOnRunner(0, false));
	}
	r = p_objects[p_selectedRunnerIndex + (int)INFORMATION_COMPONENT.RUNNER01];
	p_mainFrm.StartAnimationObject(r, r.renderer.material.color, Color.white, 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
	this.StartCoroutine_Auto(this.GotoScene(PL_SCENE.WORKBENCH));
	}
	if (p_mainFrm.UI_Button(141f, 10f, p_mainFrm.p_texShowroom[0], p_mainFrm.p_texShowroom[1], c2))
	{
	this.FadeIO(PL_SCENE.SHOWROOM);
	p_mainFrm.IntoScene("PLSceneShowroom");
	}
	}
	}
	
	/// <summary>
	/// Touch is blocked for the whole transition. Only WORKBENCH does any loading, and it needs a
	/// valid p_selectedRunnerIndex to pick the runner from p_listRunner.
	/// </summary>
	virtual public IEnumerator GotoScene(PL_SCENE scene)
	{
	p_enableTouch = false;
	PLContent content = p_mainFrm.p_content;
	if (scene == PL_SCENE.WORKBENCH)
	{
	if (Application.platform == RuntimePlatform.IPhonePlayer)
	{
	InternalAPI.iOSShowSpinner(true);
	// Gives the iOS spinner a frame to appear before the workbench loads.
	yield return new WaitForSeconds(0.3f);
	}
	// The workbench receives the content before loading, and the selected runner is set after
	// loading, before this screen fades out and the scene changes.
	p_mainFrm.p_sceneWorkbench.p_content = content;
	p_mainFrm.p_sceneWorkbench.LoadScene();
	content.p_selectedRunner = (PLRunner)content.p_listRunner[p_selectedRunnerIndex];
	this.FadeIO(PL_SCENE.WORKBENCH);
	p_mainFrm.IntoScene("PLSceneWorkbench");
	}
	p_enableTouch = true;
	}
}
