/*
 * Drives the workbench's touch input and the animated rearranging of slots, the runner and part
 * groups. Each touch event runs OnTouch as a coroutine, which reads and updates the bit flags in
 * p_status to choose between scrolling the slot strip, dragging the runner, tapping a part group
 * and dragging a detached part. Selection lives in p_content (selected slot, parts, runner and
 * detached part), so every coroutine here reads and writes the same state. During timed
 * transitions VIEWENABLE is cleared and then set again after a WaitForSeconds, and several paths
 * end with SaveDataByContent to persist the result.
 */
using UnityEngine;

public partial class PLSceneWorkbench : PLScene {
	/// <summary>
	/// Runs once per touch event. A TOUCH only sets mode flags, a MOVE acts on whichever mode is
	/// set, and a RELEASE finishes that mode. The selection fields are copied into locals at entry,
	/// so a change made through p_content during this call is not seen by these locals unless they
	/// are re-read.
	/// </summary>
	protected virtual System.Collections.IEnumerator OnTouch(PL_EVENT @event) { // from IEnumerable<WaitForSeconds>
		var p_listSlot = p_content.p_listSlot;
		var p_selectedParts = p_content.p_selectedParts;
		var p_detachedPart = p_content.p_detachedPart;
		var p_selectedRunner = p_content.p_selectedRunner;
		var p_selectedSlot = p_content.p_selectedSlot;
		PLSlot slot;
		PLParts parts;
		PLPart part;
		PLParts assembledParts;
		Rect rect;
		int i;
		// While more than one finger is down, only RELEASE is handled, so a second finger cannot
		// start or continue a drag.
		if (p_touchCount > 1 && @event != PL_EVENT.RELEASE)
			yield break;

		switch (@event) {
			case PL_EVENT.TOUCH:
				// Slot 선택 검사
				rect = p_mainFrm.UI_RectOriginToScreen(0, 0, MainFrm.s_deviceWidth, 140);
				// The top strip, 140 units high, holds the slots. It is ignored while a part is
				// being detached. A hit on any slot shape switches to slot mode and cancels the
				// runner and part-group modes.
				if ((p_status & PL_WORKBENCHSTATUS.DETACHFACTOR) == 0 &&
					rect.Contains(p_touchPoint)) {
						for (i = 0; i < p_listSlot.length; i++) {
							slot = (PLSlot)p_listSlot[i];
							parts = slot.parts;
							if (p_mainFrm.PLButton(slot.shape, p_touchPoint)) {
								p_status &= ~PL_WORKBENCHSTATUS.SELECTPARTS;
								p_status &= ~PL_WORKBENCHSTATUS.MOVERUNNERS;

								p_status |= PL_WORKBENCHSTATUS.MOVESLOTS;
								p_status |= PL_WORKBENCHSTATUS.SELECTSLOT;
								yield break;
							}
						}
				}
				// 부속 선택 검사
				rect = p_mainFrm.UI_RectOriginToScreen(
						0,
						MainFrm.s_deviceHeight - 655,
						MainFrm.s_deviceWidth,
						582);
				// The runner area starts 655 units above the bottom and is 582 high. A touch there
				// starts a detach only when the touched part belongs to the currently selected
				// group. Any other touch there becomes both a possible runner drag and a possible
				// part-group tap, and the later events decide which.
				if (p_selectedRunner != null && rect.Contains(p_touchPoint)) {
					if (p_selectedParts != null) {
						part = FindPartByScreenPoint(p_selectedRunner.@object, p_touchPoint);
						if (part != null) {
							assembledParts = FindPartsByPart(part);
							if (p_selectedParts == assembledParts) {
								p_content.p_detachedPart = part;
								p_status |= PL_WORKBENCHSTATUS.DETACHFACTOR;
								p_spinRunner = 0;
								break;
							}
						}
					}
					// Both flags are set because whether this was a tap or a drag is not known
					// until MOVE or RELEASE.
					p_status |= PL_WORKBENCHSTATUS.MOVERUNNERS | PL_WORKBENCHSTATUS.SELECTPARTS;
					p_spinRunner = 0;
					break;
				}
				break;
			case PL_EVENT.MOVE:
				// Any movement turns a pending tap into a drag, so the tap flags are dropped and
				// RELEASE will not treat this touch as a selection.
				p_status &= ~PL_WORKBENCHSTATUS.SELECTPARTS;
				p_status &= ~PL_WORKBENCHSTATUS.SELECTSLOT;
				if ((p_status & PL_WORKBENCHSTATUS.DETACHFACTOR) != 0) {
					// The first MOVE after a detach tries PartDetach. Only if that succeeds do
					// later moves drag the part with MovePart.
					if ((p_status & PL_WORKBENCHSTATUS.DETACHEDMOVING) != 0)
						MovePart(p_detachedPart, true);
					else if (p_detachedPart != null && PartDetach(p_detachedPart) == true)
						p_status |= PL_WORKBENCHSTATUS.DETACHEDMOVING;
				}
				else if ((p_status & PL_WORKBENCHSTATUS.MOVERUNNERS) != 0) {
					MoveRunner();
				}
				else if ((p_status & PL_WORKBENCHSTATUS.MOVESLOTS) != 0) {
					MoveSlot();
				}
				break;
			case PL_EVENT.RELEASE:
				// SELECTPARTS survives to RELEASE only when there was no MOVE, so the runner-drag
				// flag is dropped and the touch is handled as a tap.
				if ((p_status & PL_WORKBENCHSTATUS.SELECTPARTS) != 0)
					p_status &= ~PL_WORKBENCHSTATUS.MOVERUNNERS;
				if (p_detachedPart != null) {
					p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
					StartCoroutine_Auto(DetachFactorEnd(p_detachedPart));
					p_status &= ~PL_WORKBENCHSTATUS.DETACHEDMOVING;
					// When the slot's factor count equals its parts' factor count, the slot is
					// full and its type is changed.
					if (p_selectedSlot.countOfFactor == p_selectedSlot.parts.countOfFactor)
						StartCoroutine_Auto(ChangeSlotType(p_selectedSlot));
					p_status &= ~PL_WORKBENCHSTATUS.SELECTPARTS;
					p_content.p_detachedPart = null;

					// Input stays disabled while the detach animation runs, then the state is
					// saved and the view is enabled again.
					yield return new WaitForSeconds(0.65f);
					p_mainFrm.SaveDataByContent();
					p_status &= ~PL_WORKBENCHSTATUS.DETACHEDMOVING;
					p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
				}
				else if ((p_status & PL_WORKBENCHSTATUS.MOVERUNNERS) != 0) {
					MoveRunnerAutoSet();
					p_status &= ~PL_WORKBENCHSTATUS.MOVERUNNERS;
				}
				else if ((p_status & PL_WORKBENCHSTATUS.SELECTPARTS) != 0) {
					if (p_selectedRunner != null && p_selectedRunner.@object != null) {
						part = FindPartByScreenPoint(p_selectedRunner.@object, p_touchPoint);
						if (part != null && part.@object != null) {
							assembledParts = FindPartsByPart(part);
							// Tapping a part of a different group hides the current slot's parts
							// if its id is non-empty, selects the new group, then re-reads the
							// locals because SelectParts changes p_content.
							if (p_selectedParts != assembledParts) {
								p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
								if (p_selectedParts != null && p_selectedParts.id != string.Empty)
									if (p_selectedParts != null && p_selectedSlot != null)
										ShowParts(p_selectedSlot.parts, false);
								SelectParts(part);
								p_selectedSlot = p_content.p_selectedSlot;
								p_selectedParts = p_content.p_selectedParts;
								yield return new WaitForSeconds(0.4f);
								p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
							}
						}
						else
							p_status &= ~PL_WORKBENCHSTATUS.SELECTPARTS;	// 클릭한 Part 의 여부
					}
				}
				else if ((p_status & PL_WORKBENCHSTATUS.SELECTSLOT) != 0) {
					// The flags are cleared before branching, so a tap on empty space also ends
					// slot mode.
					slot = FindSlotByScreenPoint(p_touchPoint);
					p_status &= ~PL_WORKBENCHSTATUS.MOVESLOTS;
					p_status &= ~PL_WORKBENCHSTATUS.SELECTSLOT;
					if (slot != null && slot.interim == false) {
						p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
						// Leaving an interim slot either dismisses it when it holds no factors or
						// hides its parts. The selection is cleared and the code waits 0.2 seconds
						// before the new slot is taken.
						if (p_selectedSlot != null &&
							p_selectedSlot.interim == true &&
							p_selectedSlot.parts != null &&
							p_selectedSlot.parts.listPart != null) {
							if (p_selectedSlot.countOfFactor == 0)
								DismissedSlot(p_selectedSlot);
							else
								ShowParts(p_selectedSlot.parts, false);
							p_content.p_selectedSlot = null;
							p_content.p_selectedParts = null;
							yield return new WaitForSeconds(0.2f);
						}
						p_content.p_selectedSlot = slot;
						p_content.p_selectedParts = slot.parts;
						p_selectedSlot = slot;

						GoAssemble(true);

						p_status &= ~PL_WORKBENCHSTATUS.VIEWRUNNER;
						p_status |= PL_WORKBENCHSTATUS.VIEWSLOT;
					}
					else {
						// This branch covers a tap on an interim slot or on no slot. If a
						// different slot was hit, the previous selection is dismissed or hidden
						// and that slot's parts are selected.
						if (slot != null && p_selectedSlot != slot) {
							if (p_selectedSlot != null &&
								p_selectedSlot.listPart != null)
								if (p_selectedSlot.countOfFactor == 0)
									DismissedSlot(p_selectedSlot);
								else
									ShowParts(p_selectedSlot.parts, false);
							StartCoroutine_Auto(SelectParts(slot.parts));
						}
						yield break;
					}
				}
				else if ((p_status & PL_WORKBENCHSTATUS.MOVESLOTS) != 0) {
					MoveSlotAutoSet();
					p_status &= ~PL_WORKBENCHSTATUS.MOVESLOTS;
				}
				break;
		}
		yield return null;
	}

