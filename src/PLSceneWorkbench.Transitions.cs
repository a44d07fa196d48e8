/*
 * Coroutines that move the workbench between its runner view and the parts view of one slot, fade
 * it in and out when scenes change, track the assembly lever, and leave the scene on exit or
 * restart. Most of them only queue timed tweens on MainFrm and wait with WaitForSeconds, so their
 * waits must match the queued durations. Flags in p_status gate touch input while tweens run, and
 * the selected runner, slot and parts live on p_content. Exit and Restart start FadeIO before
 * MainFrm.IntoScene, so the fade-out tweens run while MainFrm holds the old scene for
 * p_timeFadeOut.
 */
using System;
using UnityEngine;

public partial class PLSceneWorkbench : PLScene
{
    /// <summary>
    /// goAssemble true enters the parts view of p_content.p_selectedSlot, false returns to the
    /// runners; invalidTouch turns VIEWENABLE off for the whole move and back on only after goTime
    /// + 0.1 s past the last wait.
    /// </summary>
    private System.Collections.IEnumerator GoAssemble(bool goAssemble, bool invalidTouch)
    {
        const float timeModel    =  0.3f;

        int                index;
        PLObjRef           reference;
        UnityScript.Lang.Array    list;
        PLRunner           run;
        PLParts            parts;
        UnityScript.Lang.Array    parts_list;
        Transform          tr;
        Vector3            ver;
        GameObject         obj;
        PLRunner           selectedRunner;
        PLSlot             selectedSlot;
        Camera             camRunner, camBillboard;
        float              goTime;
        float              timeOfAnimation;
        Vector3            ver0, ver1;

        list                   = p_content.p_listRunner;
        selectedRunner         = p_content.p_selectedRunner;
        selectedSlot           = p_content.p_selectedSlot;
        camRunner              = p_mainFrm.p_camRunner;
        camBillboard           = p_mainFrm.p_camBillboard;
        goTime                 = 0;

        // Exit passes false here because it has already cleared VIEWENABLE and wants it to stay
        // off.
        if (invalidTouch) p_status&= ~PL_WORKBENCHSTATUS.VIEWENABLE;

        if (goAssemble) {

            p_content.p_selectedPart = null;
            p_content.p_selectedLink = null;

            parts                  = selectedSlot.parts;
            parts_list             = parts.listPart;
            // Saved before the runners leave; this coroutine never reads it back.
            p_camPosSlotDefault    = camRunner.transform.position;

            for (index = 0; index < list.length; index++) {
                run       = list[index] as PLRunner;
                tr        = run.@object.transform;
                // Each runner sinks to y = -100, shrinks to a tenth of its scale and goes
                // transparent white.
                reference = new PLObjRef(new Vector3(0, -100, 0), tr.rotation, tr.localScale*0.1f, new Color(1, 1, 1, 0)); 
                // With a null begin and SRCBEGIN, StartAnimationObject reads the runner's current
                // position, rotation, scale and colour as the start.
                p_mainFrm.StartAnimationObject(run.@object, null, reference, 0, timeModel, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
            }
            selectedSlot.Spread(true);
            timeOfAnimation    = ShowListSlot(false);

            // ShowListSlot(false) returns how long hiding the slots takes; the parts are only
            // taken over after that.
            yield return new WaitForSeconds(timeOfAnimation);

            p_content.p_selectedParts = parts;
            goTime                    = 0.2f;
            // Design points inset 50 and 90 from the edges, scaled to screen pixels and put
            // through the runner camera, give p_camViewRect in world units; with y measured from
            // the bottom, ver0 is its lower left corner.
            ver0                      = camRunner.ScreenToWorldPoint(p_mainFrm.UI_Vector2OriginToScreen(50, 90));
            ver1                      = camRunner.ScreenToWorldPoint(p_mainFrm.UI_Vector2OriginToScreen(MainFrm.s_deviceWidth - 50, MainFrm.s_deviceHeight - 90));
            p_camViewRect             = new Rect(ver0.x, ver0.y, ver1.x - ver0.x, ver1.y - ver0.y);
            // Everything under p_objectMaster goes to the Default layer.
            p_mainFrm.SetLayerRecursively(p_content.p_objectMaster, LayerMask.NameToLayer("Default"));

            // goTime now covers the 0.2 s base plus whatever LoadLinks reports, and that total
            // bounds the input block.
            goTime+= LoadLinks(parts); 

            // Both cameras take the size kept in saveCamOrthoSize, so the billboards match the
            // runner camera.
            camRunner.orthographicSize    = saveCamOrthoSize;
            camBillboard.orthographicSize = saveCamOrthoSize;
        } else {
            parts      = p_content.p_selectedParts;
            parts_list = parts.listPart;

            // A zoomed view is first zoomed back out, and the 0.4 s wait lets ZoomCamera finish
            // before anything else moves.
            if (camRunner.orthographicSize != PLScene.s_camOrthoSizeMax) {
                StartCoroutine_Auto(ZoomCamera(0));
                yield return new WaitForSeconds(0.4f);
            }

            foreach (PLPart part in parts_list) {
                UnityScript.Lang.Array lnk = part.links;
            
                for (int j = 0; j < lnk.length; j++) {
                    PLLink            link;
                    LineRenderer      line;

                    link         = lnk[j] as PLLink;
                    obj          = link.shape0;
                    line         = obj.GetComponent(typeof(LineRenderer)) as LineRenderer;
                    // The link line is hidden straight away, while its shape0 fades over 0.2 s
                    // from its current colour to s_colorStrongTrans.
                    line.enabled        = false;
                   
                    p_mainFrm.StartAnimationObject(obj, obj.renderer.material.color, PLSceneWorkbench.s_colorStrongTrans, 0, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
                }  
            }

            int layerRunner = LayerMask.NameToLayer("Runner");

            foreach (PLRunner runner in list) {
                p_mainFrm.SetLayerRecursively(runner.@object, layerRunner);
            }
            // The runners go back to the Runner layer before the slot list shows, so the runner
            // camera draws them again.
            timeOfAnimation = ShowListSlot(true);
            yield return new WaitForSeconds(timeOfAnimation);

            SetLever(false);

            if (selectedSlot != null) {
                selectedSlot.Spread(false);
                goTime= 0.3f;
            }

            // runner recover
            reference = selectedRunner.reference;
            ver.x     = reference.translate.x;
            ver.y     = camRunner.transform.position.y;
            ver.z     = camRunner.transform.position.z;
            camRunner.transform.position = ver;

            PL_ANIPARAM aniparam = PL_ANIPARAM.EXCEPTCOLORPOINTATTACH;

            foreach (PLRunner runner in list) {
                obj       = runner.@object;
                reference = runner.reference;
                // Each runner rises from y = -100 back to its stored position, rotation and scale,
                // waiting 0.3 s and moving for 0.3 s, the reverse of the sink on entry.
                PLObjRef objref = new PLObjRef(new Vector3(0, -100, 0), reference.rotate, obj.transform.localScale);
                p_mainFrm.StartAnimationObject(obj , objref, new PLObjRef(reference.translate, reference.rotate, reference.scale), 0.3f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
                // Part meshes, without attach points and links, are set to the unfocused colours
                // at once; only the selected runner then fades from clear to the common main and
                // specular colours.
                p_mainFrm.SetMaterialColorRecursively(obj, PLRunner.COLOR_UNFOCUSEDRUNNER, PL_COLOR.MAIN, true);
                p_mainFrm.SetMaterialColorRecursively(obj, PLRunner.SPECULAR_UNFOCUSEDRUNNER, PL_COLOR.SPECULAR, true);
                if (selectedRunner == runner) {
                    p_mainFrm.StartAnimationObject(obj, Color.clear, PLRunner.COLOR_COMMON, 0.3f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, aniparam);
                    p_mainFrm.StartAnimationObject(obj, Color.clear, PLRunner.SPECULAR_COMMON, 0.3f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, aniparam|PL_ANIPARAM.SPECULAR);
                }
            }

            p_content.p_selectedPart = null;
            p_content.p_selectedLink = null;
            // At least 0.6 s, so the view stays disabled until the 0.3 s delay plus 0.3 s rise is
            // over: 0.6 + 0.1 = 0.7 s.
            if (goTime < 0.6f) goTime = 0.6f; 
        }

        if (invalidTouch) {
            yield return new WaitForSeconds(goTime+0.1f);
            p_status|= PL_WORKBENCHSTATUS.VIEWENABLE;    
        }
    }

    /// <summary>
    /// scene is where the workbench goes: WORKBENCH fades it in, INFORMATION keeps the selected
    /// runner in view, and COLLECTION or SHOWROOM fade everything out.
    /// </summary>
    private System.Collections.IEnumerator FadeIO(PL_SCENE scene)
    {
        int                    index;
        Color                  colorFrom;
        Color                  colorTo;
        PLObjRef               refFrom;
        PLObjRef               refTo;
        PLRunner               runner;
        PLSlot                 slot;
        Camera                 camRunner, camBillboard;
        UnityScript.Lang.Array listRunner;
        UnityScript.Lang.Array listSlot;
        PLRunner               selectedRunner;
        object                 camPositionDefault;
        GameObject             background;

        camRunner          = p_mainFrm.p_camRunner;
        camBillboard       = p_mainFrm.p_camBillboard;
        listRunner         = p_content.p_listRunner;
        selectedRunner     = p_content.p_selectedRunner;
        listSlot           = p_content.p_listSlot;
        // A boxed Vector3, cast back where the camera move starts or ends at it.
        camPositionDefault = p_camRunnerPositionDefault[selectedRunner.index];

        if (scene == PL_SCENE.WORKBENCH) {
            // UI_Button ignores clicks until p_timeScene reaches this, e.g. 1 + 5 × 0.1 = 1.5 s
            // with five runners.
            p_timeButtonEnabled = 1f + listRunner.length*0.1f;
            // From any scene other than Collection or Information, the camera jumps into place at
            // full size and only colours fade in.
            if (p_mainFrm.p_scenePrev != p_mainFrm.p_sceneCollection && p_mainFrm.p_scenePrev != p_mainFrm.p_sceneInformation) {
                camRunner.transform.position  = new Vector3(selectedRunner.@object.transform.position.x, 0, PLScene.s_depthCamRunner);
                camRunner.orthographicSize    = PLScene.s_camOrthoSizeMax;
                camBillboard.orthographicSize = PLScene.s_camOrthoSizeMax;
                for (index = 0; index < listRunner.length; index++) {
                    runner = listRunner[index] as PLRunner;
                    if (selectedRunner == runner) {
                        colorTo   = PLRunner.COLOR_COMMON;
                    } else {
                        colorTo   = PLRunner.COLOR_UNFOCUSEDRUNNER;
                    }
                    // The start colour is the target with alpha 0, so each runner fades in without
                    // changing its hue.
                    colorFrom   = colorTo;
                    colorFrom.a = 0;
                    p_mainFrm.StartAnimationObject(runner.@object, colorFrom, colorTo, 0, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
                    p_mainFrm.StartAnimationObject(runner.objectMap, new Color(1, 1, 1, 0), Color.white, 0, p_timeFadeIn, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.NONE);
                }
                ShowListSlot(true);
                for (index = 0; index < listSlot.length; index++) {
                    slot = listSlot[index] as PLSlot;
                    // With SRCBEGIN and a given begin colour, the tween starts at the shape's
                    // current transform but takes the colour passed here.
                    p_mainFrm.StartAnimationObject(slot.shape, new Color(1, 1, 1, 0), Color.white, 0, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
                }
            } else {
                background = p_mainFrm.p_objBackground;
                background.guiTexture.texture = p_texWorkbenchBackground;
                // The background shows the workbench picture at 0.3 grey and alpha 0; on the
                // Background layer the background camera draws it.
                background.guiTexture.color   = new Color(0.3f, 0.3f, 0.3f, 0);
                background.layer              = LayerMask.NameToLayer("Background");
                // Color.white * 0.3 scales alpha too, so the picture ends at grey 0.3 and alpha
                // 0.3.
                p_mainFrm.StartAnimationObject(background, background.guiTexture.color, Color.white*0.3f, 0, p_timeFadeIn, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);

                // For a camera GetObjRef keeps the size in scale, so scale.x carries the camera's
                // size: from 10.5 at the default position to s_camOrthoSizeMax at the selected
                // runner.
                refFrom = new PLObjRef((Vector3)camPositionDefault, Quaternion.identity, new Vector3(10.5f, 0, 0));
                refTo   = new PLObjRef(new Vector3(selectedRunner.@object.transform.position.x, 0, PLScene.s_depthCamRunner), Quaternion.identity, new Vector3(PLScene.s_camOrthoSizeMax, 0, 0));
                p_mainFrm.StartAnimationObject(camRunner, refFrom, refTo, 0, p_timeFadeIn, PL_ANICTRLTYPE.SLERP, PL_ANIPARAM.NONE);
                p_mainFrm.StartAnimationObject(camBillboard, camBillboard.orthographicSize, PLScene.s_camOrthoSizeMax, 0, p_timeFadeIn, PL_ANICTRLTYPE.SLERP, PL_ANIPARAM.NONE);

                for (index = 0; index < listRunner.length; index++) {
                    runner = listRunner[index] as PLRunner;
                    if (selectedRunner == runner) {
                        colorTo     = PLRunner.COLOR_COMMON;
                        // The selected runner takes its colour at once; the others wait 0.4 s and
                        // fade in over 0.6 s.
                        p_mainFrm.SetMaterialColorRecursively(runner.@object, colorTo, PL_COLOR.MAIN, true);
                    } else {
                        colorTo     = PLRunner.COLOR_UNFOCUSEDRUNNER;
                        colorFrom   = colorTo;
                        colorFrom.a = 0;
                        p_mainFrm.StartAnimationObject(runner.@object, colorFrom, colorTo, 0.4f, 0.6f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
                    }
                }
                // The slot list only shows once the camera move is over.
                yield return new WaitForSeconds(p_timeFadeIn);

                ShowListSlot(true);
            }
        } else if (scene == PL_SCENE.INFORMATION) {
            p_timeButtonEnabled = 0;
            // The camera returns to the default position and size 10.5 over the fade-out, the
            // reverse of the move in.
            refFrom = new PLObjRef(camRunner.transform.position, Quaternion.identity, new Vector3(PLScene.s_camOrthoSizeMax, 0, 0));
            refTo   = new PLObjRef((Vector3)camPositionDefault, Quaternion.identity, new Vector3(10.5f, 0, 0));
            p_mainFrm.StartAnimationObject(camRunner, refFrom, refTo, 0, p_timeFadeOut, PL_ANICTRLTYPE.SLERP, PL_ANIPARAM.NONE);
            for (index = 0; index < listRunner.length; index++) {
                runner = listRunner[index] as PLRunner;
                // Only the other runners fade, in half the fade-out time; the selected one stays
                // visible.
                if (selectedRunner != runner) {
                    colorFrom = PLRunner.COLOR_UNFOCUSEDRUNNER;
                    colorTo   = colorFrom;
                    colorTo.a = 0;
                    p_mainFrm.StartAnimationObject(runner.@object, colorFrom, colorTo, 0, p_timeFadeOut*0.5f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
                }
            }
            ShowListSlot(false);
        } else {
            p_timeButtonEnabled = 0;
            for (index = 0; index < listRunner.length; index++) {
                runner = listRunner[index] as PLRunner;
                if (selectedRunner == runner) {
                    colorFrom = PLRunner.COLOR_COMMON;
                } else {
                    colorFrom = PLRunner.COLOR_UNFOCUSEDRUNNER;
                }
                colorTo   = colorFrom;
                colorTo.a = 0;
                p_mainFrm.StartAnimationObject(runner.@object, colorFrom, colorTo, 0, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
                // Runner maps and slot shapes fade to transparent white over the whole fade-out,
                // the time IntoScene holds this scene.
                p_mainFrm.StartAnimationObject(runner.objectMap, Color.white, new Color(1, 1, 1, 0), 0, p_timeFadeOut, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.NONE);
            }
            for (index = 0; index < listSlot.length; index++) {
                slot = listSlot[index] as PLSlot;
                p_mainFrm.StartAnimationObject(slot.shape, Color.white, new Color(1, 1, 1, 0), 0, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
            }
        }
    }

    /// <summary>
    /// One step of the drag: the lever follows the touch height through the runner UI camera and is
    /// clamped between p_leverLow and p_leverHigh in local space.
    /// </summary>
    private System.Collections.IEnumerator DragLever()
    {
        Transform lever;
        Vector3   position;

        lever          = p_objLeverSwitch.transform;
        position       = lever.position;
        position.y     = p_mainFrm.p_camRunnerUI.ScreenToWorldPoint(p_touchPoint).y;
        lever.position = position;

        // Past the top the assembly fires: the lever is disabled, the factor set to 1,
        // AssembleFactor started, and after 0.6 s the lever reset.
        if (lever.localPosition.y > p_leverHigh) {
            position            = lever.localPosition;
            position.y          = p_leverHigh;
            lever.localPosition = position;
            p_status&=~PL_WORKBENCHSTATUS.LEVERENABLE;
            UpdateHandlingAssembleFactor(1);
            StartCoroutine_Auto(AssembleFactor());
            yield return new WaitForSeconds(0.6f);
            SetLever(false);
        } else if (lever.localPosition.y < p_leverLow) {
            position            = lever.localPosition;
            position.y          = p_leverLow;
            lever.localPosition = position;
        } else {
            // Between the stops the factor is the lever's fraction of its travel, e.g. low 0, high
            // 2, y 0.5 gives 0.25.
            UpdateHandlingAssembleFactor((lever.localPosition.y - p_leverLow) / (p_leverHigh - p_leverLow));
        }
    }

    /* EVENT ******************************************************************/
    
    private System.Collections.IEnumerator Exit(PL_SCENE sceneNext)
    {
        // Input stays off for the rest of the scene; GoAssemble below gets invalidTouch false, so
        // it is not turned back on.
        p_status&=~PL_WORKBENCHSTATUS.VIEWENABLE;
        if ((p_status & PL_WORKBENCHSTATUS.VIEWSLOT) != 0) {
            StartCoroutine_Auto(GoAssemble(false, false));
            p_status&=~PL_WORKBENCHSTATUS.VIEWSLOT;
            p_status|= PL_WORKBENCHSTATUS.VIEWRUNNER;
	        float waitTime = 0.9f;
	        // The wait is the larger of 0.9 s and 0.08 s per slot plus 0.3 s: 5 slots give 0.7 s,
	        // so 0.9 s; 10 slots give 1.1 s.
	        float time = p_content.p_listSlot.length*0.08f+0.2f+0.1f;
	        if (waitTime<time) waitTime = time;
	        yield return new WaitForSeconds(waitTime);
        }
        
        if ((p_status & PL_WORKBENCHSTATUS.VIEWRUNNER) != 0) {
            PLSlot selectedSlot = p_content.p_selectedSlot;
            if (selectedSlot != null && selectedSlot.mainFrm != null) {
                // A selected slot holding no part is dismissed; a filled one only has its parts
                // hidden.
                if (selectedSlot.countOfFactor == 0) {
                    DismissedSlot(selectedSlot);
                } else {
                    ShowParts(selectedSlot.parts, false);
                }
                selectedSlot = null;
                p_content.p_selectedSlot = null;
                p_content.p_selectedParts= null;
                p_content.p_selectedPart = null;
            }
        }
        
        switch (sceneNext) {
            case PL_SCENE.COLLECTION:
                p_mainFrm.SaveData();
                StartCoroutine_Auto(FadeIO(PL_SCENE.COLLECTION));
                p_mainFrm.IntoScene("PLSceneCollection");
                break;
            case PL_SCENE.INFORMATION:
                // On iPhone the spinner is shown and frames run for 0.3 s before LoadScene, and it
                // is hidden once loading returns.
                if (Application.platform == RuntimePlatform.IPhonePlayer) {    
                    InternalAPI.iOSShowSpinner(true);
                    yield return new WaitForSeconds(0.3f);
                }
                p_mainFrm.SaveData();
                p_mainFrm.p_sceneInformation.LoadScene();
                if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    InternalAPI.iOSShowSpinner(false);
                }
                yield return new WaitForSeconds(0.3f);
                StartCoroutine_Auto(FadeIO(PL_SCENE.INFORMATION));
                p_mainFrm.IntoScene("PLSceneInformation");
                break;
            case PL_SCENE.SHOWROOM:
                // The showroom save also passes updateRunnermap to the kit's SaveData.
                p_mainFrm.SaveData(false, true);
                StartCoroutine_Auto(FadeIO(PL_SCENE.SHOWROOM));
                p_mainFrm.IntoScene("PLSceneShowroom");
                break;
        }
    }

    private System.Collections.IEnumerator Restart()
    {
        // RequestPopup sets p_popupAnswer to NONE and waits until OnGUI records OK or Cancel.
        yield return StartCoroutine_Auto(p_mainFrm.RequestPopup(PL_POPUP.RESTARTCONTENT));
        if (p_mainFrm.p_popupAnswer == PL_POPUP.OK) {  
            // On OK the kit goes back to its default runner count, is no longer in progress and
            // loses its assembly; only contents.xml is saved, not the kit's own data.
            p_content.p_countOfRunner = p_content.p_countOfRunnerDefault;
            p_content.p_progress = false;
            p_content.DeleteAssemble();
            p_mainFrm.SaveData(true, false);
            StartCoroutine_Auto(FadeIO(PL_SCENE.COLLECTION));
            p_mainFrm.IntoScene("PLSceneCollection");
        }
     }
}
