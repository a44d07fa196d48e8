/*
 * Drives one slot of the runner UI, a textured plane with a frame and a mask that holds the parts
 * of one PLParts group. The constructor lays the planes out from the slot index, fades the slot in
 * and attaches parts through SetParts or, for an interim slot, OpenInterim, which adds one on/off
 * indicator pair per factor. Add appends a part to the parallel listName/listPart arrays and, in
 * interim mode, lays every held part out again from the workbench's p_partPos table. All slots in
 * the content's p_listSlot share one mask material and one top and one bottom mask dummy, which
 * RefreshMaskDummy moves to the slots with the highest and lowest index. CloseInterim hands parts
 * back to their reference transforms, ChangeSlotType rebuilds an interim slot as a normal one, and
 * Destroy tears the slot down.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Holds the UI objects and part bookkeeping for one slot; most work goes through MainFrm helpers
/// for plane creation, layers, colours and timed animations.
/// </summary>
[Serializable]
public class PLSlot : object
{
    /// <summary>
    /// "Slot#" plus the two-digit index; also the prefix for the frame, mask and dummy object
    /// names.
    /// </summary>
    public string name;
    public PLParts parts;
    /// <summary>
    /// Ids of the held parts in insertion order; a position here is what GetPart and GetObject take
    /// as their index.
    /// </summary>
    public Array listName;
    /// <summary>
    /// Parts in the same order as listName; lookups match on part id, not on position in this
    /// array.
    /// </summary>
    public Array listPart;
    /// <summary>
    /// Number of Add calls since the last reset; in interim mode it is compared with
    /// parts.countOfFactor to pick the indicator to light.
    /// </summary>
    public int countOfFactor;
    public GameObject shape;
    public GameObject shapeFrame;
    public GameObject shapeMask;
    public GameObject shapeMaskTop;
    public GameObject shapeMaskBottom;
    /// <summary>
    /// Local y of the shape at rest; hiding subtracts twice the shape height from it and Show(true)
    /// returns to it.
    /// </summary>
    public float shape_y;
    /// <summary>
    /// World size of the shape, used to turn 0..1 positions inside the slot into local offsets
    /// around its centre.
    /// </summary>
    public Vector3 shapeSize;
    public bool interim;
    /// <summary>
    /// Indicator planes, one on and one off per factor of the parts, created by OpenInterim and
    /// removed by CloseInterim or ChangeSlotType.
    /// </summary>
    public Array interimSlotPartOff;
    public Array interimSlotPartOn;
    public bool activated;
    public MainFrm mainFrm;
    public PLSceneWorkbench workbench;
    /// <summary>
    /// Slot order; FindTopSlot and FindBottomSlot compare this value and the layout x is derived
    /// from it.
    /// </summary>
    public int index;
    /// <summary>
    /// World distance from the runner camera's x to a point one slot interval right of screen
    /// centre, set at the end of construction.
    /// </summary>
    public float spaceVertical;
    /// <summary>
    /// Local resting position of the shape; SetIndex recomputes it for a new index without moving
    /// the shape.
    /// </summary>
    public Vector3 posDefault;
    /// <summary>
    /// Layout constants in device pixels: a slot's x is 30 + index * 140, so index 2 gives 310; an
    /// interim slot starts 5 pixels further left and is 133 wide instead of 128.
    /// </summary>
    public int s_minimumFactor;
    public int s_slotInterval;
    public int s_slotFirstPosX;
    public int s_slotFirstPosY;
    /// <summary>
    /// Requires _mainFrm with a workbench and content; _parts may be null, in which case the slot
    /// is built empty.
    /// </summary>
    public PLSlot(PLParts _parts, int idx, bool interimSlot, bool visibled, MainFrm _mainFrm)
    {
        this.s_minimumFactor = 5;
        this.s_slotInterval = 140;
        this.s_slotFirstPosX = 30;
        this.s_slotFirstPosY = 674;
        this.index = idx;
        this.mainFrm = _mainFrm;
        this.workbench = this.mainFrm.p_sceneWorkbench;
        this.listName = new Array();
        this.listPart = new Array();
        this.countOfFactor = 0;
        PLContent content = this.mainFrm.p_content;
        // "d2" pads to two digits, so idx 3 gives "Slot#03".
        this.name = RuntimeServices.op_Addition("Slot#", idx.ToString("d2"));
    
        if (interimSlot)
        {
            // Interim slots use texture 0 for the shape and 2 for the frame, with the shifted,
            // wider rectangle.
            this.shape = this.mainFrm.CreatePlaneByRatioX(this.name, new Rect((float)(this.s_slotFirstPosX - 5 + idx * this.s_slotInterval), (float)this.s_slotFirstPosY, 133F, 88F), content.p_texSlot[0], this.mainFrm.p_camRunnerUI, "Slot", 201, false);
            this.shapeFrame = this.mainFrm.CreatePlaneByRatioX(RuntimeServices.op_Addition(this.name, "Frame"), new Rect((float)(this.s_slotFirstPosX - 5 + idx * this.s_slotInterval), (float)this.s_slotFirstPosY, 133F, 88F), content.p_texSlot[2], this.mainFrm.p_camRunnerUI, "Slot", 201, false);
        }
        else
        {
            // Normal slots use textures 1 and 3, with the shape drawn at order 200 below the
            // frame's 201.
            this.shape = this.mainFrm.CreatePlaneByRatioX(this.name, new Rect((float)(this.s_slotFirstPosX + idx * this.s_slotInterval), (float)this.s_slotFirstPosY, 128F, 88F), content.p_texSlot[1], this.mainFrm.p_camRunnerUI, "Slot", 200, false);
            this.shapeFrame = this.mainFrm.CreatePlaneByRatioX(RuntimeServices.op_Addition(this.name, "Frame"), new Rect((float)(this.s_slotFirstPosX + idx * this.s_slotInterval), (float)this.s_slotFirstPosY, 128F, 88F), content.p_texSlot[3], this.mainFrm.p_camRunnerUI, "Slot", 201, false);
        }
    
        // The frame is moved 3 units toward the camera and then parented, so it stays in front and
        // follows the shape.
        Vector3 framePos = this.shapeFrame.transform.position;
        framePos.z = framePos.z - 3F;
        this.shapeFrame.transform.position = framePos;
        this.shapeFrame.transform.parent = this.shape.transform;
        // The mask starts 10 pixels left of and above the slot and is 140 by 108, so it reaches
        // past the shape on every side; it sits 2 units forward, between shape and frame.
        this.shapeMask = this.mainFrm.CreatePlaneByRatioX(RuntimeServices.op_Addition(this.name, "Mask"), new Rect((float)(this.s_slotFirstPosX + idx * this.s_slotInterval - 10), (float)(this.s_slotFirstPosY - 10), 140F, 108F), null, this.mainFrm.p_camRunnerUI, "Slot", 201, false);
        Vector3 maskPos = this.shapeMask.transform.position;
        maskPos.z = maskPos.z - 2F;
        this.shapeMask.transform.position = maskPos;
        this.shapeMask.transform.parent = this.shape.transform;
        this.shapeMaskTop = null;
        this.shapeMaskBottom = null;
        Array listSlot = content.p_listSlot;
        int slotCount = listSlot.length;
    
        // With no slots yet in p_listSlot a new material with the MaskSlot shader is made; every
        // later slot reuses the first slot's shared material instead of making its own.
        if (slotCount == 0)
        {
            Material maskMaterial = new Material(Shader.Find("Shaders/MaskSlot"));
            maskMaterial.mainTexture = content.p_texSlotMask;
            this.shapeMask.renderer.sharedMaterial = maskMaterial;
        }
        else
        {
            this.shapeMask.renderer.sharedMaterial = (listSlot[0] as PLSlot).shapeMask.renderer.sharedMaterial;
        }
    
        // Considers this slot together with p_listSlot, so with an empty list this slot is both
        // top and bottom and receives both dummies.
        this.RefreshMaskDummy();
        this.shapeSize = this.shape.renderer.bounds.size;
        // The shape is made transparent and then animated to white over 0.3 seconds, giving a
        // fade-in.
        Color shapeColor = this.shape.renderer.material.color;
        shapeColor.a = 0F;
        this.shape.renderer.material.color = shapeColor;
        this.mainFrm.StartAnimationObject(this.shape, new Color(1F, 1F, 1F, 0F), Color.white, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF);
        Vector3 shapeLocalPos = this.shape.transform.localPosition;
        // Depth is set relative to the runner camera so the slot sits at the shared slot depth
        // inside the camera's space.
        shapeLocalPos.z = PLScene.s_depthSlotShape - PLScene.s_depthCamRunner;
        this.shape.transform.localPosition = shapeLocalPos;
        // Resting y and posDefault are recorded before any hiding below, so they hold the visible
        // position.
        this.shape_y = this.shape.transform.localPosition.y;
        this.posDefault.x = this.shape.transform.localPosition.x;
        this.posDefault.y = this.shape.transform.localPosition.y;
        this.posDefault.z = this.shape.transform.localPosition.z;
        this.interimSlotPartOn = new Array();
        this.interimSlotPartOff = new Array();
        // Interim slots attach parts through OpenInterim and normal slots through SetParts.
        if (!RuntimeServices.EqualityOperator(_parts, null))
        {    
            if (interimSlot)
            {
                this.OpenInterim(_parts, visibled);
            }
            else
            {
                this.SetParts(_parts);
            }    
        }
    
        // The pixel offset is Screen.width * 140 / s_deviceWidth, computed in integers, so the
        // interval is scaled to the real screen and the fraction is dropped before adding half the
        // screen width.
        this.spaceVertical = this.mainFrm.p_camRunnerUI.ScreenToWorldPoint(new Vector2((float)(Screen.width * this.s_slotInterval / MainFrm.s_deviceWidth + Screen.width / 2), 0F)).x - this.mainFrm.p_camRunner.transform.position.x;
    
        // A slot created hidden is pushed down by twice its height; Show(true) later restores
        // shape_y.
        if (!(visibled))
        {
            Vector3 hiddenPos = this.shape.transform.localPosition;
            hiddenPos.y = this.shape_y - this.shape.renderer.bounds.size.y * 2F;
            this.shape.transform.localPosition = hiddenPos;
        }
    
        // interim is assigned only after parts are attached, so any Add run by SetParts during
        // construction sees it as false.
        this.activated = true;
        this.interim = interimSlot;
    }
    
    /// <summary>
    /// Builds a 40 by 140 plane with the MaskSlotDummy shader beside editSlot's mask: it is centred
    /// on the mask, then moved along x by the mask's half width plus its own so the two edges meet,
    /// to the right for top and to the left for bottom. It is parented to editSlot's shape so it
    /// moves with it, but is named after this slot. A null editSlot creates nothing.
    /// </summary>
    public virtual void MakeMaskDummy(PLSlot editSlot, bool makeTop)
    {
        if (RuntimeServices.EqualityOperator(editSlot, null))
        {
            return;
        }
    
        Bounds maskBounds = editSlot.shapeMask.renderer.bounds;
        GameObject dummy = this.mainFrm.CreatePlaneByRatioX(String.Empty, new Rect(0F, 0F, 40F, 140F), null, this.mainFrm.p_camRunnerUI, "Slot", 201, false);
        // Only extents are read from these bounds, so taking them before the plane is moved does
        // not matter.
        Bounds dummyBounds = dummy.renderer.bounds;
        Transform dummyTransform = dummy.transform;
        dummyTransform.position = maskBounds.center;
        dummyTransform.parent = editSlot.shape.transform;
        dummy.renderer.sharedMaterial = new Material(Shader.Find("Shaders/MaskSlotDummy"));
    
        if (makeTop)
        {
            dummy.name = RuntimeServices.op_Addition(this.name, "MaskTop");
            Vector3 topPos = dummyTransform.position;
            topPos.x = dummyTransform.position.x + (maskBounds.extents.x + dummyBounds.extents.x);
            dummyTransform.position = topPos;
            editSlot.shapeMaskTop = dummy;
        }
        else
        {
            dummy.name = RuntimeServices.op_Addition(this.name, "MaskBottom");
            Vector3 bottomPos = dummyTransform.position;
            bottomPos.x = dummyTransform.position.x - (maskBounds.extents.x + dummyBounds.extents.x);
            dummyTransform.position = bottomPos;
            editSlot.shapeMaskBottom = dummy;
        }
    }
    
    /// <summary>
    /// Keeps the top dummy on the slot with the highest index and the bottom dummy on the lowest.
    /// When no slot holds a dummy one is created; when another slot holds it, the same object is
    /// handed to the new holder and the old holder's field is cleared. The local position is saved
    /// before reparenting and restored after, so the dummy keeps its offset from the shape rather
    /// than its world position: moving from index 2 to index 3 shifts it one slot interval.
    /// </summary>
    public virtual void RefreshMaskDummy()
    {
        Array listSlot = this.mainFrm.p_content.p_listSlot;
        PLSlot topSlot = this.FindTopSlot(listSlot);
        PLSlot topHolder = this.FindPartHasDummyTop(listSlot);
    
        if (RuntimeServices.EqualityOperator(topHolder, null))
        {
            this.MakeMaskDummy(topSlot, true);
        }
        else if (!RuntimeServices.EqualityOperator(topSlot, topHolder))
        {
            topSlot.shapeMaskTop = topHolder.shapeMaskTop;
            topHolder.shapeMaskTop = null;
            Vector3 localPos = topSlot.shapeMaskTop.transform.localPosition;
            topSlot.shapeMaskTop.transform.parent = topSlot.shape.transform;
            topSlot.shapeMaskTop.transform.localPosition = localPos;
        }
    
        PLSlot bottomSlot = this.FindBottomSlot(listSlot);
        PLSlot bottomHolder = this.FindPartHasDummyBottom(listSlot);
    
        if (RuntimeServices.EqualityOperator(bottomHolder, null))
        {
            this.MakeMaskDummy(bottomSlot, false);
        }
        else if (!RuntimeServices.EqualityOperator(bottomSlot, bottomHolder))
        {
            bottomSlot.shapeMaskBottom = bottomHolder.shapeMaskBottom;
            bottomHolder.shapeMaskBottom = null;
            Vector3 localPos = bottomSlot.shapeMaskBottom.transform.localPosition;
            bottomSlot.shapeMaskBottom.transform.parent = bottomSlot.shape.transform;
            bottomSlot.shapeMaskBottom.transform.localPosition = localPos;
        }
    }
    
    /// <summary>
    /// Returns this slot if it holds a top dummy, else the first slot in the list that does, else
    /// null; the checks use Unity's object truth test, so a destroyed dummy counts as absent.
    /// </summary>
    public virtual PLSlot FindPartHasDummyTop(Array listSlot)
    {
        if (this.shapeMaskTop)
        {
            return this;
        }
    
        int i = 0;
    
        while (i < listSlot.length)
        {
            object item = listSlot[i];
    
            if (!(item is PLSlot))
            {
                // Entries of the untyped Array are converted to PLSlot when they are not already
                // one.
                item = RuntimeServices.Coerce(item, typeof(PLSlot));
            }
    
            PLSlot slot = (PLSlot)item;
    
            if (slot.shapeMaskTop)
            {
                return slot;
            }
    
            ++i;
        }
    
        return null;
    }
    
    /// <summary>
    /// Same search as FindPartHasDummyTop, for the bottom dummy.
    /// </summary>
    public virtual PLSlot FindPartHasDummyBottom(Array listSlot)
    {
        if (this.shapeMaskBottom)
        {
            return this;
        }
    
        int i = 0;
    
        while (i < listSlot.length)
        {
            object item = listSlot[i];
    
            if (!(item is PLSlot))
            {
                item = RuntimeServices.Coerce(item, typeof(PLSlot));
            }
    
            PLSlot slot = (PLSlot)item;
    
            if (slot.shapeMaskBottom)
            {
                return slot;
            }
    
            ++i;
        }
    
        return null;
    }
    
    /// <summary>
    /// Returns the slot with the largest index, starting from this slot, so an empty list returns
    /// this. With this at index 1 and the list holding indices 0, 1, 2 the result is the index-2
    /// slot; on a tie the one found first is kept because the test is strict.
    /// </summary>
    public virtual PLSlot FindTopSlot(Array listSlot)
    {
        int topIndex = this.index;
        PLSlot topSlot = this;
        int i = 0;
    
        while (i < listSlot.length)
        {
            object item = listSlot[i];
    
            if (!(item is PLSlot))
            {
                item = RuntimeServices.Coerce(item, typeof(PLSlot));
            }
    
            PLSlot slot = (PLSlot)item;
    
            if (topIndex < slot.index)
            {
                topIndex = slot.index;
                topSlot = slot;
            }
    
            ++i;
        }
    
        return topSlot;
    }
    
    /// <summary>
    /// Mirror of FindTopSlot: returns the slot with the smallest index, starting from this slot.
    /// </summary>
    public virtual PLSlot FindBottomSlot(Array listSlot)
    {
        int bottomIndex = this.index;
        PLSlot bottomSlot = this;
        int i = 0;
    
        while (i < listSlot.length)
        {
            object item = listSlot[i];
    
            if (!(item is PLSlot))
            {
                item = RuntimeServices.Coerce(item, typeof(PLSlot));
            }
    
            PLSlot slot = (PLSlot)item;
    
            if (bottomIndex > slot.index)
            {
                bottomIndex = slot.index;
                bottomSlot = slot;
            }
    
            ++i;
        }
    
        return bottomSlot;
    }
    
    /// <summary>
    /// Attaches a parts group to a normal slot: the assembled part is placed at the shape's
    /// position and parented to it, the name and part lists are emptied and replaced, and then the
    /// assembled part is added first and each unassembled part after it, so position 0 is always
    /// the assembled part.
    /// </summary>
    public virtual void SetParts(PLParts _parts)
    {
        this.parts = _parts;
        this.parts.slot = this;
        Transform assembledTransform = this.parts.assembledPart.@object.transform;
        Transform shapeTransform = this.shape.transform;
        assembledTransform.position = shapeTransform.position;
        assembledTransform.parent = shapeTransform;
        if (!RuntimeServices.EqualityOperator(this.listName, null))
        {
            this.listName.Clear();
        }
    
        if (!RuntimeServices.EqualityOperator(this.listPart, null))
        {
            this.listPart.Clear();
        }
    
        this.listName = new Array();
        this.listPart = new Array();
        // loadData true makes Add skip its staggered layout animations and light the indicator
        // without a fade.
        this.Add(this.parts.assembledPart, true);
        Array unassembled = this.parts.unassembledListPart;
        int i = 0;
    
        while (i < unassembled.length)
        {
            object item = unassembled[i];
    
            if (!(item is PLPart))
            {
                item = RuntimeServices.Coerce(item, typeof(PLPart));
            }
    
            this.Add((PLPart)item, true);
            ++i;
        }
    }
    
    /// <summary>
    /// Adds without the immediate path, so interim placement is animated.
    /// </summary>
    public virtual int Add(PLPart part, bool loadData)
    {
        return this.Add(part, loadData, false);
    }
    
    /// <summary>
    /// Returns the position the part takes in listName, which is the list length before the push,
    /// so the first part gets 0.
    /// </summary>
    public virtual int Add(PLPart part, bool loadData, bool immediately)
    {
        GameObject obj = part.@object;
        int addedIndex = this.listName.length;
        this.listPart.Push(part);
        this.listName.Push(part.id);
        this.countOfFactor = this.countOfFactor + 1;
        int i;
        Vector2 partPos;
        Vector3 localPos;
        Color color;
        Color specular;
        PL_ANIPARAM aniParam = PL_ANIPARAM.EXCEPTCOLORPOINTATTACH | PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.LOCALPOS;
        PLObjRef reference = null;
    
        if (RuntimeServices.EqualityOperator(this.parts.assembledPart, part))
        {
            obj.transform.parent = this.parts.assembledPart.@object.transform;
        }
    
        // Marks the part as held by a slot; CloseInterim clears this again.
        part.detached = true;
    
        // Interim slots reparent the part to the shape and then lay out every held part again,
        // because each part's place depends on the new count.
        if (this.interim)
        {
            Vector2[] positions = null;
            PLPart slotPart = null;
            obj.transform.parent = this.shape.transform;
    
            if (loadData)
            {
                this.mainFrm.SetLayerRecursively(part.@object, LayerMask.NameToLayer("Slot"));
            }
    
            Array partPosList = this.workbench.p_partPos;
            i = 0;
    
            // Part i reads array i of p_partPos and picks element countOfFactor-1-i: with three
            // parts, part 0 uses p_partPos[0][2], part 1 uses p_partPos[1][1] and part 2 uses
            // p_partPos[2][0]. The 0..1 position becomes an offset from the shape centre, so x
            // 0.75 with a shape 2 wide gives 0.5, at z -1 in front of the shape.
            while (i < this.countOfFactor)
            {
                slotPart = this.GetPart(i);
                obj = slotPart.@object;
                object posItem = partPosList[i];
    
                if (!(posItem is Vector2[]))
                {
                    posItem = RuntimeServices.Coerce(posItem, typeof(Vector2[]));
                }
    
                positions = (Vector2[])posItem;
                partPos = positions[this.countOfFactor - 1 - i];
                localPos = new Vector3((partPos.x - 0.5F) * this.shapeSize.x, (partPos.y - 0.5F) * this.shapeSize.y, -1F);
    
                // Only the newest part is shrunk to 0.15 scale and given the disabled colours; its
                // rotation comes from the listed part's reference when the slot part has one,
                // otherwise identity.
                if (i == this.countOfFactor - 1)
                {
                    color = PLRunner.COLOR_DISABLEDFACTOR;
                    specular = PLRunner.SPECULAR_DISABLEDFACTOR;
                    reference = slotPart.reference;
                    PLObjRef target = null;
    
                    if (!RuntimeServices.EqualityOperator(reference, null))
                    {
                        object partItem = this.listPart[i];
    
                        if (!(partItem is PLPart))
                        {
                            partItem = RuntimeServices.Coerce(partItem, typeof(PLPart));
                        }
    
                        PLPart listedPart = (PLPart)partItem;
                        target = new PLObjRef(localPos, listedPart.reference.rotate, Vector3.one * 0.15F, color);
                    }
                    else
                    {
                        target = new PLObjRef(localPos, Quaternion.identity, Vector3.one * 0.15F, color);
                    }
    
                    // The immediate path sets scale, position and colours at once; otherwise a 0.6
                    // second transform animation with rolling and a separate specular animation
                    // from white run together.
                    if (immediately)
                    {
                        obj.transform.localPosition = localPos;
                        obj.transform.localScale = Vector3.one * 0.15F;
                        this.mainFrm.SetMaterialColorRecursively(obj, color);
                        this.mainFrm.SetMaterialColorRecursively(obj, specular, PL_COLOR.SPECULAR, true);
                    }
                    else
                    {
                        this.mainFrm.StartAnimationObject(obj, null, target, 0F, 0.6F, PL_ANICTRLTYPE.TRIGONAL, aniParam | PL_ANIPARAM.ROLLING);
                        this.mainFrm.StartAnimationObject(obj, Color.white, specular, 0F, 0.6F, PL_ANICTRLTYPE.TRIGONAL, aniParam | PL_ANIPARAM.SPECULAR);
                    }
                }
                else if (!(loadData))
                {
                    this.mainFrm.StartAnimationObject(obj, localPos, localPos, 0.1F + i * 0.04F, 0.1F, PL_ANICTRLTYPE.SLERP, aniParam);
                }
    
                ++i;
            }
    
            // While factors remain unfilled, the indicator at countOfFactor-1 is turned white;
            // with four factors the second Add lights indicator 1, and the fourth lights none
            // because the count then equals the total. This needs OpenInterim to have created at
            // least that many indicators.
            if (this.countOfFactor < this.parts.countOfFactor)
            {
                object onItem = this.interimSlotPartOn[this.countOfFactor - 1];
    
                if (!(onItem is GameObject))
                {
                    onItem = RuntimeServices.Coerce(onItem, typeof(GameObject));
                }
    
                GameObject partOn = (GameObject)onItem;
    
                if (immediately)
                {
                    partOn.renderer.material.color = Color.white;
                }
                else if (!(loadData))
                {
                    this.mainFrm.StartAnimationObject(partOn, new Color(1F, 1F, 1F, 0F), Color.white, 0F, 0.1F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
                }
                else
                {    
                    partOn.renderer.material.color = Color.white;
                }
            }
        }
        else
        {
            Array partList = this.parts.assembledListPart;
            i = 0;
    
            while (i < partList.length)
            {
                if (RuntimeServices.EqualityOperator(partList[i], part))
                {
                    obj.transform.parent = this.parts.assembledPart.@object.transform;
                    break;
                }
    
                ++i;
            }
    
            partList = this.parts.unassembledListPart;
            i = 0;
    
            while (i < partList.length)
            {
                if (RuntimeServices.EqualityOperator(partList[i], part))
                {
                    obj.transform.parent = this.shape.transform;
                    break;
                }
    
                ++i;
            }
    
            int slotLayer = LayerMask.NameToLayer("Slot");
            this.mainFrm.SetLayerRecursively(obj, slotLayer);
            color = PLRunner.COLOR_DISABLEDFACTOR;
            specular = PLRunner.SPECULAR_DISABLEDFACTOR;
            this.mainFrm.SetMaterialColorRecursively(obj, color);
            this.mainFrm.SetMaterialColorRecursively(obj, specular, PL_COLOR.SPECULAR, true);
        }
    
        return addedIndex;
    }
    
    /// <summary>
    /// Attaches a parts group to an interim slot: the lists and count are reset so later Add calls
    /// start from zero, the assembled part is moved under the shape, and indicator pairs are built
    /// for the factors of this group.
    /// </summary>
    public virtual void OpenInterim(PLParts _parts, bool visibled)
    {
        this.parts = _parts;
        this.parts.slot = this;
        this.listName.Clear();
        this.listPart.Clear();
        this.countOfFactor = 0;
        PLContent content = this.mainFrm.p_content;
        Transform assembledTransform = this.parts.assembledPart.@object.transform;
        Transform shapeTransform = this.shape.transform;
        assembledTransform.position = shapeTransform.position;
        assembledTransform.parent = shapeTransform;
        // Starting from the existing indicator count means a reopened slot only creates the pairs
        // it lacks.
        int i = this.interimSlotPartOn.length;
    
        while (i < this.parts.countOfFactor)
        {
            // Indicators stack upward 8 pixels per factor from y 740, so factor 3 sits at 716,
            // just left of the slot's x.
            GameObject partOn = this.mainFrm.CreatePlaneByRatioX("slotCreatedPartOn", new Rect((float)(this.s_slotFirstPosX - 6 + this.index * this.s_slotInterval), (float)(740 - i * 8), 11F, 13F), content.p_texSlotDim[1], this.mainFrm.p_camRunnerUI, "Slot", 203, true);
            GameObject partOff = this.mainFrm.CreatePlaneByRatioX("slotCreatedPartOff", new Rect((float)(this.s_slotFirstPosX - 6 + this.index * this.s_slotInterval), (float)(740 - i * 8), 11F, 13F), content.p_texSlotDim[0], this.mainFrm.p_camRunnerUI, "Slot", 203, false);
            partOn.transform.parent = shapeTransform;
            partOff.transform.parent = shapeTransform;
            // On and off indicators are placed at local z -4, in front of the frame, and start
            // fully transparent.
            Vector3 onPos = partOn.transform.localPosition;
            onPos.z = -4F;
            partOn.transform.localPosition = onPos;
            Vector3 offPos = partOff.transform.localPosition;
            offPos.z = -4F;
            partOff.transform.localPosition = offPos;
            Color onColor = partOn.renderer.material.color;
            onColor.a = 0F;
            partOn.renderer.material.color = onColor;
            Color offColor = partOff.renderer.material.color;
            offColor.a = 0F;
            partOff.renderer.material.color = offColor;
            this.interimSlotPartOn.Push(partOn);
            this.interimSlotPartOff.Push(partOff);
            ++i;
        }
    
        i = 0;
    
        // Only the off indicators are faded in, each 0.03 seconds after the previous one starting
        // at 0.3 seconds; Add later turns the matching on indicator white.
        while (i < this.parts.countOfFactor)
        {
            this.mainFrm.StartAnimationObject(this.interimSlotPartOff[i], new Color(1F, 1F, 1F, 0F), new Color(1F, 1F, 1F, 1F), 0.3F + i * 0.03F, 0.1F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
            ++i;
        }
    
        this.activated = true;
    }
    
    /// <summary>
    /// Renames the slot and recomputes posDefault for the new index without moving the shape. The
    /// rectangle's y is flipped against the device height before conversion, and the rectangle's
    /// centre is turned into a point local to the UI camera at slot depth. The mask dummies are
    /// refreshed because the top or bottom slot may change with the index.
    /// </summary>
    public virtual void SetIndex(int idx)
    {
        this.name = RuntimeServices.op_Addition("Slot#", idx.ToString("d2"));
        this.shape.name = this.name;
        this.index = idx;
        Camera camUI = this.mainFrm.p_camRunnerUI;
        Rect worldRect;
    
        if (this.interim)
        {
            worldRect = this.mainFrm.UI_RectOriginToWorld(camUI, new Rect((float)(this.s_slotFirstPosX - 5 + this.index * this.s_slotInterval), (float)(MainFrm.s_deviceHeight - this.s_slotFirstPosY), 133F, 88F));
        }
        else
        {
            worldRect = this.mainFrm.UI_RectOriginToWorld(camUI, new Rect((float)(this.s_slotFirstPosX + this.index * this.s_slotInterval), (float)(MainFrm.s_deviceHeight - this.s_slotFirstPosY), 128F, 88F));
        }
    
        this.posDefault = camUI.transform.InverseTransformPoint(new Vector3(worldRect.x + worldRect.width / 2F, worldRect.y + worldRect.height / 2F, PLScene.s_depthSlotShape - PLScene.s_depthCamRunner));
        this.RefreshMaskDummy();
    }
    
    /// <summary>
    /// Takes the id at position index in listName and returns the object of the first part in
    /// listPart with that id, or null when none matches.
    /// </summary>
    public virtual GameObject GetObject(int index)
    {
        object partName = this.listName[index];
        int i = 0;
    
        while (i < this.listPart.length)
        {
            object item = this.listPart[i];
    
            if (!(item is PLPart))
            {
                item = RuntimeServices.Coerce(item, typeof(PLPart));
            }
    
            PLPart part = (PLPart)item;
    
            if (RuntimeServices.EqualityOperator(part.id, partName))
            {
                return part.@object;
            }
    
            ++i;
        }
    
        return null;
    }
    
    /// <summary>
    /// Same id lookup as GetObject but returns the part itself.
    /// </summary>
    public virtual PLPart GetPart(int index)
    {
        object partName = this.listName[index];
        int i = 0;
    
        while (i < this.listPart.length)
        {
            object item = this.listPart[i];
    
            if (!(item is PLPart))
            {
                item = RuntimeServices.Coerce(item, typeof(PLPart));
            }
    
            PLPart part = (PLPart)item;
    
            if (RuntimeServices.EqualityOperator(part.id, partName))
            {
                return part;
            }
    
            ++i;
        }
    
        return null;
    }
    
    /// <summary>
    /// Matches on part id, so a different part with the same id also counts as present.
    /// </summary>
    public virtual bool ExistPartInSlot(PLPart part)
    {
        int i = 0;
    
        while (i < this.listName.length)
        {
            if (RuntimeServices.EqualityOperator(part.id, this.listName[i]))
            {
                return true;
            }
    
            ++i;
        }
    
        return false;
    }
    
    /// <summary>
    /// Interim slots first close their interim state and then destroy the mask and both dummies at
    /// once; normal slots keep them. After this the name and part lists are null, so Add and the
    /// lookups cannot be used on this instance.
    /// </summary>
    public virtual void Destroy(bool immediately)
    {
        if (this.interim)
        {
            this.CloseInterim(immediately);
    
            if (this.shapeMask)
            {
                UnityEngine.Object.DestroyImmediate(this.shapeMask);
                this.shapeMask = null;
            }
    
            if (this.shapeMaskTop)
            {
                UnityEngine.Object.DestroyImmediate(this.shapeMaskTop);
                this.shapeMaskTop = null;
            }
    
            if (this.shapeMaskBottom)
            {
                UnityEngine.Object.DestroyImmediate(this.shapeMaskBottom);
                this.shapeMaskBottom = null;
            }
        }
    
        GameObject slotCursor = this.workbench.p_objSlotCursor;
    
        // A slot cursor parented to this shape is moved back under the UI camera and made
        // transparent, so it is not destroyed with the shape.
        if (slotCursor)
        {
            Transform cursorParent = slotCursor.transform.parent;
    
            if (cursorParent == this.shape.transform)
            {
                slotCursor.transform.parent = this.mainFrm.p_camRunnerUI.transform;
                Color cursorColor = slotCursor.renderer.material.color;
                cursorColor.a = 0F;
                slotCursor.renderer.material.color = cursorColor;
            }
        }
    
        // The assembled part is detached before the shape's fade-out animation, which carries the
        // destroy flag, so the part survives.
        this.parts.assembledPart.@object.transform.parent = null;
        this.mainFrm.StartAnimationObject(this.shape, this.shape.renderer.material.color, new Color(1F, 1F, 1F, 0F), 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.DESTROY);
        this.parts.slot = null;
        this.listName.Clear();
        this.listPart.Clear();
        this.listName = null;
        this.listPart = null;
        this.countOfFactor = 0;
        this.activated = false;
    }
    
    /// <summary>
    /// With show true every part, the assembled one first, is moved to the Parts layer, unparented
    /// and animated over 0.3 seconds to full scale at the world point that matches its place inside
    /// the slot. With show false the parts go back to the Slot layer, are parented to the shape and
    /// animated to 0.15 scale with disabled colours.
    /// </summary>
    public virtual void Spread(bool show)
    {
        if (show)
        {
            int partsLayer = LayerMask.NameToLayer("Parts");
            Array unassembled = this.parts.unassembledListPart;
            PLPart part = null;
            int i = 0;
    
            while (i < unassembled.length + 1)
            {
                if (i == 0)
                {
                    part = this.parts.assembledPart;
                }
                else
                {
                    object item = unassembled[i - 1];
    
                    if (!(item is PLPart))
                    {
                        item = RuntimeServices.Coerce(item, typeof(PLPart));
                    }
    
                    part = (PLPart)item;
                }
    
                this.mainFrm.SetLayerRecursively(part.@object, partsLayer);
                GameObject obj = part.@object;
                Transform objTransform = obj.transform;
                // The world target is computed before unparenting because it is derived from the
                // position local to the shape.
                Vector3 worldPos = this.ConvertSlotToWorld(objTransform.localPosition);
                objTransform.parent = null;
                PLObjRef from = new PLObjRef(objTransform.position, objTransform.rotation, objTransform.localScale);
                PLObjRef to = new PLObjRef(worldPos, objTransform.rotation, Vector3.one);
                this.mainFrm.StartAnimationObject(obj, from, to, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
                ++i;
            }
        }
        else
        {
            PL_ANIPARAM aniParam = PL_ANIPARAM.EXCEPTCOLORPOINTATTACH | PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.LOCALPOS;
            int slotLayer = LayerMask.NameToLayer("Slot");
            Array unassembledParts = this.parts.unassembledListPart;
    
            if (unassembledParts != null)
            {
                int j = 0;
                PLPart slotPart = null;
    
                while (j < unassembledParts.length + 1)
                {
                    if (j == 0)
                    {
                        slotPart = this.parts.assembledPart;
                    }
                    else
                    {
                        object item = unassembledParts[j - 1];
    
                        if (!(item is PLPart))
                        {
                            item = RuntimeServices.Coerce(item, typeof(PLPart));
                        }
    
                        slotPart = (PLPart)item;
                    }
    
                    this.mainFrm.SetLayerRecursively(slotPart.@object, slotLayer);
                    GameObject slotObj = slotPart.@object;
                    Transform slotTransform = slotObj.transform;
                    // The slot position is computed from the world position before the part is
                    // reparented to the shape.
                    Vector3 slotPos = this.ConvertWorldToSlot(slotTransform.position);
                    slotTransform.parent = this.shape.transform;
                    PLObjRef target = new PLObjRef(slotPos, slotTransform.rotation, Vector3.one * 0.15F, PLRunner.COLOR_DISABLEDFACTOR);
                    this.mainFrm.StartAnimationObject(slotObj, null, target, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, aniParam);
                    this.mainFrm.StartAnimationObject(slotObj, Color.clear, PLRunner.SPECULAR_DISABLEDFACTOR, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, aniParam | PL_ANIPARAM.SPECULAR);
                    ++j;
                }
            }
        }
    }
    
    /// <summary>
    /// Turns an offset inside the slot into a world point: the offset is divided by the shape size
    /// and shifted by 0.5 to a 0..1 fraction, clamped to 0.1..0.9, scaled to full-screen pixels and
    /// unprojected through the UI camera, with z forced to the runner depth. An offset of a quarter
    /// of the shape's width gives 0.75 of the screen width; an offset of minus the full width gives
    /// -0.5, clamped to 0.1.
    /// </summary>
    public virtual Vector3 ConvertSlotToWorld(Vector3 pos_slot)
    {
        Vector3 pos = new Vector3(pos_slot.x / this.shapeSize.x + 0.5F, pos_slot.y / this.shapeSize.y + 0.5F, 0F);
    
        if (!(pos.x >= 0.1F))
        {
            pos.x = 0.1F;
        }
    
        if (!(pos.x <= 0.9F))
        {
            pos.x = 0.9F;
        }
    
        if (!(pos.y >= 0.1F))
        {
            pos.y = 0.1F;
        }
    
        if (!(pos.y <= 0.9F))
        {
            pos.y = 0.9F;
        }
    
        pos = new Vector3(pos.x * Screen.width, pos.y * Screen.height, 0F);
        pos = this.mainFrm.p_camRunnerUI.ScreenToWorldPoint(pos);
        pos.z = PLScene.s_depthRunner;
        return pos;
    }
    
    /// <summary>
    /// Inverse of ConvertSlotToWorld: the screen fraction of the world point is clamped to 0.1..0.9
    /// and mapped back to an offset around the shape centre, one unit in front of the input z.
    /// Points outside that screen band land on the slot's inner edge.
    /// </summary>
    public virtual Vector3 ConvertWorldToSlot(Vector3 pos_world)
    {
        Vector3 pos = this.mainFrm.p_camRunnerUI.WorldToScreenPoint(pos_world);
        pos = new Vector3(pos.x / Screen.width, pos.y / Screen.height, 0F);
    
        if (!(pos.x >= 0.1F))
        {
            pos.x = 0.1F;
        }
    
        if (!(pos.x <= 0.9F))
        {
            pos.x = 0.9F;
        }
    
        if (!(pos.y >= 0.1F))
        {
            pos.y = 0.1F;
        }
    
        if (!(pos.y <= 0.9F))
        {
            pos.y = 0.9F;
        }
    
        Vector3 slotPos = new Vector3((pos.x - 0.5F) * this.shapeSize.x, (pos.y - 0.5F) * this.shapeSize.y, pos_world.z - 1F);
        return slotPos;
    }
    
    /// <summary>
    /// Leaves interim mode in three passes. Each held part is marked as not detached and sent back:
    /// objects with names longer than three characters return under their reference parent, others
    /// are unparented, handed to their runner as subparts and moved to their reference when one
    /// exists. Every part of the group is then recoloured for the selected or unfocused runner, and
    /// the indicators are faded out or destroyed.
    /// </summary>
    public virtual void CloseInterim(bool immediate)
    {
        int i;
        Color onColor;
        Color offColor;
        PLObjRef from = null;
        PLObjRef to = null;
        PLPart part = null;
        Transform objTransform = null;
        GameObject obj = null;
        PLSceneWorkbench sceneWorkbench = this.mainFrm.p_sceneWorkbench;
        PLContent content = this.mainFrm.p_content;
        PLObjRef reference = null;
        PL_ANIPARAM aniParam = PL_ANIPARAM.EXCEPTCOLORPOINTATTACH | PL_ANIPARAM.SRCBEGIN;
        i = 0;
    
        PLParts foundParts;
    
        while (i < this.listPart.length)
        {
            object item = this.listPart[i];
    
            if (!(item is PLPart))
            {
                item = RuntimeServices.Coerce(item, typeof(PLPart));
            }
    
            part = (PLPart)item;
            obj = part.@object;
            objTransform = obj.transform;
            part.detached = false;
            from = new PLObjRef(objTransform.position, objTransform.rotation, objTransform.localScale);
    
            if (obj.name.Length > 3)
            {
                reference = part.reference;
                objTransform.parent = reference.parent.transform;
                to = new PLObjRef(reference.translate, reference.rotate, reference.scale);
                this.mainFrm.StartAnimationObject(obj, from, to, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
            }
            else
            {
                objTransform.parent = null;
                foundParts = sceneWorkbench.FindPartsByName(part.@object.name);
    
                if (!RuntimeServices.EqualityOperator(part.runner, null))
                {
                    part.runner.AddSubparts(foundParts);
                }
    
                reference = part.reference;
    
                if (!RuntimeServices.EqualityOperator(reference, null))
                {
                    to = new PLObjRef(reference.translate, reference.rotate, reference.scale);
                    this.mainFrm.StartAnimationObject(obj, from, to, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
                }
            }
    
            ++i;
        }
    
        PL_ANIPARAM colorParam = PL_ANIPARAM.EXCEPTCOLORPOINTATTACH | PL_ANIPARAM.SRCBEGIN;
        Color color = PLRunner.COLOR_COMMON;
        Color specular = PLRunner.SPECULAR_COMMON;
        i = 0;
    
        while (i < this.parts.listPart.length)
        {
            object item = this.parts.listPart[i];
    
            if (!(item is PLPart))
            {
                item = RuntimeServices.Coerce(item, typeof(PLPart));
            }
    
            part = (PLPart)item;
            obj = part.@object;
            color = PLRunner.COLOR_COMMON;
            specular = PLRunner.SPECULAR_COMMON;
    
            // Parts of the selected runner get the common colours and all others the unfocused
            // colours, both faded in from clear over 0.3 seconds.
            if (RuntimeServices.EqualityOperator(part.runner, content.p_selectedRunner))
            {
                color = PLRunner.COLOR_COMMON;
                specular = PLRunner.SPECULAR_COMMON;
            }
            else
            {
                color = PLRunner.COLOR_UNFOCUSEDRUNNER;
                specular = PLRunner.SPECULAR_UNFOCUSEDRUNNER;
            }
    
            this.mainFrm.StartAnimationObject(obj, Color.clear, color, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, colorParam);
            this.mainFrm.StartAnimationObject(obj, Color.clear, specular, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, colorParam | PL_ANIPARAM.SPECULAR);
            foundParts = sceneWorkbench.FindPartsByName(obj.name);
    
            // When the part's name finds a complete group that sits in a slot, the part is also
            // given the disabled colours and that slot's shape is faded back to white.
            if (!RuntimeServices.EqualityOperator(foundParts, null))
            {
                if (foundParts.complete)
                {
                    PLSlot otherSlot = foundParts.slot;
    
                    if (!RuntimeServices.EqualityOperator(otherSlot, null))
                    {
                        this.mainFrm.StartAnimationObject(obj, Color.clear, PLRunner.COLOR_DISABLEDFACTOR, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, aniParam);
                        this.mainFrm.StartAnimationObject(obj, Color.clear, PLRunner.SPECULAR_DISABLEDFACTOR, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, aniParam | PL_ANIPARAM.SPECULAR);
                        this.mainFrm.StartAnimationObject(otherSlot.shape, Color.clear, Color.white, 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.COLORONLYSELF);
                    }
                }
            }
    
            ++i;
        }
    
        aniParam = PL_ANIPARAM.COLORONLYSELF | PL_ANIPARAM.DESTROY;
        i = 0;
    
        while (i < this.interimSlotPartOn.length)
        {
            object onItem = this.interimSlotPartOn[i];
    
            if (!(onItem is GameObject))
            {
                onItem = RuntimeServices.Coerce(onItem, typeof(GameObject));
            }
    
            GameObject partOn = (GameObject)onItem;
            object offItem = this.interimSlotPartOff[i];
    
            if (!(offItem is GameObject))
            {
                offItem = RuntimeServices.Coerce(offItem, typeof(GameObject));
            }
    
            GameObject partOff = (GameObject)offItem;
            Material onMaterial = partOn.renderer.material;
            Material offMaterial = partOff.renderer.material;
    
            // With immediate true the indicators are made transparent and destroyed at once;
            // otherwise they fade out over 0.3 seconds with the destroy flag.
            if (immediate)
            {
                onMaterial.color = new Color(1F, 1F, 1F, 0F);
                offMaterial.color = new Color(1F, 1F, 1F, 0F);
                UnityEngine.Object.DestroyImmediate(partOn);
                UnityEngine.Object.DestroyImmediate(partOff);
            }
            else
            {
                onColor = onMaterial.color;
                offColor = offMaterial.color;
                this.mainFrm.StartAnimationObject(partOn, onColor, new Color(1F, 1F, 1F, 0F), 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, aniParam);
                this.mainFrm.StartAnimationObject(partOff, offColor, new Color(1F, 1F, 1F, 0F), 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, aniParam);
            }
    
            ++i;
        }
    
        // The indicator arrays are emptied and set to null once all pairs are handled.
        this.interimSlotPartOn.Clear();
        this.interimSlotPartOff.Clear();
        this.interimSlotPartOn = null;
        this.interimSlotPartOff = null;
    }
    
    /// <summary>
    /// Turns an interim slot into a normal one and does nothing for a normal slot. Indicators are
    /// destroyed at once, the old shape is switched to an additive shader and faded out and
    /// destroyed over 0.3 seconds, and a normal-style shape and frame are created at the old world
    /// position. The new shape fades in after a 0.3 second delay and takes over all children of the
    /// old one, so the fade-out ends before the fade-in starts.
    /// </summary>
    public virtual void ChangeSlotType()
    {
        if (!(this.interim))
        {
            return;
        }
    
        this.interim = false;
        int i = 0;
    
        while (i < this.interimSlotPartOn.length)
        {
            object onItem = this.interimSlotPartOn[i];
    
            if (!(onItem is UnityEngine.Object))
            {
                onItem = RuntimeServices.Coerce(onItem, typeof(UnityEngine.Object));
            }
    
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)onItem);
            object offItem = this.interimSlotPartOff[i];
    
            if (!(offItem is UnityEngine.Object))
            {
                offItem = RuntimeServices.Coerce(offItem, typeof(UnityEngine.Object));
            }
    
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)offItem);
            ++i;
        }
    
        this.interimSlotPartOn.Clear();
        this.interimSlotPartOff.Clear();
        this.interimSlotPartOn = null;
        this.interimSlotPartOff = null;
        Array children = new Array();
        Transform child = null;
    
        // Children are gathered first because reparenting them while walking the transform would
        // change the set being walked.
        foreach (Transform childTransform in this.shape.transform)
        {
            children.Push(childTransform);
        }
    
        Material oldMaterial = this.shape.renderer.material;
        oldMaterial.shader = Shader.Find("Shaders/Color Add");
        this.mainFrm.StartAnimationObject(this.shape, Color.white, new Color(1F, 1F, 1F, 0F), 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF | PL_ANIPARAM.DESTROY);
        this.mainFrm.StartAnimationObject(this.shapeFrame, Color.white, new Color(1F, 1F, 1F, 0F), 0F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF | PL_ANIPARAM.DESTROY);
        // The mask is not rebuilt because its rectangle in the constructor does not depend on
        // interim.
        GameObject newShape = this.mainFrm.CreatePlaneByRatioX(this.name, new Rect((float)(this.s_slotFirstPosX + this.index * this.s_slotInterval), (float)this.s_slotFirstPosY, 128F, 88F), this.mainFrm.p_content.p_texSlot[1], this.mainFrm.p_camRunnerUI, "Slot", 200, false);
        GameObject newFrame = this.mainFrm.CreatePlaneByRatioX(RuntimeServices.op_Addition(this.name, "Frame"), new Rect((float)(this.s_slotFirstPosX + this.index * this.s_slotInterval), (float)this.s_slotFirstPosY, 128F, 88F), this.mainFrm.p_content.p_texSlot[3], this.mainFrm.p_camRunnerUI, "Slot", 201, false);
        Transform newShapeTransform = newShape.transform;
        Vector3 framePos = newFrame.transform.position;
        framePos.z = framePos.z - 3F;
        newFrame.transform.position = framePos;
        newFrame.transform.parent = newShapeTransform;
        Vector3 oldPos = this.shape.transform.position;
        newShapeTransform.position = oldPos;
        Color newColor = newShape.renderer.material.color;
        newColor.a = 0F;
        newShape.renderer.material.color = newColor;
        this.mainFrm.StartAnimationObject(newShape, new Color(1F, 1F, 1F, 0F), Color.white, 0.3F, 0.3F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF);
        Transform newParent = newShape.transform;
        i = 0;
    
        // Every child of the old shape, including the mask, any dummies and the parts, moves to
        // the new shape.
        while (i < children.length)
        {
            object item = children[i];
    
            if (!(item is Transform))
            {
                item = RuntimeServices.Coerce(item, typeof(Transform));
            }
    
            child = (Transform)item;
            child.parent = newParent;
            ++i;
        }
    
        children.Clear();
        this.shape = newShape;
        this.shapeFrame = newFrame;
    }
    
    /// <summary>
    /// Moves the shape to its rest y or to twice its height below it; with begin and sec both 0 the
    /// move is instant, otherwise it is animated after begin seconds over sec seconds. Showing also
    /// resets each part's local position with the same p_partPos scheme as Add, without touching
    /// scale or colour.
    /// </summary>
    public virtual void Show(bool show, float begin, float sec)
    {
        Vector3 targetPos = this.shape.transform.localPosition;
    
        if (show)
        {
            targetPos.y = this.shape_y;
        }
        else
        {
            targetPos.y = this.shape_y - this.shape.renderer.bounds.size.y * 2F;
        }
    
        if (begin == 0 && sec == 0)
        {
            this.shape.transform.localPosition = targetPos;
        }
        else
        {
            this.mainFrm.StartAnimationObject(this.shape, this.shape.transform.localPosition, targetPos, begin, sec, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.LOCALPOS);
        }
    
        if (show)
        {
            Array partPosList = this.workbench.p_partPos;
            int i = 0;
    
            while (i < this.countOfFactor)
            {
                PLPart part = this.GetPart(i);
                object posItem = partPosList[i];
    
                if (!(posItem is Vector2[]))
                {
                    posItem = RuntimeServices.Coerce(posItem, typeof(Vector2[]));
                }
    
                Vector2[] positions = (Vector2[])posItem;
                Vector2 partPos = positions[this.countOfFactor - 1 - i];
                Vector3 localPos = new Vector3((partPos.x - 0.5F) * this.shapeSize.x, (partPos.y - 0.5F) * this.shapeSize.y, -1F);
                part.@object.transform.localPosition = localPos;
                ++i;
            }
        }
    }
    
    /// <summary>
    /// Forwards the message to Unity's Debug.Log.
    /// </summary>
    public virtual void print(object message)
    {
        Debug.Log(message);
    }
}