	/// <summary>
	/// Places an assembled part into its slot with no user input. The assignment replaces every
	/// flag with ALLINPUT_REJECT, so any mode in progress is dropped until ALLINPUT_REJECT is
	/// cleared at the end.
	/// </summary>
	protected virtual System.Collections.IEnumerator OnAutoSetZElement(PLParts assembledParts) { // from IEnumerable<WaitForSeconds>
		p_status = PL_WORKBENCHSTATUS.ALLINPUT_REJECT;
		p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
		StartCoroutine_Auto(AddSubpartsByDirect(assembledParts));

		var selectedParts = FindPartsByPart(assembledParts.assembledPart);

		// AddSubparts 가 끝나기를 기다린다.
		yield return new WaitForSeconds(1f);

		int i;
		var listSlot = p_content.p_listSlot;
		// Finds the slot whose parts are this group. When the loop finishes with i equal to the
		// count, no slot matched and an interim slot is opened.
		for (i = 0; i < listSlot.length; i++) {
			var slot = (PLSlot)listSlot[i];
			if (slot.parts == selectedParts) {
				p_content.p_selectedSlot = slot;
				p_content.p_selectedParts = selectedParts;
				break;
			}
		}
		// 할당된 새로운 Slot이 없다면 임시로 그 공간만큼 추가.
		if (i == listSlot.length)
			StartCoroutine_Auto(OpenInterimSlot(selectedParts, true));

		yield return new WaitForSeconds(0.3f);

		// p_selectedSlot is read after the 0.3-second wait and is whatever the selection holds at
		// that moment. The part is added, a sound plays, and a full slot changes type.
		p_content.p_selectedSlot.Add(assembledParts.assembledPart, true);
		p_mainFrm.Play((AudioClip)p_listSoundclip[1]);
		if (p_content.p_selectedSlot.countOfFactor == p_content.p_selectedSlot.parts.countOfFactor)
			StartCoroutine_Auto(ChangeSlotType(p_content.p_selectedSlot));

		ShowParts(selectedParts, true);

		yield return new WaitForSeconds(0.5f);

		p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
		p_status &= ~PL_WORKBENCHSTATUS.ALLINPUT_REJECT;
		p_mainFrm.SaveDataByContent();

		yield return null;
	}

