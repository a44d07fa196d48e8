/*
 * Coroutines for the workbench scene that take a parts group's slot out of the slot row and move
 * its assembled part into runner view, add a new slot to the end of the row, or return a slot.
 * Each generator keeps its arguments, and its enumerator's MoveNext runs one step per call,
 * picking up where it left off from _state. It ends each step by yielding a WaitForSeconds for the
 * caller to honor. The steps share state only through self_: the slot and runner lists and the
 * selections in p_content, plus the p_status flags. MovePartsToRunner and ReturnSlot clear
 * VIEWENABLE on their first step and set it again on their last, so the view stays disabled while
 * either runs.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

public partial class PLSceneWorkbench : PLScene
{
    internal sealed partial class AddSubpartsByDirectGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal sealed partial class AddSubpartsByDirectEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Progress is kept in fields rather than locals because MoveNext returns after every
            /// yield and must find these values again on the next call.
            /// </summary>
            internal UnityScript.Lang.Array listSlot;
            internal PLSlot slot;
            internal int index;
            internal PLPart part;
            internal float waitTime;
            internal float minWaitTime;
            internal float positionZ;
            internal Vector3 position;
            internal PLParts parts;
            internal PLSceneWorkbench self_;

            /// <summary>
            /// The first call removes the slot, lowers the part's z and waits 0.1s or 0.4s
            /// depending on the camera. States 2 and 3 then share one step that arranges the row
            /// and starts assembly. State 4 switches the view flags, and state 1 means the
            /// coroutine has finished.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        // Set by YieldDefault(1) at the end, so later calls only report that the
                        // coroutine is done.
                        return false;

                    case 2:
                    case 3:
                        // The row is rearranged before MoveSlotAutoSet is aimed at listSlot.length
                        // - 1, which is the last index after the removal on the first step.
                        this.self_.ArrangeListSlotDirect();
                        this.self_.StartCoroutine_Auto(this.self_.MoveSlotAutoSet(this.listSlot.length - 1, true, true));
                        this.self_.StartCoroutine_Auto(this.self_.GoAssemble(false, false));
                        this.waitTime = 0.9f;
                        // The wait grows with the slot count but never drops below 0.9s. With 10
                        // slots it is 10 * 0.08 + 0.3 = 1.1s. With 5 slots the value is 0.7s, so
                        // 0.9s is kept.
                        this.minWaitTime = (this.self_.p_content.p_listSlot.length * 0.08f) + 0.2f + 0.1f;
                        if (this.waitTime < this.minWaitTime)
                        {
                            this.waitTime = this.minWaitTime;
                        }
                        return Yield(4, new WaitForSeconds(this.waitTime));

                    case 4:
                        // The runner view flag is set and the slot view flag cleared only after
                        // the assembly wait has passed.
                        this.self_.p_status |= PL_WORKBENCHSTATUS.VIEWRUNNER;
                        this.self_.p_status &= ~PL_WORKBENCHSTATUS.VIEWSLOT;
                        YieldDefault(1);
                        return false;
                }

                this.listSlot = this.self_.p_content.p_listSlot;
                this.slot = this.parts.slot;
                // A linear search by runtime equality that removes only the first match. The break
                // matters because RemoveAt shifts the later items down. If the slot is not in the
                // list, nothing is destroyed, but parts.slot and the selection are still cleared
                // below.
                for (this.index = 0; this.index < this.listSlot.length; this.index++)
                {
                    if (RuntimeServices.EqualityOperator(this.listSlot[this.index], this.slot))
                    {
                        this.slot.Destroy(false);
                        this.listSlot.RemoveAt(this.index);
                        break;
                    }
                }
                this.parts.slot = null;
                this.self_.p_content.p_selectedSlot = null;
                this.part = this.parts.assembledPart;
                // The part keeps its x and y and its z drops by 5, so a part at z = 0 moves to z =
                // -5. Vector3 is a copy, so it is edited and then assigned back.
                this.positionZ = this.part.@object.transform.position.z - 5f;
                this.position = this.part.@object.transform.position;
                this.position.z = this.positionZ;
                this.part.@object.transform.position = this.position;
                // An exact float comparison: when the runner camera is already at the maximum
                // size, no zoom is started and the wait is shorter.
                if (this.self_.p_mainFrm.p_camRunner.orthographicSize == s_camOrthoSizeMax)
                {
                    return Yield(3, new WaitForSeconds(0.1f));
                }
                this.self_.StartCoroutine_Auto(this.self_.ZoomCamera(0f));
                return Yield(2, new WaitForSeconds(0.4f));
            }
        }
    }

    /// <summary>
    /// Holds the arguments only. GetEnumerator builds a new enumerator on each call, so every
    /// enumeration starts again from the first step.
    /// </summary>
    [Serializable]
    internal sealed class MovePartsToRunnerGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal PLParts parts;
        internal PLSceneWorkbench self_;

        public MovePartsToRunnerGenerator(PLParts parts, PLSceneWorkbench self_)
        {
            this.parts = parts;
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new PLSceneWorkbench.MovePartsToRunnerGenerator.MovePartsToRunnerEnumerator(parts, self_);
        }

        [Serializable]
        internal sealed class MovePartsToRunnerEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal UnityScript.Lang.Array listSlot;
            internal PLSlot slot;
            internal int index;
            internal PLPart part;
            internal float arrangeTime;
            internal UnityScript.Lang.Array listRunner;
            internal PLRunner runner;
            internal PLRunner candidate;
            internal Vector3 mapPosition;
            internal Transform runnerTransform;
            internal Transform partTransform;
            internal float waitTime;
            internal float minWaitTime;
            internal float positionZ;
            internal Vector3 position;
            internal PLParts parts;
            internal PLSceneWorkbench self_;

            public MovePartsToRunnerEnumerator(PLParts parts, PLSceneWorkbench self_)
            {
                this.parts = parts;
                this.self_ = self_;
            }

            /// <summary>
            /// Removes the slot as the direct variant does, then arranges the row. It picks or
            /// creates a runner, places the runner and reparents the part, hands the parts to the
            /// runner, and finally re-enables the view.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;

                    case 2:
                    case 3:
                        // ArrangeListSlot returns its own duration, which becomes the wait before
                        // the next step.
                        this.arrangeTime = this.self_.ArrangeListSlot();
                        return Yield(4, new WaitForSeconds(this.arrangeTime));

                    case 4:
                        this.self_.StartCoroutine_Auto(this.self_.MoveSlotAutoSet(this.listSlot.length - 1, false, false));
                        this.listRunner = this.self_.p_content.p_listRunner;
                        this.runner = null;
                        // Only runners past the default count are searched, for the first one
                        // holding fewer than 12 parts. With a default count of 3 and 5 runners,
                        // indices 3 and 4 are checked. If none qualifies, or no extra runners
                        // exist, a new runner is built and the count is raised.
                        if (this.listRunner.length > this.self_.p_content.p_countOfRunnerDefault)
                        {
                            this.index = this.self_.p_content.p_countOfRunnerDefault;
                            while (this.index < this.listRunner.length)
                            {
                                this.candidate = (PLRunner)RuntimeServices.Coerce(this.listRunner[this.index], typeof(PLRunner));
                                if (this.candidate.countOfParts < 12)
                                {
                                    this.runner = this.candidate;
                                    break;
                                }
                                this.index++;
                            }
                        }
                        if (this.runner == null)
                        {
                            this.runner = new PLRunner(this.listRunner, true, true, this.self_.p_mainFrm);
                            this.self_.p_content.p_countOfRunner++;
                        }
                        return Yield(5, new WaitForSeconds(0.3f));

                    case 5:
                        // The runner starts 2 units above the map's z, at a tenth of full scale
                        // and with zero alpha.
                        this.mapPosition = this.runner.objectMap.transform.position;
                        this.runnerTransform = this.runner.@object.transform;
                        this.runnerTransform.position = new Vector3(this.mapPosition.x, this.mapPosition.y, this.mapPosition.z + 2);
                        this.runnerTransform.localScale = Vector3.one * 0.1f;
                        this.runner.@object.renderer.material.color = new Color(1f, 1f, 1f, 0f);
                        this.partTransform = this.part.@object.transform;
                        // Parenting the part to the runner camera makes it follow that camera from
                        // now on.
                        this.partTransform.parent = this.self_.p_mainFrm.p_camRunner.transform;
                        this.self_.p_content.p_selectedRunner = this.runner;
                        this.self_.StartCoroutine_Auto(this.self_.GoAssemble(false, false));
                        this.self_.p_status |= PL_WORKBENCHSTATUS.VIEWRUNNER;
                        this.self_.p_status &= ~PL_WORKBENCHSTATUS.VIEWSLOT;
                        this.waitTime = 0.9f;
                        // Same slot-count-based wait as the direct variant: the longer of 0.9s and
                        // count * 0.08 + 0.3.
                        this.minWaitTime = (this.self_.p_content.p_listSlot.length * 0.08f) + 0.2f + 0.1f;
                        if (this.waitTime < this.minWaitTime)
                        {
                            this.waitTime = this.minWaitTime;
                        }
                        return Yield(6, new WaitForSeconds(this.waitTime));

                    case 6:
                        // The parts are handed to the runner only after the assembly wait. Then an
                        // animation of the part object against its reference starts, with a 0.4s
                        // wait before the last step.
                        this.runner.AddSubparts(this.parts);
                        this.self_.p_mainFrm.StartAnimationObject(
                            this.part.@object, null, this.part.reference,
                            0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
                        return Yield(7, new WaitForSeconds(0.4f));

                    case 7:
                        // Restores the flag cleared on the first step.
                        this.self_.p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
                        YieldDefault(1);
                        return false;
                }

                // Cleared before anything else, so the view stays disabled until state 7.
                this.self_.p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
                this.listSlot = this.self_.p_content.p_listSlot;
                this.slot = this.parts.slot;
                for (this.index = 0; this.index < this.listSlot.length; this.index++)
                {
                    if (RuntimeServices.EqualityOperator(this.listSlot[this.index], this.slot))
                    {
                        this.slot.Destroy(false);
                        this.listSlot.RemoveAt(this.index);
                        break;
                    }
                }
                this.parts.slot = null;
                this.self_.p_content.p_selectedSlot = null;
                this.part = this.parts.assembledPart;
                this.positionZ = this.part.@object.transform.position.z - 5f;
                this.position = this.part.@object.transform.position;
                this.position.z = this.positionZ;
                this.part.@object.transform.position = this.position;
                // As in the direct variant, the zoom is skipped when the camera is already at
                // maximum size.
                if (this.self_.p_mainFrm.p_camRunner.orthographicSize == PLScene.s_camOrthoSizeMax)
                {
                    return Yield(3, new WaitForSeconds(0.1f));
                }
                this.self_.StartCoroutine_Auto(this.self_.ZoomCamera(0f));
                return Yield(2, new WaitForSeconds(0.4f));
            }
        }
    }

    /// <summary>
    /// Holds the parts group and a visibility flag for the new slot, and builds a new enumerator
    /// for each enumeration.
    /// </summary>
    [Serializable]
    internal sealed class AddSlotGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal PLParts parts;
        internal bool visible;
        internal PLSceneWorkbench self_;

        public AddSlotGenerator(PLParts parts, bool visible, PLSceneWorkbench self_)
        {
            this.parts = parts;
            this.visible = visible;
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new PLSceneWorkbench.AddSlotGenerator.AddSlotEnumerator(parts, visible, self_);
        }

        [Serializable]
        internal sealed class AddSlotEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal UnityScript.Lang.Array listSlot;
            internal PLSlot slot;
            internal int count;
            internal PLSlot lastSlot;
            internal float positionX;
            internal Vector3 position;
            internal PLParts parts;
            internal bool visible;
            internal PLSceneWorkbench self_;

            public AddSlotEnumerator(PLParts parts, bool visible, PLSceneWorkbench self_)
            {
                this.parts = parts;
                this.visible = visible;
                this.self_ = self_;
            }

            /// <summary>
            /// The first call creates, positions, stores and selects the slot, then waits. State 2
            /// starts the slide of the last slot and ends the coroutine.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;

                    case 2:
                        // Aims MoveSlotAutoSet at the last index of listSlot, where the new slot
                        // was pushed.
                        this.self_.StartCoroutine_Auto(this.self_.MoveSlotAutoSet(this.listSlot.length - 1, false, false));
                        YieldDefault(1);
                        return false;
                }

                this.listSlot = this.self_.p_content.p_listSlot;
                // The new slot gets the list length as its index, read before the push. For an
                // empty list that is 0.
                this.slot = new PLSlot(this.parts, this.listSlot.length, true, this.visible, this.self_.p_mainFrm);
                this.count = this.listSlot.length;
                // With no existing slots, the new slot keeps the position its constructor gave it.
                // Otherwise it sits spaceVertical to the right of the last slot, for example last
                // x = 4 and spacing 1.5 gives x = 5.5.
                if (this.count > 0)
                {
                    this.lastSlot = (PLSlot)RuntimeServices.Coerce(this.listSlot[this.count - 1], typeof(PLSlot));
                    this.positionX = this.lastSlot.shape.transform.position.x + this.slot.spaceVertical;
                    this.position = this.slot.shape.transform.position;
                    this.position.x = this.positionX;
                    this.slot.shape.transform.position = this.position;
                }
                // The slot is stored and made the current selection, together with its parts,
                // before any waiting.
                this.self_.p_content.p_listSlot.Push(this.slot);
                this.self_.p_content.p_selectedSlot = this.slot;
                this.self_.p_content.p_selectedParts = this.parts;
                // The wait is 0.4s plus 0.03s per factor, so 10 factors give 0.7s.
                return Yield(2, new WaitForSeconds((0.3f + (this.parts.countOfFactor * 0.03f)) + 0.1f));
            }
        }
    }

    [Serializable]
    internal sealed class ReturnSlotGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal PLSlot slot;
        internal PLSceneWorkbench self_;

        public ReturnSlotGenerator(PLSlot slot, PLSceneWorkbench self_)
        {
            this.slot = slot;
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new PLSceneWorkbench.ReturnSlotGenerator.ReturnSlotEnumerator(slot, self_);
        }

        [Serializable]
        internal sealed class ReturnSlotEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal PLSlot slot;
            internal PLSceneWorkbench self_;

            public ReturnSlotEnumerator(PLSlot slot, PLSceneWorkbench self_)
            {
                this.slot = slot;
                this.self_ = self_;
            }

            /// <summary>
            /// The first call disables the view, moves the cursor and changes the slot type. After
            /// 0.3s it shows the parts and clears the selections. After 0.2s more it re-enables the
            /// view.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;

                    case 2:
                        // Selections and the detached part are cleared only after the parts are
                        // shown, one step after the type change.
                        this.self_.ShowParts(this.slot.parts, false);
                        this.self_.p_content.p_selectedSlot = null;
                        this.self_.p_content.p_selectedParts = null;
                        this.self_.p_content.p_detachedPart = null;
                        return Yield(3, new WaitForSeconds(0.2f));

                    case 3:
                        this.self_.p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
                        YieldDefault(1);
                        return false;
                }

                this.self_.p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
                // The slot cursor is reparented to the UI camera so it no longer follows the slot.
                this.self_.p_objSlotCursor.transform.parent = this.self_.p_mainFrm.p_camRunnerUI.transform;
                this.slot.ChangeSlotType();
                return Yield(2, new WaitForSeconds(0.3f));
            }
        }
    }
}
