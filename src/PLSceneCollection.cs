/*
 * Runs the collection screen, where each content is shown as a box on three shelves under a top
 * bar. Prepare loads textures and builds the bar, shelves and one PLContentbox per content; Drop
 * destroys them; FadeIO fades them in or out. Touch input is a state machine over p_status: a
 * touch picks a box and starts a hold timer, UpdateScene turns a long enough hold into move mode,
 * a drag then reorders the boxes through ArrangeContent, and a quick release opens the selected
 * content or starts its purchase. UpdateScene also polls the store each frame and saves newly
 * purchased contents.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class PLSceneCollection : PLScene
{
    // scene status bits
    [System.Serializable]
    public enum PL_COLLECTIONSTATUS
    {
        /// <summary>
        /// Flags are set with |= and cleared with &amp;= ~ on p_status, so several can be on at
        /// once, such as MOVECONTENT together with INVALIDARRANGECONTENT while a rearrangement
        /// runs.
        /// </summary>
        NONE                    = 0,            // 000000 coll
        SELECTECONTENT          = 1<<0,         // 000001 coll
        MOVECONTENT             = 1<<1,         // 000010 coll
        INVALIDARRANGECONTENT   = 1<<2,         // 000100 coll
        INVALIDTOUCH            = 1<<3,         // 001000 coll
        ABOUTPLAPP              = 1<<4,         // 010000 coll
    }

    private PL_COLLECTIONSTATUS p_status;
    private Texture p_texCollectionBackground;
    private GameObject p_objCollectionBar;
    /// <summary>
    /// Prepare always creates exactly three shelves, and FadeIO and Drop loop over a fixed count of
    /// 3 to match.
    /// </summary>
    private GameObject[] p_objCollectionShelf;
    private Texture[] p_texAboutPlapp;
    private GameObject p_objAboutPlapp;
    public Texture p_texCollectionComplete;
    public Texture p_texCollectionNew;
    /// <summary>
    /// Kept parallel to p_mainFrm.p_contents.p_listContent: box i shows content i, and
    /// ArrangeContent moves entries in both lists together so the indexes stay aligned.
    /// </summary>
    private Array p_listContentbox;
    /// <summary>
    /// -1 means no box is selected; any other value indexes both p_listContentbox and the contents
    /// list.
    /// </summary>
    public int p_selectedContentIndex;
    /// <summary>
    /// Hold timer in seconds; 0 means stopped. A touch on a box sets it to 0.001 so that the &gt; 0
    /// test in UpdateScene starts adding frame time.
    /// </summary>
    private float p_touchTimeElapse;

    /// <summary>
    /// Seconds a box must be held before it can be dragged.
    /// </summary>
    [System.NonSerialized]  static public float s_timeEnableMove= 0.4f;

    public PLSceneCollection() : base() { p_selectedContentIndex = -1; }

    /// <summary>
    /// Fields are left null here and Prepare creates them; FadeIO, Drop and the touch handlers
    /// index p_objCollectionShelf and p_listContentbox without null checks, so they depend on
    /// Prepare having run.
    /// </summary>
    public virtual void Start()
    {
        // Init to scene resources..
        base.First();

        // The fade-out of 0.8 s matches the fixed 0.8 s wait in GoToWorkbench.
        p_timeFadeIn        = 0.8f; p_timeFadeOut           = 0.8f; p_timeButtonEnabled     = 0.9f;

        p_status =  PL_COLLECTIONSTATUS.NONE;

        p_texCollectionBackground = null;
        p_objCollectionBar =   null;
        p_objCollectionShelf =   null;

        p_texCollectionComplete = null;
        p_texCollectionNew = null;

        p_listContentbox = null;
        p_selectedContentIndex = -1;

        p_touchTimeElapse = 0;

        p_mainFrm.IntoScene("PLSceneCollection");
    }

    public override IEnumerator Go()
    {
        // When coming back from the workbench scene, the content that was open there is dropped
        // first.
        if(p_mainFrm.p_scenePrev==p_mainFrm.p_sceneWorkbench)
            p_mainFrm.p_content.Drop();

        // Staring background scene and collection frame to fade-in !
        StartCoroutine(FadeIO(true));

        // Start Default GO corutine..
        StartCoroutine(base.Go());
        // The real work runs in the two coroutines started above, so the enumerator returned here
        // ends at once while the fades keep running.
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public virtual IEnumerator FadeIO(bool fadeIn)
    {
        // Input is blocked for the whole fade; UpdateTouchEvent returns NONE while this bit is
        // set, and it is cleared only after costTime has passed.
        p_status |= PL_COLLECTIONSTATUS.INVALIDTOUCH;
        float costTime = 0;

        GameObject objBg = p_mainFrm.p_objBackground;
        if(fadeIn){
            objBg.layer = LayerMask.NameToLayer("Background");
            // The background animates from its current colour to 0.5 on every channel, alpha
            // included, so it never becomes fully opaque.
            p_mainFrm.StartAnimationObject(objBg , objBg.guiTexture.color , Color.white*0.5f
                , 0 , p_timeFadeIn , PL_ANICTRLTYPE.LINEAR , PL_ANIPARAM.GUITEXTURE);
            p_mainFrm.StartAnimationObject(p_objCollectionBar, Color.clear, Color.white
                , 0 , p_timeFadeIn , PL_ANICTRLTYPE.TRIGONAL , PL_ANIPARAM.NONE);
            for(int i=0; i<3; i++)
                p_mainFrm.StartAnimationObject(p_objCollectionShelf[i], Color.clear, Color.white
                    , 0 , p_timeFadeIn , PL_ANICTRLTYPE.TRIGONAL , PL_ANIPARAM.NONE);

            for(int i=0; i<p_listContentbox.length; i++)
                ((PLContentbox) p_listContentbox[i]).Fade(true , 0 , p_timeFadeIn);

            costTime = p_timeFadeIn;
        } else {
            // The fade-out runs the other way, from half white to a fully transparent half colour.
            p_mainFrm.StartAnimationObject(objBg , Color.white*0.5f , new Color(1,1,1,0)*0.5f
                ,0 ,p_timeFadeOut , PL_ANICTRLTYPE.LINEAR , PL_ANIPARAM.GUITEXTURE);
            p_mainFrm.StartAnimationObject(p_objCollectionBar, Color.white, new Color(1,1,1,0)
                ,0 ,p_timeFadeOut , PL_ANICTRLTYPE.TRIGONAL , PL_ANIPARAM.NONE);
            for(int i=0; i<3; i++)
                p_mainFrm.StartAnimationObject(p_objCollectionShelf[i], Color.white, new Color(1,1,1,0)
                    ,0 ,p_timeFadeOut , PL_ANICTRLTYPE.TRIGONAL , PL_ANIPARAM.NONE);

            PLContentbox contentbox;
            for(int i=0; i<p_listContentbox.length; i++) {
                contentbox = (PLContentbox) p_listContentbox[i];
                // The box being opened gets an extra animation from 1 to 3 that starts halfway
                // through the fade-out and lasts the other half; with 0.8 s, it starts after 0.4 s
                // and runs for 0.4 s.
                if(p_selectedContentIndex == i) {
                    p_mainFrm.StartAnimationObject(contentbox.box , 1 , 3
                        , p_timeFadeOut/2 , p_timeFadeOut/2 ,PL_ANICTRLTYPE.TRIGONAL , PL_ANIPARAM.NONE);
                }
                contentbox.Fade(false , 0 , p_timeFadeOut);
            }

            costTime = p_timeFadeOut;
        }

        // Waits for the fade of the chosen direction before touch is allowed again.
        yield return new WaitForSeconds(costTime);

        p_status &= ~PL_COLLECTIONSTATUS.INVALIDTOUCH;
    }

    // when app is loaded, this will be create first
    public override void Prepare()
    {
        p_status =  PL_COLLECTIONSTATUS.NONE;
        p_selectedContentIndex = -1;
        p_touchTimeElapse = 0;

        // The content list is created only once and reused on later visits.
        if(p_mainFrm.p_contents==null)
        {
            p_mainFrm.p_contents=new PLContents(p_mainFrm);
        }

        // Index 0 is the normal image of the info button and index 1 is the second image handed to
        // UI_Button.
        p_texAboutPlapp = new Texture[2];
        p_texAboutPlapp[0] = (Texture2D) Resources.Load("UI/Collection/i_icon_bf", typeof(Texture2D));
        p_texAboutPlapp[1] = (Texture2D) Resources.Load("UI/Collection/i_icon_af", typeof(Texture2D));

        p_texCollectionBackground =
        (Texture2D) Resources.Load("UI/Collection/bg", typeof(Texture2D));

        p_texCollectionComplete =
        (Texture2D) Resources.Load("UI/Collection/ribbon_completion", typeof(Texture2D));

        p_texCollectionNew      =
        (Texture2D) Resources.Load("UI/Collection/ribbon_new", typeof(Texture2D));

        GameObject objBg = p_mainFrm.p_objBackground;
        objBg.guiTexture.texture = p_texCollectionBackground;
        // The background starts as transparent half grey; FadeIO raises it to half white.
        objBg.guiTexture.color = new Color(0.5f , 0.5f , 0.5f , 0);

        Texture2D texCollectionBar =
        (Texture2D) Resources.Load("UI/Collection/bar", typeof(Texture2D));

        Camera camera = p_mainFrm.p_camMain;
        // Bar and shelves are placed 5 units along z from the camera so they all share one depth.
        float z = camera.transform.position.z + 5f;

        // The bar spans the full device width and is 102 high.
        p_objCollectionBar
        = p_mainFrm.CreatePlane("CollectionBar", new Rect(0 , 0 , MainFrm.s_deviceWidth , 102),
           texCollectionBar, camera, "UI", 100);
        Vector3 pos;
        pos = p_objCollectionBar.transform.position;
        pos.z = z;
        p_objCollectionBar.transform.position = pos;
        // Starts invisible; FadeIO animates it from clear to white.
        p_objCollectionBar.renderer.material.color = Color.clear;

        p_objCollectionShelf = new GameObject[3];
        Texture2D texCollectionShelf = (Texture2D) Resources.Load("UI/Collection/shelf", typeof(Texture2D));

        for(int i=0; i<3; i++)
        {
            // Shelves are 200 apart, at y = 238, 438 and 638.
            p_objCollectionShelf[i] =
            p_mainFrm.CreatePlane("CollectionShelf"+(i+1), new Rect(7 , 238 + 200*i , 1010 ,68),
                texCollectionShelf, camera, "UI", 100 ,false);

            pos = p_objCollectionShelf[i].transform.position;
            pos.z = z;
            p_objCollectionShelf[i].transform.position = pos;
            p_objCollectionShelf[i].renderer.material.color = Color.clear;
        }

        // Builds one box for each content, at the same index as its content.
        p_listContentbox = new Array();
        Array listContent = p_mainFrm.p_contents.p_listContent;
        for(int i=0; i< listContent.length; i++)
            p_listContentbox.Push( new PLContentbox(i, (PLContent) listContent[i], this) );
    }

    // when app is unloaded, this will be destroyed
    public override void Drop()
    {
        // Undoes the "Background" layer that FadeIO sets on fade-in.
        p_mainFrm.p_objBackground.layer = 0;

        p_texAboutPlapp[0] = null;
        p_texAboutPlapp[1] = null;
        p_texAboutPlapp = null;

        p_texCollectionBackground = null;

        p_texCollectionComplete = null;
        p_texCollectionNew      = null;

        // DestroyImmediate removes the objects right away rather than at the end of the frame.
        DestroyImmediate(p_objCollectionBar);
        p_objCollectionBar = null;

        for(int i=0; i<3; i++)
            DestroyImmediate(p_objCollectionShelf[i]);
        p_objCollectionShelf =   null;

        // Each box frees its own objects before the list itself is cleared.
        for(int i = 0; i < p_listContentbox.length ; i++)
            ((PLContentbox)p_listContentbox[i]).Destroy();

        p_listContentbox.Clear();
        p_listContentbox =   null;
    }

    // function used every frame to update UI
    public override void UpdateGUI()
    {
        // Nothing is drawn until the base scene enables updates.
        if(!p_enableUpdate) return;

        // We want a specific fade in when game start
        float alpha = p_mainFrm.UI_SetFadeIO(p_mainFrm.p_timeScene ,0 ,p_timeFadeIn, null, true);
        Color color = new Color(1,1,1,alpha);

        UpdateGUIAboutPlapp(color);
    }

    public virtual void UpdateGUIAboutPlapp(Color color)
    {
        // While the info panel is open the icon is only drawn, not clickable; otherwise it is a
        // button that opens an external web page.
        if((p_status&PL_COLLECTIONSTATUS.ABOUTPLAPP)!=0)
            p_mainFrm.UI_DrawImage(911,12,p_texAboutPlapp[0],color);
        else
        {
            if(p_mainFrm.UI_Button(906,12,p_texAboutPlapp[0],p_texAboutPlapp[1],color))
                Application.OpenURL("http://www.plmaker.example/");
        }
    }

    // it called after when game start completely
    public override void UpdateScene()
    {
        // movement touch contents when
        // used him for more than 0.4s
        bool switchTrue = true;
        // Once a held box passes the threshold, selection turns into move mode, the timer is
        // stopped at 0 and the box is told it is selected. For example, a touch sets 0.001 and
        // frame times are added until the sum passes 0.4 s. A MOVE before then clears the timer,
        // so move mode is never reached.
        if( p_touchTimeElapse> s_timeEnableMove) {
            p_status &= ~PL_COLLECTIONSTATUS.SELECTECONTENT;
            p_status |= PL_COLLECTIONSTATUS.MOVECONTENT;

            p_touchTimeElapse = 0;

            // start select mode movement..
            ((PLContentbox)p_listContentbox[p_selectedContentIndex]).Select(true);
        } else if(p_touchTimeElapse>0) p_touchTimeElapse += p_mainFrm.p_timeDelta;

        base.UpdateScene();

        // Purchase state Update.. contents purchased in the store are unlocked
        if(p_mainFrm.p_contents!=null)
        {
            // Every frame, each content not yet marked purchased is checked with the store; a
            // purchase found there is stored on the content and saved at once.
            for(int i=0; i<p_mainFrm.p_contents.p_listContent.Count; i++)
            {
                if((p_mainFrm.p_contents.p_listContent[i] as PLContent).p_purchased==false)
                {
                    bool purchased = GoogleIAB.checkPurchased((p_mainFrm.p_contents.p_listContent[i] as PLContent).p_id);
                    if(purchased == switchTrue)
                    {
                        (p_mainFrm.p_contents.p_listContent[i] as PLContent).p_purchased = true;
                        p_mainFrm.SaveData(false, false);
                    }
                }
            }
        }
    }

    // class all function have touch event.. don't use this.
    public override PL_EVENT UpdateTouchEvent()
    {
        bool switchTrue = true;
        // No input is handled before the scene has started or while a fade is running.
        if(p_mainFrm.p_timeScene<0
            || (p_status&PL_COLLECTIONSTATUS.INVALIDTOUCH)!=0  )
            return PL_EVENT.NONE;

        // The selected content is captured before the TOUCH case can change
        // p_selectedContentIndex; RELEASE acts on this captured value.
        PLContent contentPrev = null;
        if(p_selectedContentIndex > -1)
        {
            PLContent content =
            (PLContent)p_mainFrm.p_contents.p_listContent[p_selectedContentIndex];
            contentPrev = content;            
        }

        // The base call fills p_touchPoint and p_touchCount, which are used below.
        PL_EVENT touchEvent = base.UpdateTouchEvent();

        // With more than one finger down, every event but RELEASE is ignored.
        if(p_touchCount>1 && touchEvent!=PL_EVENT.RELEASE){
            return PL_EVENT.NONE;
        }

        switch(touchEvent)
        {
        case PL_EVENT.TOUCH:

            if((p_status & PL_COLLECTIONSTATUS.ABOUTPLAPP) != 0)
            {
                if(p_mainFrm.PLButton(p_objAboutPlapp, p_touchPoint,p_mainFrm.p_camMain))
                {
                    // Only this strip inside the info panel, given in origin coordinates and
                    // converted to screen space, opens the web page; other touches inside the
                    // panel do nothing.
                    Rect rectAP = p_mainFrm.UI_RectOriginToScreen(597 , MainFrm.s_deviceHeight-571,193,35);
                    if( rectAP.Contains(p_touchPoint) )
                    {

                        p_status &= ~PL_COLLECTIONSTATUS.ABOUTPLAPP;
                        p_mainFrm.StartAnimationObject(p_objAboutPlapp, 1 , 0 ,0 , 0.1f , PL_ANICTRLTYPE.TRIGONAL
                                , (PL_ANIPARAM.MATERIAL | PL_ANIPARAM.POSITION));
                        p_objAboutPlapp = null;
                        Application.OpenURL("http://www.plmaker.example/");
                    }
                } else {
                    // A touch outside the panel closes it with a slower 0.3 s animation than the
                    // 0.1 s used when the link is taken.
                    p_status &= ~PL_COLLECTIONSTATUS.ABOUTPLAPP;
                    p_mainFrm.StartAnimationObject(p_objAboutPlapp, 1 , 0 ,0 , 0.3f , PL_ANICTRLTYPE.TRIGONAL, 
                            (PL_ANIPARAM.MATERIAL | PL_ANIPARAM.POSITION));
                    p_objAboutPlapp = null;
                }

            } else {

                if( (p_status & PL_COLLECTIONSTATUS.MOVECONTENT) != 0
                    && p_touchCount>1){

                        if(contentPrev != null)
                        {
                            ((PLContentbox)p_listContentbox[p_selectedContentIndex]).Select(false);
                        }
                        p_status &= ~PL_COLLECTIONSTATUS.MOVECONTENT;
                        break;
                    }

                // select content in [range] first !
                p_selectedContentIndex = GetSelectedContentIndex(p_touchPoint);
                if(p_selectedContentIndex > -1) {
                    p_touchTimeElapse = 0.001f;
                    p_status |= PL_COLLECTIONSTATUS.SELECTECONTENT;
                }

            }

            break;

        case PL_EVENT.MOVE:
            // While the info panel is open, drags are ignored.
            if((p_status & PL_COLLECTIONSTATUS.ABOUTPLAPP) != 0) break;

            // if those return true then move-contents mode.
            if( (p_status & PL_COLLECTIONSTATUS.MOVECONTENT) != 0)
            {
                ((PLContentbox)p_listContentbox[p_selectedContentIndex]).Move(p_touchPoint);

                // Only one rearrangement runs at a time; ArrangeContent sets this bit for its
                // duration.
                if( (p_status & PL_COLLECTIONSTATUS.INVALIDARRANGECONTENT) == 0)
                {
                    StartCoroutine( ArrangeContent(p_selectedContentIndex, p_touchPoint) );   
                }
        
                // sort box in contents...
            } else if( (p_status & PL_COLLECTIONSTATUS.SELECTECONTENT) != 0 ){
                      
                // Dragging before the hold threshold drops the selection, but SELECTECONTENT stays
                // set, so the later RELEASE finds no content and only clears the flag.
                p_selectedContentIndex = -1;
                p_touchTimeElapse = 0;
            }

            break;

        case PL_EVENT.RELEASE:
            if((p_status & PL_COLLECTIONSTATUS.ABOUTPLAPP) != 0) break;

            // A release in select mode is a quick tap: it opens the tapped content.
            if( (p_status & PL_COLLECTIONSTATUS.SELECTECONTENT) != 0)      
            {
                p_touchTimeElapse = 0;

                PLContent content = contentPrev;
                // GoTo Workbench !  and running content..
                if(content!=null)
                {
                    // Content select before load contents..
                    p_mainFrm.p_content =  content;
                      
                    // On Android, content that is not purchased starts a store purchase instead;
                    // UpdateScene picks up the result later. Other platforms open the content
                    // directly.
                    if(Application.platform == RuntimePlatform.Android)
                    {
                        if(content.p_purchased == switchTrue) {
                            StartCoroutine( GoToWorkbench() );
                        } else {
                            GoogleIAB.purchaseProduct(content.p_id);
                        }
                    } else StartCoroutine( GoToWorkbench() );
                }
                
                // Null check is unselect touch ( if touchEvent is RELEASE  with unselect touch this response occur..)
                p_status &= ~PL_COLLECTIONSTATUS.SELECTECONTENT;
            }

            // but, if move-contents mode then...
            else if( (p_status & PL_COLLECTIONSTATUS.MOVECONTENT) != 0)
            {
                // unselect !
                if(contentPrev != null)
                {
                    ((PLContentbox)p_listContentbox[p_selectedContentIndex]).Select(false);
                }
                p_status &= ~PL_COLLECTIONSTATUS.MOVECONTENT;
                // Ending a drag saves data so that the new order is stored.
                p_mainFrm.SaveData(true, false);

            }
            break;

        }
        // Events are consumed here, so callers always get NONE.
        return PL_EVENT.NONE;
    }

    public virtual IEnumerator GoToWorkbench()
    {
        // On iOS a spinner is shown and given 0.3 s before the fade; on Android a progress dialog
        // is shown instead.
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            InternalAPI.iOSShowSpinner(true);
            yield return new WaitForSeconds(0.3f);
        } else if(Application.platform == RuntimePlatform.Android) {
            EtceteraAndroid.showProgressDialog("PLapp", "Loading...");
        }

        StartCoroutine( FadeIO(false) );
        // The wait is fixed at 0.8 s, the same as p_timeFadeOut, so the scene changes only after
        // the fade-out.
        yield return new WaitForSeconds(0.8f);

        // The runner selection is reset before the information scene is entered.
        p_mainFrm.p_sceneInformation.p_selectedRunnerIndex = -1;
        p_mainFrm.IntoScene("PLSceneInformation");
    }

    public virtual IEnumerator ArrangeContent(int selectedIndex, Vector2 pt)
    {
        int findIndex = GetSelectedContentIndex(pt);
        // Nothing to do if the finger is over the dragged box's own slot or over no box.
        if(findIndex == selectedIndex || findIndex == -1) yield break;
        p_status |= PL_COLLECTIONSTATUS.INVALIDARRANGECONTENT;

            Array listContent = p_mainFrm.p_contents.p_listContent;

            object selectedContent = listContent[selectedIndex];
            PLContentbox selectedContentbox
                = (PLContentbox)p_listContentbox[selectedIndex];

            // sort with swapping...
            int i;
            // The entries between the two slots shift by one toward the old slot. For example,
            // with selectedIndex 1 and findIndex 4, entries 2, 3 and 4 move to 1, 2 and 3, the
            // loop stops at i = 4, and the dragged entry goes into slot 4. Moving backward from 4
            // to 1 shifts 3, 2 and 1 up to 4, 3 and 2 and stops at i = 1.
            if( findIndex > selectedIndex) {
                for(i=selectedIndex; i<findIndex; i++) {
                    listContent[i] = listContent[i+1];
                    p_listContentbox[i] = p_listContentbox[i+1];
                }
            } else {
                for(i=selectedIndex; i>findIndex; i--) {
                    listContent[i] = listContent[i-1];
                    p_listContentbox[i] = p_listContentbox[i-1];
                }
            }

            listContent[i] = selectedContent;
            p_listContentbox[i] = selectedContentbox;

            // The selection follows the dragged box to its new slot, so later MOVE events move the
            // right box.
            p_selectedContentIndex = i;

            // The wait grows by 0.05 s for each other box. With six boxes, five are arranged one
            // per 0.05 s, then a further 0.55 s passes before the lock is released.
            float elapseTime = 0.3f;
            // The dragged box is arranged with false and all other boxes with true.
            selectedContentbox.Arrange(p_selectedContentIndex, false);
            for(i = 0; i < p_listContentbox.length ; i++)
            {
                if(p_selectedContentIndex == i) continue;
                ((PLContentbox)p_listContentbox[i]).Arrange(i , true);

                yield return new WaitForSeconds(0.05f);
                elapseTime += 0.05f;
            }

        yield return new WaitForSeconds(elapseTime);

        // Clears the lock, so the next MOVE may start another rearrangement.
        p_status &= ~PL_COLLECTIONSTATUS.INVALIDARRANGECONTENT;
    }

    // If return -1 means invalid touch...
    public virtual int GetSelectedContentIndex(Vector2 point)
    {
        Camera camera = p_mainFrm.p_camMain;

        PLContentbox contentbox;
        GameObject box;
        for(int i = 0; i < p_listContentbox.length ; i++)
        {
            contentbox
                = (PLContentbox)p_listContentbox[i];

            // checking existing of selecting content
            if( (box = contentbox.box).renderer.material.color.a >= 0.9f
                && p_mainFrm.PLButton(box, point, camera)) {
                return i;    
            }
        }

        // No visible box lies under the point.
        return -1;
    }

}
