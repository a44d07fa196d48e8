/*
 * Runs the animated assembly step of the workbench scene. AssembleFactor is a coroutine that walks
 * the selected slot's available assemblies in order. Each correct one has its two linked parts
 * moved together, its link lines hidden and its parts reparented under a master object. The first
 * incorrect one makes the parts wobble, tears down wrong links through DestroyLinkFalse and ends
 * the loop. Afterwards it decides whether the parts are complete, re-highlights open links and
 * restores the background. It then either hands the parts to AssembleToSlotByDirect or turns
 * viewing back on. The helper methods keep link completion, the assembled and unassembled part
 * lists, the assembled part's pivot and part transparency in step. VIEWENABLE in p_status is
 * cleared at the start and set again at the end, except when completed parts go on to
 * AssembleToSlotByDirect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

public partial class PLSceneWorkbench : PLScene
{
    /// <summary>
    /// Coroutine whose yields wait on WaitForSeconds so that animations started by
    /// StartAnimationObject can play out. It handles available assemblies in list order and stops
    /// at the first incorrect one, so the assemblies after it wait for a later call.
    /// </summary>
    public virtual IEnumerator AssembleFactor()
    {
        PLLink link = default(PLLink);
        float t0 = default(float);
        float t1 = default(float);
        int i = default(int);
        int j = default(int);
        // Local copy of the selection. It follows parts as they get reparented, is written back to
        // p_content at each success and is read again after UpdateLink.
        PLPart selectedPart = p_content.p_selectedPart;
        PLParts parts = p_content.p_selectedSlot.parts;
        PLPart assembledPart = parts.assembledPart;
        float angle = default(float);
        Vector3 axis = default(Vector3);
        GameObject point0 = null;
        GameObject point1 = null;
        PLPart part0 = null;
        PLPart part1 = null;
        PLPart part = null;
        PLPart part_master = null;
        GameObject bg = p_mainFrm.p_objBackground;
        int order = default(int);
        Camera camBackground = p_mainFrm.p_camBackground;
        Color bgColor = camBackground.backgroundColor;
        // Viewing stays off while the animation runs. bgColor keeps the camera colour so it can be
        // restored near the end.
        p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
        camBackground.backgroundColor = Color.white;
        bool lastSuccessProcess = false;
        // Counts successful assemblies in this call. Once it is above zero, later steps first fade
        // the scene back in and move the parts, instead of starting straight away.
        int countAssembling = 0;
        bool successAssemble = default(bool);
        Array listAssemble = parts.listAssemble;
        Array listAvailableAssemble = parts.listAvailableAssemble;
        Array links;
        for (i = 0; i < listAvailableAssemble .length ; i ++)
		{
			PLAssemble assemble = (PLAssemble)listAvailableAssemble[i];
		
            part = assemble.factor0;
            order = assemble.order;
            links = assemble.listLink;
            // Assemblies without links are skipped and change neither countAssembling nor
            // lastSuccessProcess.
            if (links.length == 0)
            {
                continue;
            }
            if (assemble.correct)
            {
                successAssemble = true;
            }
            else
            {
                successAssemble = false;
            }
            if (successAssemble)
            {
                lastSuccessProcess = true;
                // Marked complete before its animation, so the completeness scan after the loop
                // counts it.
                assemble.complete = true;
                t0 = 0.3f;
                // Only the first link picks the two points and parts that take part in the
                // animation.
                link = (PLLink)links[0];
                point0 = link.point0;
                point1 = link.point1;
                part0 = FindPartByPoint0(link.point0);
                part1 = FindPartByPoint0(link.point1);
                // From the second success on, the background dims to white*0.3 and every part
                // returns to full alpha over 0.1 s, with link shapes left out. The step then waits
                // 0.2 s.
                if (countAssembling > 0)
                {
                    p_mainFrm.StartAnimationObject(bg, bg.guiTexture.color, Color.white * 0.3f, 0, 0.2f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
                    ShowPartInAssembling(0, 0.1f, true, true);
                    yield return new WaitForSeconds(0.2f);
                }
                if (countAssembling > 0)
                {
                    // handlingDst0/1 are passed to GetAssembleTransform and then used as
                    // destinations for both 0.3 s moves. On the first success no move is started.
                    GetAssembleTransform(point0, point1, parts.handlingDst0, parts.handlingDst1);
                    p_mainFrm.StartAnimationObject(part0.@object, null, parts.handlingDst0, 0, t0, 
					                               PL_ANICTRLTYPE.TRIGONALHALF, PL_ANIPARAM.SRCBEGIN);
                    p_mainFrm.StartAnimationObject(part1.@object, null, parts.handlingDst1, 0, t0, 
					                               PL_ANICTRLTYPE.TRIGONALHALF, PL_ANIPARAM.SRCBEGIN);
                    AnimationLinkLine(0, t0);

                    // When a move is running, the clip is started through a coroutine given t0.
                    // Otherwise it plays at once.
                    StartCoroutine_Auto(p_mainFrm.Play((AudioClip)p_listSoundclip[6], t0));
                }
                else
                {
					p_mainFrm.Play((AudioClip)p_listSoundclip[6]);
                }
                // The background fades to (0.3,0.3,0.3,0) in the last 0.1 s of t0 (from 0.2 s to
                // 0.3 s), while the parts fade to alpha 0.2 with their link shapes. The wait of
                // t0+0.1 = 0.4 s lets both finish.
                p_mainFrm.StartAnimationObject(bg, bg.guiTexture.color, new Color(1, 1, 1, 0) * 0.3f, t0 - 0.1f, 0.1f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
                ShowPartInAssembling(0, t0, false, false);
                yield return new WaitForSeconds(t0 + 0.1f);
                // Hides this assembly's link lines and their counter links. It also marks as
                // complete any assembly whose links have all become complete.
                UpdateCompleteAssemble(assemble);
                // Neither part is the assembled part yet. With order 0, part1 becomes a child of
                // part0 and loses control, and part0 is the master. Otherwise both parts go under
                // assembledPart and move into its list.
                if ((!RuntimeServices.EqualityOperator(part0, assembledPart) && !RuntimeServices.EqualityOperator(part1, assembledPart)))
                {
                    if (order == 0)
                    {
                        part1.enableControl = false;
                       part1.@object.transform.parent = part0.@object.transform;
                        part_master = part0;
                        // The selection moves to the new top object, so that the colouring and the
                        // write-back below act on the object the user now handles.
                        if (RuntimeServices.EqualityOperator(selectedPart, part1))
                        {
                            selectedPart = part0;
                        }
                    }
                    else
                    {
                        part0.@object.transform.parent =assembledPart.@object.transform;
                       part1.@object.transform.parent =assembledPart.@object.transform;
                        part_master = assembledPart;
                        UpdateAssembledList(part0);
                        UpdateAssembledList(part1);
                        if ((RuntimeServices.EqualityOperator(selectedPart, part0) || RuntimeServices.EqualityOperator(selectedPart, part1)))
                        {
                            selectedPart = assembledPart;
                        }
                    }
                }
                else
                {
                    if (RuntimeServices.EqualityOperator(part0, assembledPart))
                    {
                       part1.@object.transform.parent = assembledPart.@object.transform;
                        UpdateAssembledList(part1);
                    }
                    else if (RuntimeServices.EqualityOperator(part1, assembledPart))
                    {
                       part0.@object.transform.parent = assembledPart.@object.transform;
                        UpdateAssembledList(part0);
                    }
                    part_master = assembledPart;
                    if ((RuntimeServices.EqualityOperator(selectedPart, part0) || RuntimeServices.EqualityOperator(selectedPart, part1)))
                    {
                        selectedPart = assembledPart;
                    }
                }
                // The Unity object check skips a selection whose object has been destroyed. The
                // common main and specular colours are applied again to the whole selected
                // hierarchy.
                if (selectedPart != null &&  selectedPart.@object)
                {
                    p_mainFrm.SetMaterialColorRecursively(selectedPart.@object, PLRunner.COLOR_COMMON, PL_COLOR.MAIN, true);
                    p_mainFrm.SetMaterialColorRecursively(selectedPart.@object, PLRunner.SPECULAR_COMMON, PL_COLOR.SPECULAR, true);
                }
                // Re-centres the pivot only when the master is assembledPart. Bounds of
                // assembledPart are updated in every case.
                RefreshTransformPart(part_master, parts.handlingDst0.rotate);
                countAssembling++;
                p_content.p_selectedPart = selectedPart;
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                // Failure path. It ends with break, so assemblies after an incorrect one are left
                // untouched in this call.
                lastSuccessProcess = false;
                if (countAssembling > 0)
                {
                    p_mainFrm.StartAnimationObject(bg, bg.guiTexture.color, Color.white * 0.3f, 0, 0.2f, 
					                               PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
                    ShowPartInAssembling(0, 0.1f, true, true);
                    yield return new WaitForSeconds(0.2f);
                }
                // Picks the link to show. The first choice is a link whose counter link is
                // incomplete and attached to something other than its counter; that counter link
                // is taken. Next comes an incomplete link of the list that is itself mis-attached.
                // Example: links [A,B] with A complete and B's counter link wrong gives B's
                // counter link. If nothing matches, link stays at the last entry.
                for (j = 0; j < links.length; j++)
                {
                    link = (PLLink)links[j];
                    PLLink counterLink = FindLinkByPoint0(link.point1);
                    if ((counterLink != null && !counterLink.complete && counterLink.point1
                         && counterLink.point1 != counterLink.counter))
                    {
                        link = counterLink;
                        break;
                    }
                    else if ((!link.complete && link.point1 && link.point1 != link.counter))
                    {
                        break;
                    }
                }
                // First failure: the wobble starts at once. Later failures first spend 0.3 s
                // moving the parts into position.
                if (countAssembling == 0)
                {
                    t0 = 0;
                }
                else
                {
                    t0 = 0.3f;
                }
                t1 = 0.5f;
                point0 = link.point0;
                point1 = link.point1;
                part0 = FindPartByPoint0(link.point0);
                part1 = FindPartByPoint0(link.point1);
                Transform tr_part0 = part0.@object.transform;
                Transform tr_part1 = part1.@object.transform;
                if (countAssembling > 0)
                {
                    // Start poses are recorded only when a move is made here. The first-failure
                    // case uses the handlingSrc0/1 already stored.
                    parts.handlingSrc0 = new PLObjRef(tr_part0.position, tr_part0.rotation);
                    parts.handlingSrc1 = new PLObjRef(tr_part1.position, tr_part1.rotation);
                    GetAssembleTransform(point0, point1, parts.handlingDst0, parts.handlingDst1);
                    PL_ANIPARAM param = PL_ANIPARAM.EXCEPTCOLORPOINTATTACH | PL_ANIPARAM.SRCBEGIN;
                    p_mainFrm.StartAnimationObject(part0.@object, null, parts.handlingDst0, 0, t0, 
					                               PL_ANICTRLTYPE.TRIGONALHALF, param);
                    p_mainFrm.StartAnimationObject(part1.@object, null, parts.handlingDst1, 0, t0, 
					                               PL_ANICTRLTYPE.TRIGONALHALF, param);
                }
                // The parts wobble about part0's rotation axis, part1 the opposite way, with
                // magnitude 20 and a decreasing curve from t0 for t1 = 0.5 s. Their positions also
                // swing between the handlingDst and handlingSrc translations.
                tr_part0.rotation.ToAngleAxis(out angle, out axis);
                p_mainFrm.StartAnimationObject(part0.@object, axis, 20, t0, t1, PL_ANICTRLTYPE.DECREASE);
                axis = -axis;
                p_mainFrm.StartAnimationObject(part1.@object, axis, 20, t0, t1, PL_ANICTRLTYPE.DECREASE);
                PL_ANIPARAM aniParam = PL_ANIPARAM.EXCEPTCOLORPOINTATTACH;
                p_mainFrm.StartAnimationObject(part0.@object, parts.handlingDst0.translate, parts.handlingSrc0.translate, 
				                               t0, t1, PL_ANICTRLTYPE.TRIGONAL, aniParam);
                p_mainFrm.StartAnimationObject(part1.@object, parts.handlingDst1.translate, parts.handlingSrc1.translate, 
				                               t0, t1, PL_ANICTRLTYPE.TRIGONAL, aniParam);
                AnimationLinkLine(0, t0 + t1);
                // The clip starts when the wobble begins. The remaining t1+0.1 = 0.6 s covers the
                // wobble. Example: second assembly failing waits 0.2 + 0.3 + 0.6 s.
                yield return new WaitForSeconds(t0);

                p_mainFrm.Play((AudioClip)p_listSoundclip[5]);

                yield return new WaitForSeconds(t1 + 0.1f);
                // When wrong links were found, 0.55 s more is given to the DestroyLink coroutines.
                if (DestroyLinkFalse())
                {
                    yield return new WaitForSeconds(0.55f);
                }
				break;
            }
        }
        // Completeness is judged over listAssemble, not only the available assemblies.
        bool partsComplete = true;
        for (i = 0; i < listAssemble .length ; i ++)
		{
			PLAssemble assemble = (PLAssemble)listAssemble[i];
		
            if (!assemble.complete)
            {
                partsComplete = false;
                break;
            }
        }
        parts.complete = partsComplete;
        if (parts.complete)
        {
            // Merges every part's attached points and counter points into assembledPart's lists,
            // pairing entries by index. counterPointsAttached needs at least as many entries as
            // pointsAttached.
            Array listPart = parts.listPart;
            Array listAttached = parts.assembledPart.pointsAttached;
            Array listCounterAttached = parts.assembledPart.counterPointsAttached;
            for (i = 0; i < listPart .length ; i ++)
			{
				part = (PLPart)listPart[i];
			
                for (j = 0; j < part.pointsAttached.length; )
                {
                    listAttached.Push(part.pointsAttached[j]);
                    listCounterAttached.Push(part.counterPointsAttached[j]);
                    j++;
                }
            }
        }
        // t1 = 1.6 times the final fade. The background takes 1.3 s and the parts 0.8 s. The wait
        // is 0.6 s when complete, 0.2 s otherwise.
        t1 = 1.6f;
        if (parts.complete)
        {
            // Final wobble of the whole assembled object about the axis of handlingDst0's
            // rotation. Which clip plays depends on whether the goal parts are complete.
            parts.handlingDst0.rotate.ToAngleAxis(out angle, out axis);
            p_mainFrm.StartAnimationObject(parts.assembledPart.@object, axis, 20, 0, t1, PL_ANICTRLTYPE.DECREASE);
            AnimationLinkLine(0, t1);
            if (p_content.p_goalParts.complete)
            {
                p_mainFrm.Play((AudioClip)p_listSoundclip[7]);

            }
            else
            {
                p_mainFrm.Play((AudioClip)p_listSoundclip[4]);
            }
        }
        GameObject objBg = p_mainFrm.p_objBackground;
        p_mainFrm.StartAnimationObject(objBg, objBg.guiTexture.color, Color.white * 0.3f, 0, t1 - 0.3f, 
		                               PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
        ShowPartInAssembling(0, t1 - 0.8f, true, true);
        if (parts.complete)
        {
            yield return new WaitForSeconds(t1 - 1f);
        }
        else
        {
            yield return new WaitForSeconds(t1 - 1.4f);
        }
        UpdateLink();
        // Read again from p_content because the loop stored its updated selection there.
        selectedPart = p_content.p_selectedPart;
        Color src = default(Color);
        Color dst = default(Color);
        // Each incomplete link of the selection pulses from s_colorStrongTrans to
        // s_colorStrong[type-1], which makes link.type a 1-based index. When the assembled part is
        // selected, the links of all its assembled parts are covered.
        src = s_colorStrongTrans;
        if (!RuntimeServices.EqualityOperator(selectedPart, null))
        {
            if (RuntimeServices.EqualityOperator(selectedPart, parts.assembledPart))
            {
                Array listPart = parts.assembledListPart;
                for (i = 0; i < listPart .length ; i ++)
				{
					part = (PLPart)listPart[i];
				
                    links = part.links;
                    for (j = 0; j < links.length ; j ++)
					{
						link = (PLLink)links[j];
					
                        if (link.complete)
                        {
                            continue;
                        }
                        dst = s_colorStrong[link.type - 1];
                        p_mainFrm.StartAnimationObject(link.shape0, src, dst, 0, 0.3f, PL_ANICTRLTYPE.TRIGONAL, 
						                               PL_ANIPARAM.NONE);
                    }
                }
            }
            else
            {
                links = selectedPart.links;
                for (j = 0; j < links .length ; j ++)
				{
					link = (PLLink)links[j];
				
                    if (link.complete)
                    {
                        continue;
                    }
                    dst = s_colorStrong[link.type - 1];
                    p_mainFrm.StartAnimationObject(link.shape0, src, dst, 0, 0.3f, PL_ANICTRLTYPE.TRIGONAL, 
					                               PL_ANIPARAM.NONE);
                }
            }
        }
        camBackground.backgroundColor = bgColor;
        yield return new WaitForSeconds(0.3f);
        // Completed parts that are not the goal move on to AssembleToSlotByDirect, and view
        // enabling is left out here. Otherwise the lever is set and viewing returns. A complete
        // goal also starts the change to the showroom scene, whichever branch ran.
        if ((!RuntimeServices.EqualityOperator(parts, p_content.p_goalParts) && parts.complete))
        {
            StartCoroutine_Auto(AssembleToSlotByDirect(parts));
        }
        else
        {
            SetLever();
            p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
        }
        if (p_content.p_goalParts.complete)
        {
            p_content.p_completeAssemble = true;
            p_content.p_progress = false;
            StartCoroutine_Auto(GotoScene(PL_SCENE.SHOWROOM));
        }
        yield break;
    }

    /// <summary>
    /// Collects, over all available assemblies, each link attached to something other than its
    /// counter. It also collects the link whose point0 is that link's counter, when that one is
    /// mis-attached. FindLinkByPoint0 has to return a link for every counter. The result is true
    /// only when at least one DestroyLink coroutine was started.
    /// </summary>
    public virtual bool DestroyLinkFalse()
    {
        Array listAvailableAssemble = p_content.p_selectedSlot.parts.listAvailableAssemble;
        Array listLinkDestroy = new Array();
        for (int i = 0; i < listAvailableAssemble .length ; i ++)
		{
			PLAssemble assemble = (PLAssemble)listAvailableAssemble[i];
		
            Array links = assemble.listLink;
            for (int j = 0; j < links .length ; j ++)
			{
				PLLink link = (PLLink)links[j];
			
                if (link.point1 && link.point1 != link.counter)
                {
                    // Deduplicated by point names, so the same pair seen from either side is
                    // destroyed once.
                    AddUniqueLinkByPointName(listLinkDestroy, link);
                }
                PLLink linkOfCounter = FindLinkByPoint0(link.counter);
                if ((linkOfCounter.point1 && linkOfCounter.point1 != linkOfCounter.counter))
                {
                    AddUniqueLinkByPointName(listLinkDestroy, linkOfCounter);
                }
            }
        }
        if (listLinkDestroy.length > 0)
        {
            for (int i = 0; i < listLinkDestroy .length ; i ++)
			{
				PLLink link = (PLLink)listLinkDestroy[i];
			
                StartCoroutine_Auto(DestroyLink(link));
            }
            listLinkDestroy.Clear();
            return true;
        }
        return false;
    }

    /// <summary>
    /// For assembledPart only, moves the pivot to the average of its children's centres. A child's
    /// renderer bounds centre is used when it has a renderer, and its position otherwise. Example:
    /// centres (0,0,0) and (2,0,0) put the pivot at (1,0,0). The children are detached first and
    /// reattached afterwards, so moving and rotating the parent leaves their world poses unchanged.
    /// </summary>
    public virtual void RefreshTransformPart(PLPart part, Quaternion rotate)
    {
        PLParts parts = p_content.p_selectedParts;
        if (RuntimeServices.EqualityOperator(part, parts.assembledPart))
        {
            Transform tr = part.@object.transform;
            Array listTransform = new Array();
            IEnumerator temp_iterator = UnityRuntimeServices.GetEnumerator(tr);
            while (temp_iterator.MoveNext())
            {
                Transform child = (Transform)temp_iterator.Current;
                listTransform.Push(child);
                UnityRuntimeServices.Update(temp_iterator, child);
            }
            // Children are collected before DetachChildren so they can be restored afterwards.
            tr.DetachChildren();
            Vector3 translate = Vector3.zero;
            for (int i = 0; i < listTransform .length ; i ++)
			{
				Transform child = (Transform)listTransform[i];
			
                if (child.renderer == null)
                {
                    translate += child.transform.position;
                }
                else
                {
                    translate += child.renderer.bounds.center;
                }
            }
            translate /= listTransform.length;
            tr.position = translate;
            tr.rotation = rotate;
            for (int i = 0; i < listTransform .length ; i ++)
			{
				Transform child = (Transform)listTransform[i];
			
                child.parent = tr;
            }
        }
        UpdatePartBounds(parts.assembledPart);
    }

    /// <summary>
    /// True when every link is complete, including for an empty list.
    /// </summary>
    public virtual bool IsLinkingComplete(Array links)
    {
        for (int j = 0; j < links.length; j++)
        {
            PLLink link = (PLLink)links[j];
            if (!link.complete)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A link passes when it is complete or when point1 is its counter. Any other link fails the
    /// list. An empty list passes.
    /// </summary>
    public virtual bool IsLinkingCorrect(Array links)
    {
        for (int j = 0; j < links.length; j++)
        {
            PLLink link = (PLLink)links[j];
            if (link.complete || link.point1 == link.counter)
            {
                continue;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// For each link and the counter link found at its point1, disables a LineRenderer if one is
    /// present, sets material alpha to 0 and marks the link complete.
    /// </summary>
    public virtual void UpdateCompleteAssemble(PLAssemble assemble)
    {
        Array listLink = assemble.listLink;
        for (int i = 0; i < listLink.length; i++)
        {
            PLLink link = (PLLink)listLink[i];
            LineRenderer liner = (LineRenderer)link.shape0.GetComponent(typeof(LineRenderer));
            if (liner)
            {
                liner.enabled = false;
            }
            Color color = link.shape0.renderer.material.color;
            color.a = 0;
            link.shape0.renderer.material.color = color;
            link.complete = true;
            PLLink counterLink = FindLinkByPoint0(link.point1);
            liner = (LineRenderer)counterLink.shape0.GetComponent(typeof(LineRenderer));
            if (liner)
            {
                liner.enabled = false;
            }
            Color counterColor = counterLink.shape0.renderer.material.color;
            counterColor.a = 0;
            counterLink.shape0.renderer.material.color = counterColor;
            counterLink.complete = true;
        }
        // Also completes other assemblies whose links became complete through shared counter
        // links, and resets their countOfLink. An assembly with no links counts as complete here
        // too.
        Array listAssemble = p_mainFrm.p_content.p_selectedParts.listAssemble;
        for (int i = 0; i < listAssemble.length; i++)
        {
            PLAssemble assemble2 = (PLAssemble)listAssemble[i];
            if (IsLinkingComplete(assemble2.listLink))
            {
                assemble2.countOfLink = 0;
                assemble2.complete = true;
            }
        }
    }

    /// <summary>
    /// Hands to assembledPart the part's links that are still incomplete or not attached to their
    /// counter, deduplicated by owning parts. It then records the part as assembled and removes its
    /// first occurrence from the unassembled list.
    /// </summary>
    public virtual void UpdateAssembledList(PLPart part)
    {
        PLParts parts = p_content.p_selectedSlot.parts;
        PLPart assembledPart = parts.assembledPart;
        // assembledPart's link list is created on first use.
        if (assembledPart.links == null)
        {
            assembledPart.links = new Array();
        }
        Array listLinkSendup = assembledPart.links;
        Array listLink = part.links;
        for (int i = 0; i < listLink.length ; i ++)
		{
			PLLink link = (PLLink)listLink[i];
		
            if (!link.complete || link.point1 != link.counter)
            {
                AddUniqueLinkForSendup(listLinkSendup, link);
            }
        }
        AddUniquePart(parts.assembledListPart, part);
        for (int j = 0; j < parts.unassembledListPart .length ; j ++)
		{
			PLPart unassembledPart = (PLPart)parts.unassembledListPart[j];
		
            if (RuntimeServices.EqualityOperator(unassembledPart, part))
            {
                parts.unassembledListPart.RemoveAt(j);
                break;
            }
        }
    }

    /// <summary>
    /// Fades every part of the slot to alpha 1 (show) or 0.2 (hide) from a transparent start.
    /// Unless exceptPoint is set, it also fades link shapes whose lines are not currently drawn.
    /// shape0 needs a LineRenderer component for the check.
    /// </summary>
    public virtual void ShowPartInAssembling(float timeReserved, float duration, bool show, bool exceptPoint)
    {
        float alpha = 0;
        Color color = default(Color);
        PLParts parts = p_content.p_selectedSlot.parts;
        Array listPart = parts.listPart;
        for (int i = 0; i < listPart.length; i++)
        {
            PLPart part = (PLPart)listPart[i];
            GameObject gameObject = part.@object;
            if (show)
            {
                alpha = 1;
            }
            else
            {
                alpha = 0.2f;
            }
            ShowPartInAssemblingIterative(gameObject, timeReserved, duration, alpha);
            if (exceptPoint)
            {
                continue;
            }
            Array links = part.links;
            for (int j = 0; j < links.length; j++)
            {
                PLLink link = (PLLink)links[j];
                GameObject shape0 = link.shape0;
                GameObject shape1 = link.shape1;
                // Links whose line is being drawn keep their current look.
                if (((LineRenderer)shape0.GetComponent(typeof(LineRenderer))).enabled 
				    || shape1 && ((LineRenderer)shape1.GetComponent(typeof(LineRenderer))).enabled)
                {
                    continue;
                }
                if (show)
                {
                    color = s_colorStrong[link.type - 1];
                }
                else
                {
                    color = s_colorStrongTrans;
                }
                p_mainFrm.StartAnimationObject(shape0, Color.clear, color, timeReserved, duration, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.SRCBEGIN);
            }
        }
    }

    /// <summary>
    /// Walks the whole hierarchy below the object. Each renderer that is not a shape gets its own
    /// alpha animation, keeping its current RGB. COLORONLYSELF is used because each child is
    /// reached by its own recursive call.
    /// </summary>
    public virtual void ShowPartInAssemblingIterative(GameObject @object, float timeReserved, float duration, float alpha)
    {
        Renderer renderer = @object.renderer;
        if (IsPartObject(@object) && renderer != null)
        {
            Color color = renderer.material.color;
            Color dst = new Color(color.r, color.g, color.b, alpha);
            p_mainFrm.StartAnimationObject(@object, Color.clear, dst, timeReserved, duration, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.COLORONLYSELF);
        }
        IEnumerator temp_iterator = UnityRuntimeServices.GetEnumerator(@object.transform);
        while (temp_iterator.MoveNext())
        {
            Transform transform = (Transform)temp_iterator.Current;
            ShowPartInAssemblingIterative(transform.gameObject, timeReserved, duration, alpha);
            UnityRuntimeServices.Update(temp_iterator, transform);
        }
    }

    /// <summary>
    /// Shape objects are told apart only by the "SHAPE_" name prefix.
    /// </summary>
    public virtual bool IsPartObject(GameObject @object)
    {
        return !@object.name.StartsWith("SHAPE_");
    }

    /// <summary>
    /// Skips the link when a listed link joins the same two point names in either direction: (a,b)
    /// matches (b,a).
    /// </summary>
    public virtual void AddUniqueLinkByPointName(Array list, PLLink addLink)
    {
        string str0 = addLink.point0.name;
        string str1 = addLink.point1.name;
        for (int i = 0; i < list.length; i++)
        {
            PLLink link = (PLLink)list[i];
            string str0_ = link.point0.name;
            string str1_ = link.point1.name;
            if ((str0 == str0_ && str1 == str1_) 
			    || (str0 == str1_ && str1 == str0_))
            {
                return;
            }
        }
        list.Push(addLink);
    }

    /// <summary>
    /// Same duplicate test, but on the parts that own point0 and point1, so links between the same
    /// two parts count once.
    /// </summary>
    public virtual void AddUniqueLinkForTest(Array list, PLLink addLink)
    {
        PLPart part4point0 = FindPartByPoint0(addLink.point0);
        PLPart part4point1 = FindPartByPoint0(addLink.point1);
        for (int i = 0; i < list.length; i++)
        {
            PLLink link = (PLLink)list[i];
            PLPart part4point0_ = FindPartByPoint0(link.point0);
            PLPart part4point1_ = FindPartByPoint0(link.point1);
            if ((RuntimeServices.EqualityOperator(part4point0, part4point0_) 
			     && RuntimeServices.EqualityOperator(part4point1, part4point1_)) 
			    || (RuntimeServices.EqualityOperator(part4point0, part4point1_) 
			        && RuntimeServices.EqualityOperator(part4point1, part4point0_)))
            {
                return;
            }
        }
        list.Push(addLink);
    }
    
    /// <summary>
    /// Compares the parts owning point0 and counter, so the test uses the intended partner rather
    /// than the current attachment.
    /// </summary>
    public virtual void AddUniqueLinkForSendup(Array list, PLLink addLink)
    {
        PLPart part4point0 = FindPartByPoint0(addLink.point0);
        PLPart part4counter = FindPartByPoint0(addLink.counter);
        for (int i = 0; i < list.length; i++)
        {
            PLLink link = (PLLink)list[i];
            PLPart part4point0_ = FindPartByPoint0(link.point0);
            PLPart part4counter_ = FindPartByPoint0(link.counter);
            if ((RuntimeServices.EqualityOperator(part4point0, part4point0_) 
			     && RuntimeServices.EqualityOperator(part4counter, part4counter_)) 
			    || (RuntimeServices.EqualityOperator(part4point0, part4counter_) 
			        && RuntimeServices.EqualityOperator(part4counter, part4point0_)))
            {
                return;
            }
        }
        list.Push(addLink);
    }

    /// <summary>
    /// Adds the parts owning the link's point0 and point1, each only when not yet listed.
    /// </summary>
    public virtual void AddUniquePart(Array list, PLLink addLink)
    {
        PLPart part = FindPartByPoint0(addLink.point0);
        int i = 0;
        for (; i < list.length; i++)
        {
            if (RuntimeServices.EqualityOperator(part, list[i]))
            {
                break;
            }
        }
        if (i == list.length)
        {
            list.Push(part);
        }
        part = FindPartByPoint0(addLink.point1);
        for (i = 0; i < list.length; i++)
        {
            if (RuntimeServices.EqualityOperator(part, list[i]))
            {
                return;
            }
        }
        list.Push(part);
    }

    public virtual void AddUniquePart(Array list, PLPart addPart)
    {
        int i = 0;
        for (; i < list.length; i++)
        {
            if (RuntimeServices.EqualityOperator(addPart, list[i]))
            {
                break;
            }
        }
        // i reaching the length means no match was found.
        if (i == list.length)
        {
            list.Push(addPart);
        }
    }

    /// <summary>
    /// Membership test against the parts' listPart only.
    /// </summary>
    public virtual bool ExistPartInParts(PLPart part, PLParts parts)
    {
        Array listPart = parts.listPart;
        for (int i = 0; i < listPart.length; i++)
        {
            if (RuntimeServices.EqualityOperator(part, listPart[i]))
            {
                return true;
            }
        }
        return false;
    }
}
