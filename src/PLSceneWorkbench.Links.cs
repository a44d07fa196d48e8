/*
 * Keeps track of the connection points ("links") between parts on the workbench and keeps their
 * visuals and counters in step. Lookup helpers search the selected slot's parts for the link,
 * owning part or assemble group that has a given point GameObject. CreateLink, DestroyLink and
 * ChangeWeakLink connect, disconnect or weaken a pair of points. Each connection is stored on both
 * sides: each side's link has point1/shape1 set to the other side's point0/shape0, and these are
 * set and cleared together. A drawn connection is a LineRenderer on one side's point shape,
 * enabled while the line shows. UpdateLink, AnimationLinkLine and ResizeLink keep enabled lines
 * matched to point positions and camera scale.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

public partial class PLSceneWorkbench : PLScene
{
    /// <summary>
    /// Returns the index in listAssemble of the first assemble whose listLink holds a link with
    /// point0 equal to srcFind, or -1 if none has it. CreateLink and DestroyLink use this index to
    /// change that assemble's countOfLink.
    /// </summary>
    public virtual int FindAvailablePartIndexByPoint0 (GameObject srcFind) {
        PLParts parts = this.p_content.p_selectedSlot.parts;
        Array listAssemble = parts.listAssemble;
        
        for(int idxAssemble=0; idxAssemble<listAssemble.length; idxAssemble++) {
            PLAssemble assemble = ((PLAssemble)listAssemble[idxAssemble]);
            Array links = assemble.listLink;
            for(int idx1=0; idx1<links.length; idx1++) {
                PLLink link = ((PLLink)links[idx1]);
                if (link.point0 == srcFind) {
                    return idxAssemble;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Searches only listPart, not assembledPart, and returns the first part owning a link whose
    /// point0 is srcFind, or null. DestroyLink uses this variant to decide the colors of both
    /// points.
    /// </summary>
    public virtual PLPart FindPartByPoint0_old (GameObject srcFind) {
        PLParts parts = p_content.p_selectedSlot.parts;
        Array listPart = parts.listPart;
        PLPart part = null;
        for(int idx0=0; idx0<listPart.length; idx0++) {
            part = ((PLPart)listPart[idx0]);
            Array links = part.links;
            for(int idx1=0; idx1<links.length; idx1++) {
                PLLink link = ((PLLink)links[idx1]);
                if (link.point0 == srcFind) return part;
            }
        }
        return null;
    }

    /// <summary>
    /// Like FindPartByPoint0_old, but checks parts.assembledPart first. Loop index 0 maps to
    /// assembledPart and index i to listPart[i-1], so with 3 parts it visits 4 entries.
    /// assembledPart and its links are read without a null check.
    /// </summary>
    public virtual PLPart FindPartByPoint0 (GameObject srcFind) {
        PLParts parts = p_content.p_selectedSlot.parts;
        Array listPart = parts.listPart;
        PLPart part = null;
        for (int idxPart=0; idxPart<listPart.length+1; idxPart++) {
            if (idxPart == 0) part = parts.assembledPart;
            else part = ((PLPart)listPart[idxPart-1]);
            Array links = part.links;
            for(int idxLink=0; idxLink<links.length; idxLink++) {
                var link = ((PLLink)links[idxLink]);
                if (link.point0 == srcFind) return part;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses p_content.p_selectedParts rather than the selected slot's parts used by the lookups
    /// above.
    /// </summary>
    public virtual bool IsAssembledPart (PLPart part) {
        return this.IsAssembledPart (this.p_content.p_selectedParts, part);
    }

    /// <summary>
    /// A part counts as assembled unless it is found in unassembledListPart, compared with the Boo
    /// runtime equality operator. So an empty unassembled list, or a part not held in parts at all,
    /// also yields true.
    /// </summary>
    public virtual bool IsAssembledPart (PLParts parts, PLPart part) {
        Array listUnassemblePart = parts.unassembledListPart;
        for(int idx=0; idx<listUnassemblePart.length; idx++) {
            if (RuntimeServices.EqualityOperator(part, listUnassemblePart[idx])) return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the first part in listPart whose object's transform is srcPoint's transform or any
    /// of its ancestors. The inner loop walks parent by parent up to the root, so a point nested
    /// under a part's hierarchy is found. Returns null if no part encloses it.
    /// </summary>
    public virtual PLPart FindPartBySource (GameObject srcPoint) {
        Array listPart = this.p_content.p_selectedSlot.parts.listPart;
        for(int idxPart=0; idxPart<listPart.length; idxPart++) {
            PLPart part = ((PLPart)listPart[idxPart]);
            Transform transformPart = part.@object.transform;
            for (Transform transform=srcPoint.transform; transform != null; transform=transform.transform.parent) {
                if (transform == transformPart) return part;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the link itself rather than its owner. Because a connected link's point1 is the
    /// other side's point0, calling this with link.point1 finds the counterpart link. Only listPart
    /// is searched.
    /// </summary>
    public virtual PLLink FindLinkByPoint0 (GameObject srcFind) {
        Array listPart = this.p_content.p_selectedSlot.parts.listPart;
        for(int idx0=0; idx0<listPart.length; idx0++) {
            PLPart part = ((PLPart)listPart[idx0]);
            for(int idx1=0; idx1<part.links.length; idx1++) {
                PLLink link = ((PLLink)part.links[idx1]);
                if (link.point0 == srcFind) return link;
            }
        }
        return null;
    }

    /// <summary>
    /// Starts a drag from a link point. With enable true, it returns early if a line is already
    /// shown. Otherwise it highlights the point, shows the drag marker at the point (alpha 1) and
    /// animates it. It records the link as p_selectedLink and starts a zero-length line at the
    /// point. With enable false, it restores the point's normal texture and color, hides the marker
    /// with alpha 0 and disables the line.
    /// </summary>
    public virtual void EnableLink (PLLink link, bool enable) {
        GameObject shapePoint = link.shape0;
        LineRenderer lineRenderer = null; 

        LineRenderer lineRendererPoint0 = shapePoint.GetComponent(typeof(LineRenderer)) as LineRenderer;
        LineRenderer lineRendererPoint1 = shapePoint.GetComponent(typeof(LineRenderer)) as LineRenderer;

        if (enable) {
            if (lineRendererPoint0.enabled || lineRendererPoint1.enabled) return;
            lineRenderer = lineRendererPoint0;
            Camera camBillboard = this.p_mainFrm.p_camBillboard;
            // World-space size of the on-screen extents p_extentsOfPoint2D, measured as the
            // difference of two ScreenToWorldPoint results; its x part becomes the line width, the
            // same measure ResizeLink uses for the point quads.
            float lengthX = (camBillboard.ScreenToWorldPoint(this.p_extentsOfPoint2D) - camBillboard.ScreenToWorldPoint(Vector3.zero)).x;

            shapePoint.renderer.material.mainTexture = this.p_texAssemPointSelected;
            
            Vector3 posPoint = shapePoint.transform.position;
            Transform transform = this.p_objAssemPointDrag.transform;
            Material material = this.p_objAssemPointDrag.renderer.material;
            
            transform.position = posPoint;
            transform.localScale = Vector3.one;
            Color colorDrag = material.color;
            colorDrag.a = 1;
            material.color = colorDrag;
            // Texture arrays and s_colorStrong are indexed by link.type - 1, so type 1 uses
            // element 0 and types start at 1.
            material.mainTexture = this.p_texAssemPointDrag[link.type - 1];
            material.color = s_colorStrong[link.type - 1];

            // Animates the drag marker between 1.0 and 2.8 over 0.3 seconds, starting at once,
            // with the trigonal control.
            this.p_mainFrm.StartAnimationObject(      
                            this.p_objAssemPointDrag,
                            1.0f, 2.8f,
                            0.0f,
                            0.3f,
                            PL_ANICTRLTYPE.TRIGONAL,
                            PL_ANIPARAM.NONE
                        );
            this.p_content.p_selectedLink = link;
            
            lineRenderer.material.color = s_colorStrong[link.type - 1];
            lineRenderer.SetWidth(lengthX, lengthX);
            // Both ends start at the point; CreateLink later moves end 1 to the target point and
            // UpdateLink keeps both ends on their points.
            lineRenderer.SetPosition(0, posPoint);
            lineRenderer.SetPosition(1, posPoint);
            lineRenderer.enabled = true;
            link.timeLinked = 0.001f;
        }
        else {
            if (!lineRendererPoint0.enabled && !lineRendererPoint1.enabled) return;
            if (lineRendererPoint0.enabled) lineRenderer = lineRendererPoint0; else lineRenderer = lineRendererPoint1;
            shapePoint.renderer.material.mainTexture = this.p_texAssemPointNormal[link.type - 1];
            shapePoint.renderer.material.color = s_colorStrong[link.type - 1];
            Color colorDrag = this.p_objAssemPointDrag.renderer.material.color;
            colorDrag.a = 0;
            this.p_objAssemPointDrag.renderer.material.color = colorDrag;
            lineRenderer = shapePoint.GetComponent(typeof(LineRenderer)) as LineRenderer;
            lineRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Completes a connection whose line EnableLink has already started. It does nothing when link
    /// or link.point1 is null. It pins the line's far end on shape1 and sends the drag marker to
    /// the target point, shrinking it to 0.05 scale and a transparent color. It then mirrors the
    /// connection onto the counterpart link, lowers countOfLink on the assembles of both points,
    /// plays sound clip 2 and calls SetLever.
    /// </summary>
    public virtual void CreateLink (PLLink link) {
        if (link == null || link.point1 == null) return;
        LineRenderer lineRenderer = link.shape0.GetComponent(typeof(LineRenderer)) as LineRenderer;
        Vector3 pos = link.shape1.transform.position;

        lineRenderer.SetPosition(1, pos);
        lineRenderer.material.color = s_colorStrong[link.type - 1];
        link.shape0.renderer.material.color = s_colorStrong[link.type - 1];

        this.p_objAssemPointDrag.transform.position = pos;
        link.shape1.renderer.material.mainTexture = this.p_texAssemPointSelected;
        
        PLObjRef srcFactor = new PLObjRef(pos, Quaternion.identity, Vector3.one, s_colorStrong[link.type - 1]);
        PLObjRef dstFactor = new PLObjRef(pos, Quaternion.identity, Vector3.one * 0.05f, s_colorStrongTrans);

        this.p_mainFrm.StartAnimationObject(
                        this.p_objAssemPointDrag,
                        srcFactor, dstFactor,
                        0.0f,
                        0.3f,
                        PL_ANICTRLTYPE.TRIGONAL,
                        PL_ANIPARAM.NONE
                    );
        // link.point1 must be the point0 of a link in listPart; otherwise the lookup yields null
        // and the next line throws.
        var counterLink = this.FindLinkByPoint0(link.point1);
        counterLink.point1 = link.point0;
        counterLink.shape1 = link.shape0;
        
        var assemble = null as PLAssemble;
        PLParts parts = p_content.p_selectedSlot.parts;
        Array listAssemble = parts.listAssemble;
        
        // If both points belong to the same assemble, idx0 equals idx1 and that assemble's
        // countOfLink drops by 2 in total.
        int idx0 = this.FindAvailablePartIndexByPoint0(link.point0);
        int idx1 = this.FindAvailablePartIndexByPoint0(link.point1);

        if (idx0 > -1) {
            assemble = ((PLAssemble)listAssemble[idx0]);
            assemble.countOfLink--;
        }
        if (idx1 > -1) {
            assemble = ((PLAssemble)listAssemble[idx1]);
            assemble.countOfLink--;
        }
        this.p_mainFrm.Play((AudioClip)this.p_listSoundclip[2]);
        this.SetLever();
    }

    /// <summary>
    /// Coroutine that removes a connection. It finds the shape whose line is enabled, trying shape0
    /// and then shape1, and stops if neither has one. It fades the line's width to 0 and its color
    /// to red. It then resets both points, restores countOfLink and clears point1/shape1 and weak
    /// on both sides.
    /// </summary>
    public virtual IEnumerator DestroyLink (PLLink link) {
        if (link == null || link.point1 == null) yield break;
        GameObject shape = link.shape0;
        LineRenderer lineRenderer = shape.GetComponent(typeof(LineRenderer)) as LineRenderer;
        if (!lineRenderer.enabled) {
            shape = link.shape1;
            lineRenderer = shape.GetComponent(typeof(LineRenderer)) as LineRenderer;
        }
        if (!lineRenderer.enabled) yield break;
        // Cleared here and set again only after the final wait, so if the coroutine is stopped in
        // between, the bit stays cleared.
        this.p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
        
        this.p_mainFrm.Play((AudioClip)this.p_listSoundclip[3]);

        Camera camBillboard = this.p_mainFrm.p_camBillboard;
        float lengthX = (camBillboard.ScreenToWorldPoint(this.p_extentsOfPoint2D) - camBillboard.ScreenToWorldPoint(Vector3.zero)).x;
        this.p_mainFrm.StartAnimationObject(
                        shape,
                        lengthX, 0, 0,
                        0.3f, 
                        PL_ANICTRLTYPE.LINEAR,
                        PL_ANIPARAM.LINERENDERER
                    );
        this.p_mainFrm.StartAnimationObject(
                        shape,
                        s_colorStrong[link.type - 1], Color.red, 0,
                        0.3f, 
                        PL_ANICTRLTYPE.LINEAR, 
                        PL_ANIPARAM.LINERENDERER
                    );
        // The 0.35-second wait outlasts the 0.3-second animations, so the line has faded before it
        // is disabled.
        yield return new WaitForSeconds(0.35f);

        lineRenderer.enabled = false;
        
        PLPart selectedPart = this.p_content.p_selectedPart;
        PLPart assembledPart = this.p_content.p_selectedParts.assembledPart;
        Color dstColor;
        
        GameObject src = link.shape0;
        GameObject dst = link.shape1;
        
        PLPart part = this.FindPartByPoint0_old(link.point0);
        // Strong color when the part is the selected one, or when it counts as assembled while the
        // assembled part is selected; otherwise the transparent color.
        if (RuntimeServices.EqualityOperator(part, selectedPart) || (this.IsAssembledPart(part) && RuntimeServices.EqualityOperator(selectedPart, assembledPart))) dstColor = s_colorStrong[link.type - 1];
        else dstColor = s_colorStrongTrans;
        
        src.renderer.material.mainTexture = this.p_texAssemPointNormal[link.type - 1];
        src.renderer.material.color = dstColor;
        
        // Points snap to 0.1 scale and then animate back to scale 1 over 0.2 seconds.
        src.transform.localScale = Vector3.one * 0.1f;  
        src.transform.rotation = Quaternion.identity;

        PLObjRef srcFactor = new PLObjRef(src.transform.position, Quaternion.identity, src.transform.localScale);
        PLObjRef dstFactor = new PLObjRef(src.transform.position, Quaternion.identity, Vector3.one);
        this.p_mainFrm.StartAnimationObject(src,
                        srcFactor, dstFactor,
                        0,
                        0.2f,
                        PL_ANICTRLTYPE.TRIGONAL,
                        PL_ANIPARAM.NONE
                    );
        PLPart counterPart = this.FindPartByPoint0_old(link.point1);
        if (RuntimeServices.EqualityOperator(counterPart, selectedPart) || (this.IsAssembledPart(counterPart) && RuntimeServices.EqualityOperator(selectedPart, assembledPart))) dstColor = s_colorStrong[link.type - 1];
        else dstColor = s_colorStrongTrans;
        
        dst.renderer.material.mainTexture = this.p_texAssemPointNormal[link.type - 1];
        dst.renderer.material.color = dstColor;
        
        dst.transform.localScale = Vector3.one * 0.1f;
        dst.transform.rotation = Quaternion.identity;
        srcFactor = new PLObjRef(dst.transform.position, Quaternion.identity, dst.transform.localScale);
        dstFactor = new PLObjRef(dst.transform.position, Quaternion.identity, Vector3.one);
        this.p_mainFrm.StartAnimationObject(dst, srcFactor, dstFactor, 0, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
        
        var assemble = null as PLAssemble;
        PLParts parts = this.p_content.p_selectedSlot.parts;
        Array listAssemble = parts.listAssemble;
        // Undoes the decrements made in CreateLink. It must run while link.point1 is still set,
        // because point1 is nulled further down.
        int idx0 = this.FindAvailablePartIndexByPoint0(link.point0);
        int idx1 = this.FindAvailablePartIndexByPoint0(link.point1);
        if (idx0 > -1) {
            assemble = ((PLAssemble)listAssemble[idx0]);
            assemble.countOfLink++;
        }
        if (idx1 > -1) {
            assemble = ((PLAssemble)listAssemble[idx1]);
            assemble.countOfLink++;
        }

        link.shape0.renderer.material.color = s_colorStrong[link.type - 1];
        link.shape1.renderer.material.color = s_colorStrong[link.type - 1];
        
        // The counterpart is looked up through link.point1, so this must come before link.point1
        // is cleared two lines later.
        var counterLink = this.FindLinkByPoint0(link.point1);
        counterLink.point1 = null;
        counterLink.shape1 = null;
        link.point1 = null;
        link.shape1 = null;

        link.weak = false;
        counterLink.weak = false;


        this.SetLever();
        
        yield return new WaitForSeconds(0.3f);

        // Re-enables the view bit cleared at the start, after another 0.3-second wait.
        this.p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
        
    }

    /// <summary>
    /// Coroutine that toggles a connection between strong and weak. Like DestroyLink, it quits
    /// unless link.point1 is set and one of the shapes has its line enabled. It sets weak on both
    /// sides, then animates the line color and both point colors between the type's strong color
    /// and s_colorWeak. It also animates both point scales between 1.0 and 2.4 (weak is the
    /// larger), then waits 0.35 seconds.
    /// </summary>
    public virtual IEnumerator ChangeWeakLink (PLLink link, bool weak) {
        if (link == null || link.point1 == null) yield break;
        GameObject shape = link.shape0;
        LineRenderer lineRenderer = shape.GetComponent(typeof(LineRenderer)) as LineRenderer;
        if (!lineRenderer.enabled) {
            shape = link.shape1;
            lineRenderer = shape.GetComponent(typeof(LineRenderer)) as LineRenderer;
        }
        if (!lineRenderer.enabled) yield break;
        
        var counterLink = this.FindLinkByPoint0(link.point1);

        link.weak = weak;
        counterLink.weak = weak;

        // These starting values are replaced in both branches below.
        var colorSrc = new Color();
        var colorDst = new Color();
        var scaleSrc = 1.0f;
        var scaleDst = 0.0f;

        if (weak) {
            colorSrc = s_colorStrong[link.type - 1];
            colorDst = s_colorWeak;
            scaleSrc = 1.0f;
            scaleDst = 2.4f;
        }
        else {
            colorSrc = s_colorWeak;
            colorDst = s_colorStrong[link.type - 1];
            scaleSrc = 2.4f;
            scaleDst = 1.0f;
        }
        
        this.p_mainFrm.StartAnimationObject(shape, colorSrc, colorDst, 0, 0.3f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.LINERENDERER);
        this.p_mainFrm.StartAnimationObject(link.shape0, colorSrc, colorDst, 0, 0.3f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.NONE);
        this.p_mainFrm.StartAnimationObject(link.shape1, colorSrc, colorDst, 0, 0.3f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.NONE);
        
        this.p_mainFrm.StartAnimationObject(link.shape0, scaleSrc, scaleDst, 0, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
        this.p_mainFrm.StartAnimationObject(link.shape1, scaleSrc, scaleDst, 0, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
        
        yield return new WaitForSeconds(0.35f);
    }

    /// <summary>
    /// For each link in the selected parts that has a shape1, starts an animation from the shape
    /// whose line is enabled toward the other shape, using the given start time and duration. Links
    /// whose two shapes both have disabled lines are skipped.
    /// </summary>
    public virtual void AnimationLinkLine (float timeStart, float timeDuring) {
        PLParts parts = p_content.p_selectedParts;
        Array listPart = parts.listPart;
        
        for(int idx0=0; idx0<listPart.length; idx0++) {
            var part = ((PLPart)listPart[idx0]);
            Array links = part.links;
            
            for(int idx1=0; idx1<links.length; idx1++) {
                var link = ((PLLink)links[idx1]);
                GameObject shapeSrc = link.shape1;
                if (shapeSrc == null) { continue; }
                GameObject shapeDst = link.shape0;
                LineRenderer lineRenderer = shapeDst.GetComponent(typeof(LineRenderer)) as LineRenderer;
                if (!lineRenderer.enabled){
                    lineRenderer = shapeSrc.GetComponent(typeof(LineRenderer)) as LineRenderer;
                    if (!lineRenderer.enabled) { continue; }
                    this.p_mainFrm.StartAnimationObject(shapeSrc, shapeDst, timeStart, timeDuring);
                }
                else {
                    this.p_mainFrm.StartAnimationObject(shapeDst, shapeSrc, timeStart, timeDuring);
                }
            }
        }
    }

    /// <summary>
    /// Resizes every link point quad in the selected parts, and the drag marker, to the world size
    /// that p_extentsOfPoint2D covers on the billboard camera. It also updates the width of enabled
    /// lines.
    /// </summary>
    public virtual void ResizeLink () {
        
        Camera camBillboard = p_mainFrm.p_camBillboard;
 
        Vector3 lengthXYZ = camBillboard.ScreenToWorldPoint(p_extentsOfPoint2D) - camBillboard.ScreenToWorldPoint(Vector3.zero);
        float halfX = lengthXYZ.x;
        float halfY = lengthXYZ.y;
 
        // Corners run from -halfX to +halfX and -halfY to +halfY, so the quad is twice the
        // measured size. For example, a difference of (0.1, 0.08) gives a 0.2 by 0.16 quad.
        Vector3[] v = {
             new Vector3(-halfX, -halfY, 0),
             new Vector3( halfX, -halfY, 0),
             new Vector3(-halfX,  halfY, 0),
             new Vector3( halfX,  halfY, 0)
        };
        
        PLParts parts = p_content.p_selectedParts;
        Array listPart = parts.listPart;
        
        for(int idx0=0; idx0<listPart.length; idx0++) {
            var part = ((PLPart)listPart[idx0]);
            Array links = part.links;
            for(int idx1=0; idx1<links.length; idx1++) {
                var link = ((PLLink)links[idx1]);
                GameObject shape = link.shape0;
                MeshFilter meshFilter = shape.GetComponent(typeof(MeshFilter)) as MeshFilter;
                // In Unity, MeshFilter.mesh returns the object's own mesh instance, so each
                // point's vertices are set separately.
                Mesh mesh = meshFilter.mesh;
                mesh.vertices = v;
                mesh.RecalculateBounds();
                
                LineRenderer lineRenderer = shape.GetComponent(typeof(LineRenderer)) as LineRenderer;
                if (lineRenderer.enabled) { lineRenderer.SetWidth(halfX, halfX); }
            }
        }

        MeshFilter meshFilterDrag = p_objAssemPointDrag.GetComponent(typeof(MeshFilter)) as MeshFilter;
        Mesh meshDrag = meshFilterDrag.mesh;
        meshDrag.vertices = v;
        meshDrag.RecalculateBounds();
    }
    
    /// <summary>
    /// Resets each point shape's rotation to identity. For connected links whose line is on shape0,
    /// it moves the line ends to the current point positions. A line held by the other side's shape
    /// is updated when that side's link is visited, because its shape0 is that shape.
    /// </summary>
    public virtual void UpdateLink () {
        PLParts parts = p_content.p_selectedParts;
        Array listPart = parts.listPart;
        for(int idx0=0; idx0<listPart.length; idx0++) {
            var part = ((PLPart)listPart[idx0]);
            for(int idx1=0; idx1<part.links.length; idx1++) {
                var link = ((PLLink)part.links[idx1]);
                GameObject shapePoint0 = link.shape0;
                GameObject shapePoint1 = link.shape1;
                shapePoint0.transform.rotation = Quaternion.identity;
                if (shapePoint1 != null) {
                    shapePoint1.transform.rotation = Quaternion.identity;
                    LineRenderer lineRenderer = shapePoint0.GetComponent(typeof(LineRenderer)) as LineRenderer;
                    if (lineRenderer.enabled) {
                        lineRenderer.SetPosition(0, shapePoint0.transform.position);
                        lineRenderer.SetPosition(1, shapePoint1.transform.position);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles a touch on the runner map. A hit on a runner's map object navigates to that runner
    /// and returns at once, so the arrow areas are not also tested. Otherwise, the left and right
    /// areas move to the previous or next runner index. Those areas share the y offset
    /// s_deviceHeight - 730 and start at x 0 and x 512. Each accepted touch clears
    /// VIEWCHANGEABLE_MAP.
    /// </summary>
    public virtual void UpdateMap () {

        Array listRunner = p_content.p_listRunner;
        for(int idxListRunner=0; idxListRunner<listRunner.length; idxListRunner++) {
            PLRunner runner = ((PLRunner)listRunner[idxListRunner]);
            
            if (p_mainFrm.PLButton(runner.objectMap, this.p_touchPoint)) {
                this.StartNavigationRunner(idxListRunner, true);
                this.p_status &= ~PL_WORKBENCHSTATUS.VIEWCHANGEABLE_MAP;
                return;
            }
        }
        PLRunner selectedRunner = p_content.p_selectedRunner;
        if (p_mainFrm.UI_RectOriginToScreen(0, MainFrm.s_deviceHeight - 730, 512, 44).Contains(this.p_touchPoint)) {  // left
            // The index is passed without clamping, so on the first runner this gives -1.
            this.StartNavigationRunner(selectedRunner.index - 1, true);
            this.p_status &= ~PL_WORKBENCHSTATUS.VIEWCHANGEABLE_MAP;
        }
        else if (p_mainFrm.UI_RectOriginToScreen(512, MainFrm.s_deviceHeight - 730, 1024, 44).Contains(this.p_touchPoint)) {  // right
            this.StartNavigationRunner(selectedRunner.index + 1, true);
            this.p_status &= ~PL_WORKBENCHSTATUS.VIEWCHANGEABLE_MAP;
        }
    }
}