	/// <summary>
	/// Computes one horizontal offset, movex, and shifts every slot by it, either at once or over
	/// 0.2 seconds. A moveToSlotIndex at or past the last index means show the end, a negative
	/// index means snap to the nearest edge, and any other index means bring that slot into view.
	/// </summary>
	protected virtual System.Collections.IEnumerator ArrangeSlots(int moveToSlotIndex, bool invalidTouch, bool immediately) { // from IEnumerable<WaitForSeconds>
		var listSlot = p_content.p_listSlot;

		if (listSlot.length == 0)
			yield break;

		if (invalidTouch == true)
			p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;

		int i;
		PLSlot firstslot = (PLSlot)listSlot[0];
		PLSlot lastslot = (PLSlot)listSlot[listSlot.length - 1];

		Vector3 target = firstslot.posDefault;
		float movex = 0;
		// With no more slots than fit on screen, the first slot is simply returned to its default
		// x.
		if (listSlot.length > MAXSLOT_INSCREEN) {
			var sevenSlot = (PLSlot)listSlot[MAXSLOT_INSCREEN];
			var sixSlot = (PLSlot)listSlot[MAXSLOT_INSCREEN - 1];
			Vector3 limit = sevenSlot.posDefault;
			// The right edge is the midpoint of the default x of the slots at MAXSLOT_INSCREEN - 1
			// and MAXSLOT_INSCREEN. For example, defaults of 600 and 700 give a limit of 650.
			limit.x = (limit.x + sixSlot.posDefault.x) / 2;
			if (moveToSlotIndex >= listSlot.length - 1)
				movex = limit.x - lastslot.shape.transform.localPosition.x;
			else if (moveToSlotIndex < 0) {
				// For snapping, the code finds the slots nearest the right and left edges. If the
				// right one is the last slot, the last slot is aligned to the right edge. If the
				// left one is the first slot, the first slot is aligned to its default x.
				// Otherwise the code takes whichever of the two computed offsets has the smaller
				// magnitude.
				int topSlotIndex = FindNearestSlot(limit);
				var topSlot = listSlot[topSlotIndex] as PLSlot;
				int btmSlotIndex = FindNearestSlot(target);
				var btmSlot = listSlot[btmSlotIndex] as PLSlot;
				if (topSlotIndex == listSlot.length - 1)
					movex = limit.x - topSlot.shape.transform.localPosition.x;
				else if (btmSlotIndex == 0)
					movex = target.x - btmSlot.shape.transform.localPosition.x;
				else {
					float movexTop = topSlot.shape.transform.localPosition.x - limit.x;
					float movexBtm = btmSlot.shape.transform.localPosition.x - target.x;
					if (Mathf.Abs(movexTop) < Mathf.Abs(movexBtm))
						movex = movexTop;
					else
						movex = movexBtm;
				}
			}
			else {
				var slotint = (PLSlot)listSlot[moveToSlotIndex];
				Vector3 posInterim = slotint.shape.transform.localPosition;
				// A slot left of the left edge shifts the strip right until the slot reaches that
				// edge, and a slot past the right edge is pulled back to it. For example, a slot
				// at 800 with a limit of 650 gives movex of -150.
				if (target.x > posInterim.x)
					movex = target.x - posInterim.x;
				else if (limit.x < posInterim.x)
					movex = limit.x - posInterim.x;
				else {
					// The slot is already in view. For an invalid touch the view is re-enabled and
					// nothing moves. Otherwise movex stays 0.
					if (invalidTouch == true) {
						p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
						yield break;
					}
				}
			}
		}
		else
			movex = target.x - firstslot.shape.transform.localPosition.x;

		for (i = 0; i < listSlot.length; i++) {
			var slot = (PLSlot)listSlot[i];
			var obj = slot.shape;
			target = obj.transform.localPosition;
			target.x += movex;
			if (immediately == true)
				obj.transform.localPosition = target;
			else {
				p_mainFrm.StartAnimationObject(
					obj,
					target,
					target,
					0,
					0.2f,
					PL_ANICTRLTYPE.TRIGONAL,
					PL_ANIPARAM.LOCALPOS);
			}
		}

		// After an invalid touch, input is blocked for 0.3 seconds, longer than the 0.2-second
		// animation.
		if (invalidTouch == true) {
			yield return new WaitForSeconds(0.3f);

			p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
		}

		yield return null;
	}
	/// <summary>
	/// While a detached part is being dragged, it is moved from the runner into the selected slot.
	/// Otherwise the runner is scaled back to 1 and the part is rotated to its reference rotation,
	/// each over 0.05 seconds.
	/// </summary>
	protected virtual System.Collections.IEnumerator ShowSubparts(PLPart part) { // from IEnumerable<WaitForSeconds>
		var selectedSlot = p_content.p_selectedSlot;
		var obj = part.@object;
		// 기존에 장착되어 있지 않았다고 판단&처리
		if ((p_status & PL_WORKBENCHSTATUS.DETACHEDMOVING) != 0) {
			// If the part's id names a part group, that group's subparts are removed from the
			// runner before the part is added to the slot.
			if (FindPartsByName(part.id) != null)
				p_content.p_selectedRunner.DeleteSubparts(part);
			selectedSlot.Add(part, false);

			yield return new WaitForSeconds(0.15f);

			p_mainFrm.Play((AudioClip)p_listSoundclip[1]);
		}
		else {
			var runner = p_content.p_selectedRunner;
			if (runner != null) {
				GameObject rotator = runner.@object;
				p_mainFrm.StartAnimationObject(
					rotator,
					rotator.transform.localScale.x,
					1f,
					0,
					0.05f,
					PL_ANICTRLTYPE.TRIGONAL,
					PL_ANIPARAM.NONE);
			}

			p_mainFrm.StartAnimationObject(
				obj,
				obj.transform.rotation,
				part.reference.rotate,
				0,
				0.05f,
				PL_ANICTRLTYPE.TRIGONAL,
				PL_ANIPARAM.NONE);
		}

		yield return null;
	}

	/// <summary>
	/// Destroys the first list entry equal to slot, removes it from the list, then waits for
	/// ArrangeListSlot's returned delay. When arrange is set, the strip is then scrolled to show
	/// its last slot.
	/// </summary>
	protected System.Collections.IEnumerator ArrangeParts(PLSlot slot, bool arrange) { // from IEnumerable<WaitForSeconds>
		var listSlot = p_content.p_listSlot;
		bool resetInterimSlot = false;

		if (slot.countOfFactor > 0)
			resetInterimSlot = true;
		int i;
		for (i = 0; i < listSlot.length; i++) {
			if (listSlot[i] == slot) {
				slot.Destroy(false);
				listSlot.RemoveAt(i);
				break;
			}
		}

		p_content.p_detachedPart = null;
		yield return new WaitForSeconds(0.2f);

		// ArrangeListSlot returns how long its own animation takes, and that time is waited out
		// before scrolling.
		float delay = ArrangeListSlot();
		yield return new WaitForSeconds(delay);

		if (arrange == true) {
			StartCoroutine_Auto(MoveSlotAutoSet(listSlot.length - 1, false, false));

			yield return new WaitForSeconds(0.5f);
		}

		yield return null;
	}
}
