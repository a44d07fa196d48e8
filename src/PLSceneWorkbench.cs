/*
 * Runs a workbench scene: setup data, loading and clean-up of its UI objects, runner camera
 * binding, the top-bar GUI and leaving for other scenes. Start builds fixed layout tables:
 * part-position sets keyed by part count and six tray screen positions. LoadScene creates the
 * information frame, textures, lever, slot cursor and sound clips, each guarded by a null check so
 * a later call reuses what exists; DropScene destroys or releases them and expects LoadScene to
 * have run. Prepare must run before Go: it takes the content from the main frame, calls LoadScene,
 * shows only the selected runner and places the runner camera. Go, UpdateGUI and GotoScene share
 * p_status as bit flags: Go turns on VIEWRUNNER and VIEWENABLE, UpdateGUI offers buttons only
 * while VIEWENABLE is set, and GotoScene clears it before switching scene.
 */
using UnityEngine;
using System.Collections;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public partial class PLSceneWorkbench : PLScene
{
    public static Color s_colorWeak = new Color (1.0f, 0.5f, 0.5f, 1.0f);
    public static Color[] s_colorStrong = new Color[] { 
        new Color( 0.5f, 0.7f, 1.0f, 1.0f),
        new Color( 0.7f, 1.0f, 0.5f, 1.0f),
        new Color( 1.0f, 0.6f, 1.0f, 1.0f),
        new Color( 0.0f, 1.0f, 0.0f, 1.0f)
    };
    /// <summary>
    /// Same RGB as s_colorStrong[0] but with zero alpha; LoadScene gives it to the drag point so
    /// that object starts fully transparent.
    /// </summary>
    public static Color s_colorStrongTrans = new Color( 0.5f, 0.7f, 1.0f, 0.0f);
    /// <summary>
    /// Six, the same as the number of tray positions Start builds.
    /// </summary>
    public static int MAXSLOT_INSCREEN = 6;
    
    /// <summary>
    /// Used as bit flags: combined with |=, removed with &amp;= ~, tested with &amp; against zero.
    /// </summary>
    public PL_WORKBENCHSTATUS p_status = PL_WORKBENCHSTATUS.NONE;
    
    Texture p_texWorkbenchBackground = null;
    Texture[] p_texAssemPointNormal = null;
    Texture[] p_texAssemPointDrag = null;
    Texture p_texAssemPointSelected = null;
    Texture p_texAssemLine = null;
    
    /// <summary>
    /// Six screen positions built in Start, indexes 0–2 on one row and 3–5 on another.
    /// </summary>
    public Array p_trayPosition = null;
    Vector3 p_camPosSlotDefault = Vector3.zero;
    float p_spinRunner = 0;
    Rect p_camViewRect;
    /// <summary>
    /// Nine Vector2 arrays pushed by Start in falling part count, so the layout for n parts sits at
    /// index 9 - n.
    /// </summary>
    public Array p_partPos = null;
    
    public PLContent p_content = null;
    public int p_selectedRunnerIndex;

    Vector3 p_extentsOfPoint2D = Vector3.zero;
    GameObject p_objAssemPointDrag = null;

    GameObject p_objLeverBody = null;
    GameObject p_objLeverSwitch = null;
    Vector3 p_posLeverDefault = Vector3.zero;
    /// <summary>
    /// Lever travel limits; LoadScene sets them to 1.1 and -1.1.
    /// </summary>
    float p_leverHigh;
    float p_leverLow;
    
    public GameObject p_objSlotCursor = null;
    
    public Array p_listSoundclip = null;
    
    public GameObject p_objectInformation = null; // information が作ったゲームオブジェクトの参照値を格納
    /// <summary>
    /// One object per INFORMATION_COMPONENT value, found by name under p_objectInformation in
    /// LoadScene.
    /// </summary>
    public GameObject[] p_objects;
    /// <summary>
    /// Read in Prepare with the selected runner's index and cast to Vector3, so it needs an entry
    /// for every runner index in use.
    /// </summary>
    public Array p_camRunnerPositionDefault;
    public float saveCamOrthoSize = PLScene.s_camOrthoSizeMax;
    public Vector3 saveCamPosition;
    float p_levelRatio;

    /// <summary>
    /// Calls First before the resets. Nulling the cached fields makes the null guards in LoadScene
    /// build those objects again.
    /// </summary>
    virtual public void Start()
    {
        First();
        
        // init value in new game
        p_status            = PL_WORKBENCHSTATUS.NONE;
        p_texWorkbenchBackground = null;
        p_texAssemPointNormal = null;
        p_texAssemPointSelected  = null;
        p_texAssemLine      = null;
        p_trayPosition      = null;
        p_camPosSlotDefault = Vector3.zero;
        p_spinRunner        = 0;
        p_partPos           = null;
        p_content = null;
        p_extentsOfPoint2D  = Vector3.zero;
        p_objAssemPointDrag        = null;
        p_objLeverBody = null;
        p_objLeverSwitch = null;
        p_posLeverDefault    = Vector3.zero;
        
        // These fade times feed the opening wait in Go and the fade alpha in UpdateGUI.
        p_timeFadeIn = 0.8f;
        p_timeFadeOut = 0.8f;
        
        // part positions, by count of parts
        Vector2[] parts9 = new Vector2[]{
            new Vector2(0.5f, 0.5f), new Vector2(0.33f, 0.5f), new Vector2(0.33f, 0.33f),
            new Vector2(0.33f, 0.33f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.66f),
            new Vector2(0.5f, 0.5f), new Vector2(0.33f, 0.5f), new Vector2(0.5f, 0.5f)
        };
        Vector2[] parts8 = new Vector2[]{
            new Vector2(0.66f, 0.5f), new Vector2(0.66f, 0.33f), new Vector2(0.66f, 0.33f),
            new Vector2(0.75f, 0.5f), new Vector2(0.5f, 0.33f), new Vector2(0.66f, 0.75f),
            new Vector2(0.66f, 0.5f), new Vector2(0.75f, 0.5f)
        };
        Vector2[] parts7 = new Vector2[]{
            new Vector2(0.5f, 0.66f), new Vector2(0.33f, 0.66f), new Vector2(0.25f, 0.5f),
            new Vector2(0.25f, 0.66f), new Vector2(0.33f, 0.25f), new Vector2(0.25f, 0.75f),
            new Vector2(0.25f, 0.5f)
        };
        Vector2[] parts6 = new Vector2[]{
            new Vector2(0.66f, 0.66f), new Vector2(0.5f, 0.75f), new Vector2(0.25f, 0.33f),
            new Vector2(0.33f, 0.75f), new Vector2(0.75f, 0.5f), new Vector2(0.25f, 0.75f)
        };
        Vector2[] parts5 = new Vector2[]{
            new Vector2(0.5f, 0.25f), new Vector2(0.75f, 0.66f), new Vector2(0.25f, 0.5f),
            new Vector2(0.75f, 0.75f), new Vector2(0.5f, 0.75f)
        };
        Vector2[] parts4 = new Vector2[]{
            new Vector2(0.75f, 0.33f), new Vector2(0.75f, 0.5f), new Vector2(0.25f, 0.25f),
            new Vector2(0.75f, 0.75f)
        };
        Vector2[] parts3 = new Vector2[]{
            new Vector2(0.66f, 0.25f), new Vector2(0.5f, 0.25f), new Vector2(0.25f, 0.25f)
        };
        Vector2[] parts2 = new Vector2[]{
            new Vector2(0.75f, 0.25f), new Vector2(0.5f, 0.25f)
        };
        Vector2[] parts1 = new Vector2[]{
            new Vector2(0.75f, 0.25f)
        };
        // Order matters: parts9 is index 0 and parts1 index 8. Example: a three-part layout is
        // read from index 9 - 3 = 6, which is parts3.
        p_partPos = new Array();
        p_partPos.Push( parts9 );
        p_partPos.Push( parts8 );
        p_partPos.Push( parts7 );
        p_partPos.Push( parts6 );
        p_partPos.Push( parts5 );
        p_partPos.Push( parts4 );
        p_partPos.Push( parts3 );
        p_partPos.Push( parts2 );
        p_partPos.Push( parts1 );
        
        // tray positions
        int height = MainFrm.s_deviceHeight;
        // Each y is given as device height minus an offset of 254 or 506 to set the row. Columns
        // sit at x 246, 423 and 600, 177 pixels apart.
        Vector3[] trayPos = new Vector3[6];
        trayPos[0] = p_mainFrm.UI_Vector2OriginToScreen( 246, height - 254);
        trayPos[1] = p_mainFrm.UI_Vector2OriginToScreen( 423, height - 254);
        trayPos[2] = p_mainFrm.UI_Vector2OriginToScreen( 600, height - 254);
        trayPos[3] = p_mainFrm.UI_Vector2OriginToScreen( 246, height - 506);
        trayPos[4] = p_mainFrm.UI_Vector2OriginToScreen( 423, height - 506);
        trayPos[5] = p_mainFrm.UI_Vector2OriginToScreen( 600, height - 506);
        // The cast selects the enumerable constructor, so each of the six vectors becomes its own
        // element.
        p_trayPosition = new Array( (IEnumerable)trayPos );
    }
    /// <summary>
    /// Every block is guarded by a null check, so a repeat call only rebuilds what is missing. It
    /// then always refreshes runner visibility and the selected index. p_content must be set first,
    /// because the visibility step reads p_content.p_countOfRunner.
    /// </summary>
    public virtual void LoadScene()
    {
        // Paired by index with names: entry i gives the material for the object named names[i].
        // Both arrays are read at each index below INFORMATION_COMPONENT.COUNT, so they must hold
        // at least that many entries in the enum's order.
        int[] materials = new int[]{
             8,   // sticker
             3,   // slot
             3,   // info
             10,  // goal
             7,   // instruction03
             6,   // instruction02
             5,   // instruction01
             1,   // background
             9,
             9,
             9,
             9,
             9,
             9,
             9,
             9,
             9,
             9,
             9,
             9,
             3,   // gray_layer
             2,   // illust_board
             4    // instruction04
            };
        string[] names = new string[]{"sticker","slot","info","goal","instruction03","instruction02","instruction01","background","runner01","runner02","runner03","runner04","runner05","runner06","runner07","runner08","runner09","runner10","runner11","runner12","gray_layer","illust_board","instruction04"};
        
        // create information object
        if (p_objectInformation == null)
        {
            // The frame prefab is parented to the main camera and its local z is set to 6.656, so
            // it keeps a fixed depth in front of that camera.
            p_objectInformation = Instantiate(Resources.Load("UI/Information/frame", typeof(GameObject))) as GameObject;
            p_objectInformation.transform.parent = p_mainFrm.p_camMain.transform;
            float depth_info = 6.656f;
            Vector3 pos_info = p_objectInformation.transform.localPosition;
            pos_info.z = depth_info;
            p_objectInformation.transform.localPosition = pos_info;
        }
        
        // structure
        if (p_objects == null)
        {
            // Built only once. Each child is found by its name and given a new UI material before
            // it is stored.
            p_objects = new GameObject[(int)INFORMATION_COMPONENT.COUNT];
            for( int i=0; i<(int)INFORMATION_COMPONENT.COUNT; ++i){
                GameObject go = p_mainFrm.FindObjectByName( p_objectInformation, names[i]);
                go.renderer.material = p_mainFrm.GenerateUIMaterial(materials[i]);
                p_objects[i] = go;
            }    
        }
        
        // plane4
        if (p_texWorkbenchBackground == null)
            p_texWorkbenchBackground   = Resources.Load("UI/Workbench/bg", typeof(Texture2D)) as Texture2D;
        
        // plane5
        if (p_texAssemPointNormal == null)
        {
            // The three shapes are kept at indexes 0–2 of both the normal and drag arrays, so one
            // shape index picks its texture in either state. The selected texture loads the same
            // resource as normal index 0.
            p_texAssemPointNormal    = new Texture[3];
            p_texAssemPointNormal[0]  = Resources.Load("UI/Workbench/attach_dot_blue"    , typeof(Texture2D)) as Texture2D;
            p_texAssemPointNormal[1]  = Resources.Load("UI/Workbench/attach_hexagon_af"    , typeof(Texture2D)) as Texture2D;
            p_texAssemPointNormal[2]  = Resources.Load("UI/Workbench/attach_square_af"    , typeof(Texture2D)) as Texture2D;
            p_texAssemPointSelected   = Resources.Load("UI/Workbench/attach_dot_blue", typeof(Texture2D)) as Texture2D;
            p_texAssemLine           = Resources.Load("UI/Workbench/attach_line_blue"           , typeof(Texture2D)) as Texture2D;
            
            p_texAssemPointDrag    = new Texture[3];
            p_texAssemPointDrag[0]  = Resources.Load("UI/Workbench/attach_b_blue_big", typeof(Texture2D)) as Texture2D;
            p_texAssemPointDrag[1]  = Resources.Load("UI/Workbench/attach_hexagon_bf", typeof(Texture2D)) as Texture2D;
            p_texAssemPointDrag[2]  = Resources.Load("UI/Workbench/attach_square_bf", typeof(Texture2D)) as Texture2D;
            
            // X ratio Draggable point (Billboard object)
            p_objAssemPointDrag = p_mainFrm.CreatePlaneByRatioX("assemPointDrag",
                                                                 new Rect( 0, 0,
                                                                           70, 70),
                                                                 null,
                                                                 p_mainFrm.p_camBillboard,"Billboard",
                                                                 100,
                                                                 true
                                                                );
            p_objAssemPointDrag.renderer.material.color = s_colorStrongTrans;
        }
        
        // plane7
        if (p_objLeverBody == null)
        {
            // Every lever piece is placed on the runner UI camera with z set to s_depthLever minus
            // s_depthCamRunner. The lights and the switch are then parented to the body so they
            // move with it.
            Camera camera = p_mainFrm.p_camRunnerUI;
            
            Rect  rect   = new Rect(38, 351,
                                    86, 329);
            Texture texture = Resources.Load("UI/Workbench/slide3", typeof(Texture2D)) as Texture2D;
            
            p_objLeverBody = p_mainFrm.CreatePlane("LeverBody",
                                                    rect,
                                                    texture,
                                                    camera,
                                                    "WorkbenchUI",
                                                    100,false);
            Transform trans;
            float     depth;
            Vector3   v3_pos;
            trans = p_objLeverBody.transform;
            depth = PLScene.s_depthLever - PLScene.s_depthCamRunner;
            v3_pos = trans.position  ;
            v3_pos.z = depth;
            trans.position = v3_pos;
            
            texture = Resources.Load("UI/Workbench/lightup_blue", typeof(Texture2D)) as Texture2D;
            GameObject goLight = p_mainFrm.CreatePlane("lgtup_blue",
                                                        new Rect(68, 376,
                                                                 27, 26),
                                                        texture,
                                                        camera,
                                                        "WorkbenchUI",
                                                        101,false);
            depth = PLScene.s_depthLever - PLScene.s_depthCamRunner;
            v3_pos = goLight.transform.position  ;
            v3_pos.z = depth;
            goLight.transform.position = v3_pos;
            // Parenting after the world position is set keeps that position, so the child stays at
            // the computed depth.
            goLight.transform.parent = trans;
            
            texture = Resources.Load("UI/Workbench/lightup_red", typeof(Texture2D)) as Texture2D;
            goLight = p_mainFrm.CreatePlane("lgtup_red",
                                                        new Rect(68, 376,
                                                                 27, 26),
                                                        texture,
                                                        camera,
                                                        "WorkbenchUI",
                                                        102,false);
            depth = PLScene.s_depthLever - PLScene.s_depthCamRunner;
            v3_pos = goLight.transform.position  ;
            v3_pos.z = depth;
            goLight.transform.position = v3_pos;
            goLight.transform.parent = trans;
            // The red up-light starts at zero alpha while the blue one stays visible; both sit on
            // the same rectangle.
            Color c = goLight.renderer.material.color;
            c.a = 0;
            goLight.renderer.material.color = c;
            
            texture = Resources.Load("UI/Workbench/lightdown_blue", typeof(Texture2D)) as Texture2D;
            goLight = p_mainFrm.CreatePlane("lgtdn_blue",
                                                        new Rect(68, 625,
                                                                 27, 31),
                                                        texture,
                                                        camera,
                                                        "WorkbenchUI",
                                                        101,false);
            depth = PLScene.s_depthLever - PLScene.s_depthCamRunner;
            v3_pos = goLight.transform.position  ;
            v3_pos.z = depth;
            goLight.transform.position = v3_pos;
            goLight.transform.parent = trans;
            
            texture = Resources.Load("UI/Workbench/lever3", typeof(Texture2D)) as Texture2D;
            p_objLeverSwitch = p_mainFrm.CreatePlane("switch",
                                                        new Rect(48, 473,
                                                                 66, 83),
                                                        texture,
                                                        camera,
                                                        "WorkbenchUI",
                                                        103,false);
            depth = PLScene.s_depthLever - PLScene.s_depthCamRunner;
            v3_pos = p_objLeverSwitch.transform.position  ;
            v3_pos.z = depth;
            p_objLeverSwitch.transform.position = v3_pos;
            p_objLeverSwitch.transform.parent = trans;
            
            p_leverHigh = 1.1f;
            p_leverLow  = -p_leverHigh;
            // Shifts the body 2 units left in local x before recording the default, so
            // p_posLeverDefault already includes the shift.
            float offsetX = p_objLeverBody.transform.localPosition.x - 2.0f;
            Vector3 localpos = p_objLeverBody.transform.localPosition;
            localpos.x = offsetX;
            p_objLeverBody.transform.localPosition = localpos;
            p_posLeverDefault = p_objLeverBody.transform.localPosition;
        }
        
        // plane8
        if (p_listSoundclip == null)
        {
            // Eight clips pushed in order, so index i holds the clip named w0 followed by i + 1.
            p_listSoundclip = new Array();
            p_listSoundclip.Push( Resources.Load("Sounds/w01", typeof(AudioClip)) as AudioClip );
            p_listSoundclip.Push( Resources.Load("Sounds/w02", typeof(AudioClip)) as AudioClip );
            p_listSoundclip.Push( Resources.Load("Sounds/w03", typeof(AudioClip)) as AudioClip );
            p_listSoundclip.Push( Resources.Load("Sounds/w04", typeof(AudioClip)) as AudioClip );
            p_listSoundclip.Push( Resources.Load("Sounds/w05", typeof(AudioClip)) as AudioClip );
            p_listSoundclip.Push( Resources.Load("Sounds/w06", typeof(AudioClip)) as AudioClip );
            p_listSoundclip.Push( Resources.Load("Sounds/w07", typeof(AudioClip)) as AudioClip );
            p_listSoundclip.Push( Resources.Load("Sounds/w08", typeof(AudioClip)) as AudioClip );
        }

        // plane10 
        if (p_objSlotCursor == null)
        {
            Texture texture = Resources.Load("UI/Workbench/master_slot_cursor", typeof(Texture2D)) as Texture2D;
            // Slot cursor on the runner UI camera, pushed to the slot-shape depth and set to zero
            // alpha so it starts invisible.
            p_objSlotCursor = p_mainFrm.CreatePlaneByRatioX("SlotCursor",
                                                            new Rect(0, 0,
                                                                     135, 88),
                                                            texture,
                                                            p_mainFrm.p_camRunnerUI,"Slot",
                                                            202,false
                                                            );
            float depth = PLScene.s_depthSlotShape - PLScene.s_depthCamRunner;
            Vector3 pos = p_objSlotCursor.transform.localPosition;
            pos.z = depth;
            p_objSlotCursor.transform.localPosition = pos;
            int alpha = 0;
            Color c = p_objSlotCursor.renderer.material.color;
            c.a = alpha;
            p_objSlotCursor.renderer.material.color = c;
        }
        
        // Adding the runner count to RUNNER01 gives the first runner slot not in use. The loop
        // then moves every component from there up to index 19, plus the background, to layer 0.
        // All others go to the UI layer. Example: with 3 runners, RUNNER01 + 3 and every runner
        // entry after it, up to index 19, are hidden.
        INFORMATION_COMPONENT firstHiddenRunner = INFORMATION_COMPONENT.RUNNER01;
        firstHiddenRunner += p_content.p_countOfRunner;
        int layerUI = LayerMask.NameToLayer("UI");
        for( int i=0; i<(int)INFORMATION_COMPONENT.COUNT; ++i)
            if (( i == (int)INFORMATION_COMPONENT.BACKGROUND ) ||  // background
                ((firstHiddenRunner <= (INFORMATION_COMPONENT)i ) && ( i < 20 ))
               )
                p_objects[i].layer = 0; // hide       
            else
                p_objects[i].layer = layerUI;        
        
        // load assembles
        if (p_content.p_objectMaster == null)
            p_content.LoadAssembles();
        
        p_selectedRunnerIndex = 0; // view first
    }
    /// <summary>
    /// Must follow LoadScene: p_objects, both texture arrays and p_listSoundclip are indexed here
    /// with no null checks. Destroying the information frame also removes the child objects
    /// p_objects held. Destroying the lever body also removes the lights and switch parented to it.
    /// Textures and clips are only dereferenced, not destroyed.
    /// </summary>
    public virtual void DropScene()
    {
        DestroyImmediate( p_objectInformation );
        p_objectInformation = null;
        for( int i=0; i<p_objects.Length; ++i)
            p_objects[i] = null;
        p_objects = null;
        
        p_texAssemPointNormal[0]    = null;
        p_texAssemPointNormal[1]    = null;
        p_texAssemPointNormal[2]    = null;
        p_texAssemPointNormal    = null;
        p_texAssemPointDrag[0]    = null;
        p_texAssemPointDrag[1]    = null;
        p_texAssemPointDrag[2]    = null;
        p_texAssemPointDrag    = null;
        p_texAssemPointSelected = null;
        p_texAssemLine          = null;
        
        p_texWorkbenchBackground = null;
        
        DestroyImmediate(p_objAssemPointDrag);
        p_objAssemPointDrag = null;
        DestroyImmediate( p_objLeverBody );
        p_objLeverBody = null;
        
        DestroyImmediate(p_objSlotCursor);
        p_objSlotCursor = null;
        
        for( int i=0; i<p_listSoundclip.length; ++i)
            p_listSoundclip[i] = null;
        p_listSoundclip.Clear();
        p_listSoundclip = null;
    }
    
    /// <summary>
    /// Content is bound before LoadScene because LoadScene reads the runner count and master object
    /// from it. With no selection yet, the first runner in the list is chosen. Every other runner
    /// is set to zero alpha, so only the selected one shows.
    /// </summary>
    override public void Prepare()
    {
        // ================================
        // Bind Runner to Camera
        // ================================
        p_content = p_mainFrm.p_content;
        LoadScene();
        
        Array l = p_content.p_listRunner;
        if (p_content.p_selectedRunner == null)
            p_content.p_selectedRunner = l[ 0 ] as PLRunner;
        
        PLRunner selectedRunner = p_content.p_selectedRunner;
        for( int i=0; i<l.length; ++i)
        {
            PLRunner r = l[ i ] as PLRunner;
            if ( r == selectedRunner)
            {
                p_mainFrm.SetMaterialColorRecursively( r.@object, PLRunner.COLOR_COMMON );
            }
            else
            {
                p_mainFrm.SetMaterialAlphaRecursively( r.@object, 0 );
            }
        }
        // Everything under the master object goes to the Runner layer before the camera is placed.
        p_mainFrm.SetLayerRecursively( p_content.p_objectMaster, LayerMask.NameToLayer("Runner"));
        p_mainFrm.SetMaterialColorRecursively( selectedRunner.@object, PLRunner.COLOR_COMMON );

        Camera  cameraRunner = p_mainFrm.p_camRunner;
        
        // The runner and billboard cameras get the same orthographic size, 10.5.
        cameraRunner.orthographicSize = 10.5f;
        cameraRunner.transform.position = (Vector3)p_camRunnerPositionDefault[ selectedRunner.index ];
        cameraRunner.transform.rotation = Quaternion.identity;
        p_mainFrm.p_camBillboard.orthographicSize = 10.5f;
    }
    
    /// <summary>
    /// Clears any slot, part and detached-part selection before setting VIEWENABLE, so the buttons
    /// come on with nothing selected.
    /// </summary>
    override public IEnumerator Go()
    {
        p_spinRunner = 0;
        p_status = PL_WORKBENCHSTATUS.VIEWRUNNER;
        
        // cancel selected slots
        p_content.p_selectedSlot  = null;
        p_content.p_selectedParts = null;
        p_content.p_detachedPart  = null;
        
        p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
        
        // Hides the native loading indicator on iOS or Android; other platforms skip it.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            InternalAPI.iOSShowSpinner(false);
        } else if (Application.platform == RuntimePlatform.Android) {
            EtceteraAndroid.hideProgressDialog();
        }
        
        // ================================
        // 処理が完了した時点でシーンロード待ち状態を解く
        // ================================
        
        float wait1 = p_timeFadeIn + 0.05f * p_content.p_listSlot.length;
        // Wait is fade-in plus 0.05 s per slot, plus 0.3 s, with a floor of 1 s. Example: fade 0.8
        // and 4 slots gives 1.0 + 0.3 = 1.3 s. With a 0.8 fade the sum is at least 1.1, so the
        // floor only counts if the fade-in is made shorter than 0.7.
        float wait2 = 0.3f;
        float minmumValue = 1;
        float wait = ( wait1 + wait2 > minmumValue)? wait1 + wait2 : minmumValue;
        yield return new WaitForSeconds( wait );
        
        // The base scene routine and the fade start only after that wait.
        StartCoroutine( base.Go() );
        StartCoroutine( FadeIO(PL_SCENE.WORKBENCH));
    }
    /// <summary>
    /// Drops the scene objects, then stores the selected runner's list position in the information
    /// scene. If no runner matches, that index is left unchanged. The content is dropped unless the
    /// current scene is the information scene.
    /// </summary>
    public override void Drop()
    {
        p_mainFrm.p_objBackground.layer = 0; // cleanup from the UI object
        DropScene();
        
        Array l = p_content.p_listRunner;
        for( int i=0; i<l.length; ++i)
        {
            PLRunner r = l[ i ] as PLRunner;
            if ( r == p_content.p_selectedRunner)
            {
                p_mainFrm.p_sceneInformation.p_selectedRunnerIndex = i;
                break;
            }
        }
        
        // will come into machine
        if (p_mainFrm.p_scene != p_mainFrm.p_sceneInformation)
        {
            p_content.Drop();
        }
    }
    
    /// <summary>
    /// isDebug is fixed at true, so the debug buttons below depend only on running in the editor
    /// and being in slot view.
    /// </summary>
    override public void UpdateGUI()
    {
        bool isDebug = true;
        if (!p_enableUpdate) return;
        
        float alpha;
        // Alpha comes from the scene time against p_timeFadeIn, and every image here is tinted
        // with it.
        alpha= p_mainFrm.UI_SetFadeIO(p_mainFrm.p_timeScene, 0, p_timeFadeIn, null, true);
        Color fadeColor = new Color(1, 1, 1, alpha );
        
        p_mainFrm.UI_DrawImage( 77, 14, p_mainFrm.p_texWorkbench[1], fadeColor); // title
        
        // The showroom button is drawn at 30% of the fade alpha but still takes clicks while
        // VIEWENABLE is set.
        Color grayfadeColor = fadeColor;
        grayfadeColor.a *= 0.3f;
        
        // Without VIEWENABLE the same three images are drawn as plain pictures, so nothing can be
        // clicked during a transition.
        if ( ( p_status & PL_WORKBENCHSTATUS.VIEWENABLE ) != 0 )
        {
            if (p_mainFrm.UI_Button( 15, 14, p_mainFrm.p_texCollection[0], p_mainFrm.p_texCollection[1], fadeColor )) // collection
                StartCoroutine( GotoScene( PL_SCENE.COLLECTION ) );
            if (p_mainFrm.UI_Button( 141, 14, p_mainFrm.p_texShowroom[0], p_mainFrm.p_texShowroom[1], grayfadeColor )) // showroom
                StartCoroutine( GotoScene( PL_SCENE.SHOWROOM ) );
            if (p_mainFrm.UI_Button( 970, 14, p_mainFrm.p_texReset[0], p_mainFrm.p_texReset[1], fadeColor )) // reset
                StartCoroutine(RestartContent());
        }
        else
        {
            p_mainFrm.UI_DrawImage( 15, 14, p_mainFrm.p_texCollection[0], fadeColor);
            p_mainFrm.UI_DrawImage( 141, 14, p_mainFrm.p_texShowroom[0], grayfadeColor);
            p_mainFrm.UI_DrawImage( 970, 14, p_mainFrm.p_texReset[0], fadeColor);
        }
        
        // The runner arrows only appear outside slot view. At either end of the list the arrow
        // becomes a still image. Example: with 3 runners and index 2 selected, only the right
        // arrow's image is drawn.
        if ( ( p_status & PL_WORKBENCHSTATUS.VIEWSLOT ) == 0 )
        {
            if (p_content.p_selectedRunner.index == 0)
                p_mainFrm.UI_DrawImage( MainFrm.s_deviceWidth/2-31, 14, p_mainFrm.p_texRunnerLeft[0], fadeColor);
            else if (p_mainFrm.UI_Button( MainFrm.s_deviceWidth/2-31, 14, p_mainFrm.p_texRunnerLeft[1], p_mainFrm.p_texRunnerLeft[0], fadeColor )) // previous runner
            {
                StartNavigationRunner(p_content.p_selectedRunner.index-1, true);
                p_status &= ~PL_WORKBENCHSTATUS.VIEWSLOT;
            }
            if (p_content.p_selectedRunner.index == p_content.p_listRunner.length - 1)
                p_mainFrm.UI_DrawImage( MainFrm.s_deviceWidth/2+31, 14, p_mainFrm.p_texRunnerRight[0], fadeColor);
            else if (p_mainFrm.UI_Button( MainFrm.s_deviceWidth/2+31, 14, p_mainFrm.p_texRunnerRight[1], p_mainFrm.p_texRunnerRight[0], fadeColor )) // next runner
            {
                StartNavigationRunner(p_content.p_selectedRunner.index+1, true);
                p_status &= ~PL_WORKBENCHSTATUS.VIEWSLOT;
            }
        }
        
        // Editor-only tools in slot view: lever check, and ZoomCamera called with +0.2, -0.2 or 0.
        if (Application.isEditor == isDebug && ( p_status & PL_WORKBENCHSTATUS.VIEWSLOT ) != 0 )
        {
            if (GUI.Button(p_mainFrm.UI_RectOriginToScreen( 0, MainFrm.s_deviceHeight/2-210, 100, 40), "CheckAsm")) // Utility -> lever
                SetLever();
            if (GUI.Button(p_mainFrm.UI_RectOriginToScreen( 0, MainFrm.s_deviceHeight/2-140, 100, 40), "ZoomIn")) // Utility -> Zoom +
                StartCoroutine(ZoomCamera( 0.2f ));
            if (GUI.Button(p_mainFrm.UI_RectOriginToScreen( 0, MainFrm.s_deviceHeight/2- 70, 100, 40), "ZoomOut")) // Utility -> Zoom -
                StartCoroutine(ZoomCamera( -0.2f ));
            if (GUI.Button(p_mainFrm.UI_RectOriginToScreen( 0, MainFrm.s_deviceHeight/2+  0, 100, 40), "ZoomDef")) // Utility -> Zoom default
                StartCoroutine(ZoomCamera( 0 ));
        }
    }
    
    /// <summary>
    /// Clears VIEWENABLE first so UpdateGUI shows static images and no second click starts another
    /// transition.
    /// </summary>
    public virtual IEnumerator GotoScene( PL_SCENE scene )
    {
        p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
        
        // if current status represents slot view, animated to runner view
        if ( ( p_status & PL_WORKBENCHSTATUS.VIEWSLOT ) != 0)
        {
            // From slot view it starts the return animation and swaps VIEWSLOT for VIEWRUNNER. It
            // then waits max(0.9, slots × 0.08 + 0.3) seconds. Example: 10 slots wait 1.1 s, while
            // 7 slots give 0.86 and wait 0.9.
            StartCoroutine( GoAssemble(false, false) );
            p_status &= ~PL_WORKBENCHSTATUS.VIEWSLOT;
            p_status |= PL_WORKBENCHSTATUS.VIEWRUNNER;
            float wait = 0.9f;
            float timeSlotArrange = p_content.p_listSlot.length * 0.08f + 0.2f + 0.1f;
            if ( wait < timeSlotArrange)
                wait = timeSlotArrange;
            yield return new WaitForSeconds( wait );
        }
        
        if ( ( p_status & PL_WORKBENCHSTATUS.VIEWRUNNER ) != 0)
        {
            // call hide outlines
            PLSlot selectedSlot = p_content.p_selectedSlot;
            // A selected slot with zero factors is dismissed; otherwise its parts' outlines are
            // hidden. Either way, slot and part selections are cleared before leaving.
            if (selectedSlot != null && selectedSlot.mainFrm != null)
            {
                if (selectedSlot.countOfFactor == 0)
                    DismissedSlot( selectedSlot );
                else
                    ShowParts( selectedSlot.parts, false ); // hide all outlines
                selectedSlot = null;
                p_content.p_selectedSlot = null;
                p_content.p_selectedParts = null;
                p_content.p_selectedPart = null;
            }
        }

        // Each case saves, starts the fade, then enters the target scene. The information case
        // first loads that scene's objects, behind a 0.3 s spinner delay on iOS, then waits 0.3 s
        // more. Showroom saves with (false, true). Any other value only clears the state above.
        switch( scene ){
        case PL_SCENE.COLLECTION:
            p_mainFrm.SaveData();
            StartCoroutine( FadeIO(PL_SCENE.COLLECTION));
            p_mainFrm.IntoScene( "PLSceneCollection" );
            break;
        case PL_SCENE.INFORMATION:
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                InternalAPI.iOSShowSpinner(true);
                yield return new WaitForSeconds(0.3f);
            }
            p_mainFrm.SaveData();
            p_mainFrm.p_sceneInformation.LoadScene();
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                InternalAPI.iOSShowSpinner(false);
            }
            yield return new WaitForSeconds( 0.3f );
            StartCoroutine( FadeIO(PL_SCENE.INFORMATION));
            p_mainFrm.IntoScene( "PLSceneInformation" );
            break;
        case PL_SCENE.SHOWROOM:
            p_mainFrm.SaveData(false, true);
            StartCoroutine( FadeIO(PL_SCENE.SHOWROOM));
            p_mainFrm.IntoScene( "PLSceneShowroom" );
            break;
        }
    }
}
