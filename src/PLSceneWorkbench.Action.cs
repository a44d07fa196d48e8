/*
 * Runs the workbench's parts-handling actions over the shared p_content lists and selections.
 * AddSubparts and ChangeSlotType clear the VIEWENABLE flag in p_status, step through timed
 * WaitForSeconds pauses sized to the animations they start through p_mainFrm.StartAnimationObject,
 * and set the flag again at the end. OpenInterimSlot appends a slot, and the arrange methods
 * re-index the slot row and line it up. The Find methods hit-test screen points or match ids and
 * membership. ShowParts and StartNavigationRunner tint parts, runners and the slot cursor and pan
 * the runner camera. A nested enumerator resets the scene state, waits, and then starts the base
 * Go coroutine together with a fade.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Boo.Lang;

public partial class PLSceneWorkbench : PLScene {

	/// <summary>
	/// Moves a parts group from its slot onto a runner. It removes and destroys the slot, lets the
	/// camera and slot row settle, picks the first non-default runner holding fewer than 12 parts
	/// or creates one, animates the assembly and attaches the group. VIEWENABLE stays cleared
	/// through the whole sequence.
	/// </summary>
	public virtual IEnumerator AddSubparts(PLParts parts) {
		p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;

		/* detach slot of parts */
		var listSlot = p_content.p_listSlot;
		var slot = parts.slot;
		// Only the first matching slot is destroyed and removed. If the slot is not in the list,
		// nothing is removed, but parts.slot is still cleared below.
		for(var index=0;index<listSlot.length;index++)	if(listSlot[index] == slot) { slot.Destroy(false); listSlot.RemoveAt(index); break; }
		parts.slot = null;
		p_content.p_selectedSlot = null;

		/* remove from slot */
		var part = parts.assembledPart;
		var position = part.@object.transform.position;
		// Shifts the assembled part 5 units down the z axis before the camera zoom starts.
		part.@object.transform.position = position = new Vector3(position.x, position.y, position.z - 5);
		// The zoom only runs when the camera is not already at its maximum size, and the longer
		// 0.4 s wait covers it; otherwise a 0.1 s pause is enough.
		if(p_mainFrm.p_camRunner.orthographicSize != PLScene.s_camOrthoSizeMax) {
			StartCoroutine(ZoomCamera(0));
			yield return new WaitForSeconds(0.4f);
		}
		else	yield return new WaitForSeconds(0.1f);

		/* rearange list slot */
		float elapse = ArrangeListSlot();
		// ArrangeListSlot returns the time at which its last staggered slot animation ends, so
		// this wait lets the row settle before auto-set scrolling.
		yield return new WaitForSeconds(elapse);

		/* move slot to auto set */
		StartCoroutine(MoveSlotAutoSet(listSlot.length-1, false, false));

		/* find available runner from default */
		var listRunner = p_content.p_listRunner;
		PLRunner availableRunner = null;
		// Runners below p_countOfRunnerDefault are never chosen. For example, with 3 default
		// runners and 5 in total, only indices 3 and 4 are checked.
		if(listRunner.length > p_content.p_countOfRunnerDefault) {
			for(var index=p_content.p_countOfRunnerDefault;index<listRunner.length;index++) {
				var runner = (PLRunner)listRunner[index];
				if(runner.countOfParts < 12) {
					availableRunner = runner;
					break;
				}
			}
		}

		/* add new runner if not exist available */
		if(availableRunner == null) {
			// p_countOfRunner is bumped alongside each runner created here.
			availableRunner = new PLRunner(listRunner, true/* animation */, true/* ExpandRunner */, p_mainFrm);
			p_content.p_countOfRunner++;
		}
		yield return new WaitForSeconds(0.3f);

		/* set runnner for animation */
		var pos = availableRunner.objectMap.transform.position;
		var tr_runner = availableRunner.@object.transform;
		// Starting pose for the runner: 2 units behind its map position, scaled to 0.1 and fully
		// transparent.
		tr_runner.position = new Vector3(pos.x, pos.y, pos.z + 2);
		tr_runner.localScale = Vector3.one * 0.1f;
		availableRunner.@object.renderer.material.color = new Color(1, 1, 1, 0);

		/* set parent for animation */
		var tr_part = part.@object.transform;
		// Parenting the part to the runner camera makes it follow the camera's movement while
		// GoAssemble runs.
		tr_part.parent = p_mainFrm.p_camRunner.transform;
		p_content.p_selectedRunner = availableRunner;

		/* start animation */
		StartCoroutine(GoAssemble(false, false));
		p_status |= PL_WORKBENCHSTATUS.VIEWRUNNER;
		p_status &= ~PL_WORKBENCHSTATUS.VIEWSLOT;
		var waitTime = 0.9f;
		// The wait is the larger of 0.9 s and the slot-arrange time. For example, 10 slots give
		// 10*0.08+0.3 = 1.1 s.
		var timeSlotArrange = p_content.p_listSlot.length * 0.08f + 0.2f + 0.1f;
		if(waitTime < timeSlotArrange)	waitTime = timeSlotArrange;
		yield return new WaitForSeconds(waitTime);

		/* attach part into runner */
		availableRunner.AddSubparts(parts);
		// Animates the part to its reference over 0.2 s; the 0.4 s wait covers this before input
		// is enabled again.
		p_mainFrm.StartAnimationObject(part.@object, null, part.reference, 0, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
		yield return new WaitForSeconds(0.4f);
		p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
	}

	/// <summary>
	/// Creates a slot at index listSlot.length, places it one spaceVertical along x from the last
	/// slot, and selects it and its parts. The wait grows with countOfFactor: 10 factors give
	/// 0.3+0.3+0.1 = 0.7 s before the row scrolls to the new last slot.
	/// </summary>
	public virtual IEnumerator OpenInterimSlot(PLParts parts, bool visible) {
		var listSlot = p_content.p_listSlot;
		var newSlot = new PLSlot(parts, listSlot.length, true/*animationFlag*/, visible, p_mainFrm);
		var size = listSlot.length;
		if(size > 0) {
			var prevSlot = (PLSlot)listSlot[size-1];
			var posPrev = prevSlot.shape.transform.position;
			var pos = newSlot.shape.transform.position;
			// The step is added along world x, even though the field is named spaceVertical.
			pos.x = posPrev.x + newSlot.spaceVertical;
			newSlot.shape.transform.position = pos;
		}
		p_content.p_listSlot.Push(newSlot);
		p_content.p_selectedSlot = newSlot;
		p_content.p_selectedParts = parts;
		yield return new WaitForSeconds(0.3f + parts.countOfFactor * 0.03f + 0.1f);

		StartCoroutine(MoveSlotAutoSet(listSlot.length-1, false, false));
	}

	/// <summary>
	/// Changes a slot's type, then unfocuses its parts and clears the slot, parts and detached-part
	/// selections.
	/// </summary>
	public virtual IEnumerator ChangeSlotType(PLSlot slot) {
		p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
		// ShowParts may have parented the cursor to this slot's shape, so it is moved back under
		// the UI camera before the slot changes.
		p_objSlotCursor.transform.parent = p_mainFrm.p_camRunnerUI.transform;
		slot.ChangeSlotType();
		yield return new WaitForSeconds(0.3f);

		var parts = slot.parts;
		ShowParts(parts, false);

		p_content.p_selectedSlot = null;
		p_content.p_selectedParts = null;
		p_content.p_detachedPart = null;
		yield return new WaitForSeconds(0.2f);
		p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
	}

	/// <summary>
	/// Snaps every slot whose stored index differs from its list position to the right local x,
	/// with no animation. It returns the same timing ArrangeListSlot would: 0.2 s for the first
	/// moved slot plus 0.08 s for each further one.
	/// </summary>
	public virtual float ArrangeListSlotDirect() {
		var listSlot = p_content.p_listSlot;
		if(listSlot.length == 0)	return 0;

		var firstSlot = (PLSlot)listSlot[0];
		var posx = firstSlot.shape.transform.localPosition.x;
		var interval = firstSlot.spaceVertical;
		var second = 0f;
		var leads = 0f;
		for(var index=0;index<listSlot.length;index++) {
			var slot = (PLSlot)listSlot[index];
			// Slots already at the right index stay put, but posx still advances, so the spacing
			// counts them.
			if(slot.index != index) {
				slot.SetIndex(index);
				var shape = slot.shape;
				var tr = shape.transform;
				var localPos = tr.localPosition;
				localPos.x = posx;
				tr.localPosition = localPos;
				if(leads == 0) {
					second = 0.2f;
				} else {
					second += 0.08f;
				}
				leads += 0.08f;
			}
			posx += interval;
		}
		return second;
	}

	/// <summary>
	/// Re-indexes the slots and animates each moved one to firstSlot.x + index*interval over 0.2 s,
	/// staggered by 0.08 s. Example with 3 moved slots: the starts are 0, 0.08 and 0.16 s, and the
	/// return is 0.36 s, when the last one finishes.
	/// </summary>
	public virtual float ArrangeListSlot() {
		var listSlot = p_content.p_listSlot;
		if(listSlot.length == 0)	return 0;

		var firstSlot = (PLSlot)listSlot[0];
		var posx = firstSlot.shape.transform.localPosition.x;
		var interval = firstSlot.spaceVertical;
		var second = 0f;
		var leads = 0f;
		for(var index=0;index<listSlot.length;index++) {
			var slot = (PLSlot)listSlot[index];
			if(slot.index != index) {
				slot.SetIndex(index);
				var shape = slot.shape;
				var tr = shape.transform;
				var localPos = tr.localPosition;
				var destPos = localPos;
				destPos.x = posx;
				p_mainFrm.StartAnimationObject(shape, destPos, destPos, leads, 0.2f, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, PL_ANIPARAM.SRCBEGIN|PL_ANIPARAM.LOCALPOS);
				if(leads == 0) {
					second = 0.2f;
				} else {
					second += 0.08f;
				}
				leads += 0.08f;
			}
			posx += interval;
		}
		// If no slot moved, no animation runs, so the first slot's mask dummy is refreshed
		// directly.
		if(leads == 0)	(listSlot[0] as PLSlot).RefreshMaskDummy();
		return second;
	}

	/// <summary>
	/// Converts the screen point to world space at the runner's depth and takes the first child of
	/// the runner containing it. It then returns the matching part from any parts group, or null if
	/// none is hit.
	/// </summary>
	public virtual PLPart FindPartByScreenPoint(GameObject runner, Vector2 position) {
		var camRunner = p_mainFrm.p_camRunner;
		// The depth given to ScreenToWorldPoint is the z distance from the camera to the runner.
		var distZ = runner.transform.position.z - camRunner.transform.position.z;
		var posWorld = camRunner.ScreenToWorldPoint(new Vector3(position.x, position.y, distZ));

		/* find direct target runner */
		GameObject gobTarget = null;
		foreach(Transform child in runner.transform) {
			if(p_mainFrm.IsContainsInObject(posWorld, child.gameObject)) {
				gobTarget = child.gameObject;
				break;
			}
		}

		/* find parts by runner object */
		if(gobTarget == null)	return null;
		var listParts = p_content.p_listParts;
		for(var index=0;index<listParts.length;index++) {
			var parts = (PLParts)listParts[index];
			for(var sub=0;sub<parts.listPart.length;sub++) {
				var part = (PLPart)parts.listPart[sub];
				if(part.@object == gobTarget)	return part;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses depth 0 and checks only the parts of the given group, returning the first whose object
	/// contains the point.
	/// </summary>
	public virtual PLPart FindPartByScreenPoint(PLParts parts, Vector2 position) {
		var camRunner = p_mainFrm.p_camRunner;
		var posWorld = camRunner.ScreenToWorldPoint(new Vector3(position.x, position.y, 0));

		/* find direct target runner */
		foreach(var refpart in parts.listPart) {
			var part = (PLPart)refpart;
			if(p_mainFrm.IsContainsInObject(posWorld, part.@object))	return part;
		}
		return null;
	}

	public virtual PLSlot FindSlotByScreenPoint(Vector2 position) {
		var camSlot = p_mainFrm.p_camRunnerUI;
		// Slots are hit-tested in the UI camera's space, not the runner camera's.
		var posWorld = camSlot.ScreenToWorldPoint(new Vector3(position.x, position.y, 0));

		/* find direct target runner */
		foreach(var refslot in p_content.p_listSlot) {
			var slot = (PLSlot)refslot;
			if(p_mainFrm.IsContainsInObject(posWorld, slot.shape))	return slot;
		}
		return null;
	}

	/// <summary>
	/// Same hit test as FindPartByScreenPoint, but returns the owning group. When no child is hit,
	/// the gobTarget check makes the scan return null.
	/// </summary>
	public virtual PLParts FindPartsByPoint(GameObject runner, Vector2 position) {
		var camRunner = p_mainFrm.p_camRunner;
		var distZ = runner.transform.position.z - camRunner.transform.position.z;
		var posWorld = camRunner.ScreenToWorldPoint(new Vector3(position.x, position.y, distZ));

		/* find direct target runner */
		GameObject gobTarget = null;
		foreach(Transform child in runner.transform) {
			if(p_mainFrm.IsContainsInObject(posWorld, child.gameObject)) {
				gobTarget = child.gameObject;
				break;
			}
		}

		/* find parts by runner object */
		var listParts = p_content.p_listParts;
		for(var index=0;index<listParts.length;index++) {
			var parts = (PLParts)listParts[index];
			for(var sub=0;sub<parts.listPart.length;sub++) {
				var part = (PLPart)parts.listPart[sub];
				if(gobTarget != null && part.@object == gobTarget)	return parts;
			}
		}
		return null;
	}

	/// <summary>
	/// Compares part.id with the given name by exact string equality; the first match wins.
	/// </summary>
	public virtual PLPart FindPartByName(PLParts parts, string name) {
		var listPart = parts.listPart;
		for(var index=0;index<listPart.length;index++) {
			var part = (PLPart)listPart[index];
			if(part.id == name)	return part;
		}
		return null;
	}

	public virtual PLParts FindPartsByName(string name) {
		var listParts = p_content.p_listParts;
		for(var index=0;index<listParts.length;index++) {
			var parts = (PLParts)listParts[index];
			if(parts.id == name)	return parts;
		}
		return null;
	}

	public virtual PLParts FindPartsByPart(PLPart part) {
		var listParts = p_content.p_listParts;
		for(var index=0;index<listParts.length;index++) {
			var parts = (PLParts)listParts[index];
			for(var sub=0;sub<parts.listPart.length;sub++) {
				if(part == parts.listPart[sub])	return parts;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the default 0.2 s transition.
	/// </summary>
	public virtual void ShowParts(PLParts parts, bool focus) {
		ShowParts(parts, focus, 0.2f);
	}

	/// <summary>
	/// Tints every part of the group that is not in its slot. Parts on the selected runner get
	/// select colors when focus is set, or common colors when it is not. Parts on other runners
	/// always get the unfocused colors. A duration of 0 writes the material at once. Finally the
	/// slot cursor is shown on the slot or faded out.
	/// </summary>
	public virtual void ShowParts(PLParts parts, bool focus, float duration) {
		var color0 = new Color();
		var color1 = new Color();
		var colorResult = new Color();
		var specularResult = new Color();
		var spacular0 = new Color();
		var spacular1 = new Color();
		const PL_ANIPARAM mask = PL_ANIPARAM.SRCBEGIN
			| PL_ANIPARAM.EXCEPTCOLORPOINTATTACH
		;
		// color1 is set only for focus; in the unfocused case the loop sets the common colors for
		// each part.
		if(focus) {
			color1 = PLRunner.COLOR_SELECTFACTOR;
			spacular1 = PLRunner.SPECULAR_SELECTFACTOR;
		}
		var slot = parts.slot;
		var listPart = parts.listPart;
		for(var sub=0;sub<listPart.length;sub++) {
			var part = (PLPart)listPart[sub];
			/* set color of parts */
			if(slot == null || !slot.ExistPartInSlot(part)) {
				if(!focus) {
					color1 = PLRunner.COLOR_COMMON;
					spacular1 = PLRunner.SPECULAR_COMMON;
				}
				if(p_content.p_selectedRunner == part.runner) {
					colorResult = color1;
					specularResult = spacular1;
				} else {
					colorResult = PLRunner.COLOR_UNFOCUSEDRUNNER;
					specularResult = PLRunner.SPECULAR_UNFOCUSEDRUNNER;
				}
				if(duration > 0) {
					p_mainFrm.StartAnimationObject(part.@object, color0, colorResult, 0, duration, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, mask);
					p_mainFrm.StartAnimationObject(part.@object, spacular0, specularResult, 0, duration, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, mask|PL_ANIPARAM.SPECULAR);
				} else {
					var mat = part.@object.renderer.material;
					mat.color = colorResult;
					mat.SetColor("_SpecColor", specularResult);
				}
			}
		}

		/* show */
		if(slot != null && slot.shape) {
			var matCursor = p_objSlotCursor.renderer.material;
			if(focus) {
				var trCursor = p_objSlotCursor.transform;
				var trSlot = slot.shape.transform;
				trCursor.position = trSlot.position;
				trCursor.parent = trSlot;					/* attach to target parent in order to tracking */
				if(duration > 0) {
					p_mainFrm.StartAnimationObject(p_objSlotCursor, 0f, 1f, 0f, duration, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, PL_ANIPARAM.ALPHAONLY);
				} else {
					var color = matCursor.color;
					color.a = 1;
					matCursor.color = color;
				}
				// Focusing also scrolls the slot row to this slot's index.
				StartCoroutine(MoveSlotAutoSet(slot.index, true, false));
			} else {
				if(duration > 0) {
					// Fades out from the cursor's current alpha, so a partly visible cursor does
					// not jump.
					p_mainFrm.StartAnimationObject(p_objSlotCursor, matCursor.color.a, 0f, 0f, duration, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, PL_ANIPARAM.ALPHAONLY);
				} else {
					var color = p_objSlotCursor.renderer.material.color;
					color.a = 0;
					p_objSlotCursor.renderer.material.color = color;
				}
			}
		}
	}

	/// <summary>
	/// Clamps the index into the runner list, selects that runner and pans the camera to its
	/// reference x with y 0, keeping the camera's z. Runner and selected-part colors are blended by
	/// distance over the same time.
	/// </summary>
	public virtual void StartNavigationRunner(int toRunnerIndex, bool fast) {
		var camRunner = p_mainFrm.p_camRunner;
		var posRunner = camRunner.transform.position;
		var listRunner = p_content.p_listRunner;
		PLObjRef refNext = null;
		var indexNext = toRunnerIndex;
		if(indexNext < 0)	indexNext = 0;
		else if(indexNext > listRunner.length-1)	indexNext = listRunner.length-1;
		var runnerChosen = (PLRunner)listRunner[indexNext];
		p_content.p_selectedRunner = runnerChosen;
		refNext = runnerChosen.reference;
		var posNext = new Vector3(refNext.translate.x, 0, posRunner.z);
		var aniSecond = 0.3f;
		// When not fast, the time scales with distance: one interval gives 0.6 s, two give 1.2 s,
		// and 0 if already there.
		if(fast == false)	aniSecond *= 2 * Mathf.Abs(posRunner.x - posNext.x) / p_content.p_intervalRunner;
		p_mainFrm.StartAnimationObject(camRunner, posRunner, posNext, 0, aniSecond, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, PL_ANIPARAM.NONE);
		// Loops the chosen runner's map object between 1 and 1.1 over 0.1 s.
		p_mainFrm.StartAnimationObject(runnerChosen.objectMap, 1f, 1.1f, 0f, 0.10f, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, PL_ANIPARAM.LOOP);

		/* set color of runners */
		PLRunner runner = null;
		var color0 = new Color();
		var color1 = new Color();
		var spacular0 = new Color();
		var spacular1 = new Color();
		GameObject gobRunner = null;
		var mask = PL_ANIPARAM.EXCEPTCOLORPOINTATTACH;
		foreach(var refrunner in listRunner) {
			var forrunner = (PLRunner)refrunner;
			gobRunner = forrunner.@object;

			var colorCommon = PLRunner.COLOR_COMMON;
			var spacularCommon = PLRunner.SPECULAR_COMMON;

			// factor is 1 - |dx|/interval, clamped to [0,1]. A runner under the camera gets 1, one
			// half interval away gets 0.5, and a full interval or more gets 0. The negated
			// comparisons also turn NaN into 0.
			var factor = 1 - Mathf.Abs((camRunner.transform.position.x - gobRunner.transform.position.x) / p_content.p_intervalRunner);
			if(!(factor >= 0))	factor = 0;
			else if(!(factor <= 1))	factor = 1;
			color0 = colorCommon * factor + PLRunner.COLOR_UNFOCUSEDRUNNER * (1-factor);
			spacular0 = spacularCommon * factor + PLRunner.SPECULAR_UNFOCUSEDRUNNER * (1-factor);

			var factorNext = 1 - Mathf.Abs((posNext.x - gobRunner.transform.position.x) / p_content.p_intervalRunner);
			if(!(factorNext >= 0))	factorNext = 0;
			else if(!(factorNext <= 1))	factorNext = 1;
			color1 = colorCommon * factorNext + PLRunner.COLOR_UNFOCUSEDRUNNER * (1-factorNext);
			spacular1 = spacularCommon * factorNext + PLRunner.SPECULAR_UNFOCUSEDRUNNER * (1-factorNext);

			p_mainFrm.StartAnimationObject(gobRunner, color0, color1, 0, aniSecond, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, mask);
			p_mainFrm.StartAnimationObject(gobRunner, spacular0, spacular1, 0, aniSecond, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, mask|PL_ANIPARAM.SPECULAR);
			// The start and end ratios are kept on the runner so the part tints below can match
			// them.
			forrunner.ratioColor0 = factor;		/* set factor */
			forrunner.ratioColor1 = factorNext;		/* set factor */
		}

		/* set color of parts */
		var parts = p_content.p_selectedParts;
		// Without selected parts only the runners are recolored.
		if(parts == null || parts.listPart == null)	return;

		var listPart = parts.listPart;
		for(var sub=0;sub<listPart.length;sub++) {
			var part = (PLPart)listPart[sub];
			// Detached parts and parts with no runner keep their current colors.
			if(part.detached)	continue;
			runner = part.runner;
			if(runner == null)	continue;
			var ratio = runner.ratioColor0;
			color0 = PLRunner.COLOR_SELECTFACTOR * ratio + PLRunner.COLOR_UNFOCUSEDRUNNER * (1-ratio);
			ratio = runner.ratioColor1;
			color1 = PLRunner.COLOR_SELECTFACTOR * ratio + PLRunner.COLOR_UNFOCUSEDRUNNER * (1-ratio);
			p_mainFrm.StartAnimationObject(part.@object, color0, color1, 0, aniSecond, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, mask);
			ratio = runner.ratioColor0;
			color0 = PLRunner.SPECULAR_SELECTFACTOR * ratio + PLRunner.SPECULAR_UNFOCUSEDRUNNER * (1-ratio);
			ratio = runner.ratioColor1;
			color1 = PLRunner.SPECULAR_SELECTFACTOR * ratio + PLRunner.SPECULAR_UNFOCUSEDRUNNER * (1-ratio);
			p_mainFrm.StartAnimationObject(part.@object, color0, color1, 0, aniSecond, PL_ANICTRLTYPE.TRIGONAL/*Trigonal*/, mask|PL_ANIPARAM.SPECULAR);
		}
	}

	/// <summary>
	/// Returns the index of the runner closest in world x. Ties keep the earlier index because only
	/// a strictly smaller distance replaces it. The list must be non-empty, since index 0 is read
	/// first.
	/// </summary>
	public virtual int FindNearestRunner(Vector3 pos) {
		var listRunner = p_content.p_listRunner;
		var targetRunner = (PLRunner)listRunner[0];
		var minDist = Mathf.Abs(pos.x - targetRunner.@object.transform.position.x);
		var indexSlot = 0;
		for(var index=1;index<listRunner.length;index++) {
			var runner = (PLRunner)listRunner[index];
			var target = runner.@object;
			var dist = Mathf.Abs(pos.x - target.transform.position.x);
			if(!(minDist <= dist)) {
				minDist = dist;
				indexSlot = index;
			}
		}
		return indexSlot;
	}

	/// <summary>
	/// Same search over slots, but using local x positions.
	/// </summary>
	public virtual int FindNearestSlot(Vector3 pos) {
		var listSlot = p_content.p_listSlot;
		var targetSlot = (PLSlot)listSlot[0];
		var minDist = Mathf.Abs(pos.x - targetSlot.shape.transform.localPosition.x);
		var indexSlot = 0;
		for(var index=1;index<listSlot.length;index++) {
			var slot = (PLSlot)listSlot[index];
			var dist = Mathf.Abs(pos.x - slot.shape.transform.localPosition.x);
			if(!(minDist <= dist)) {
				minDist = dist;
				indexSlot = index;
			}
		}
		return indexSlot;
	}

	/// <summary>
	/// Gives the nested enumerator access to the base class's Go coroutine.
	/// </summary>
	internal IEnumerator GoBase() {
		return base.Go();
	}

	[Serializable]
	private class PLSceneWorkbench_StartCoroutine : GenericGenerator<WaitForSeconds> {
		private PLSceneWorkbench self_;

		public PLSceneWorkbench_StartCoroutine(PLSceneWorkbench self_) {
			this.self_ = self_;
		}

		public override IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new PLSceneWorkbench_StartCoroutine_Enumerator(self_);
		}
	}

	[Serializable]
	private class PLSceneWorkbench_StartCoroutine_Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator {
		private float 			t;
		private PLSceneWorkbench	self_;

		public PLSceneWorkbench_StartCoroutine_Enumerator(PLSceneWorkbench self_) {
			this.self_ = self_;
		}

		/// <summary>
		/// Any state other than 1 and 2 is the first step: it resets the status and selections,
		/// hides the platform spinner and yields a wait. State 2 starts the base Go coroutine and
		/// the fade, and state 1 ends the sequence.
		/// </summary>
		public override bool MoveNext() {
			switch (_state)
			{
				case 1:
				{
					return false;
				}
				case 2:
				{
					self_.StartCoroutine(self_.GoBase());
					self_.StartCoroutine(self_.FadeIO(PL_SCENE.WORKBENCH));
					// Records state 1, so any later MoveNext returns false.
					YieldDefault(1);
					return false;
				}
			}

			self_.p_spinRunner = 0;
			// Assignment, not OR: every other status flag is cleared before VIEWENABLE is added.
			self_.p_status = PL_WORKBENCHSTATUS.VIEWRUNNER;
			self_.p_content.p_selectedSlot = null;
			self_.p_content.p_selectedParts = null;
			self_.p_content.p_detachedPart = null;
			self_.p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;

			/* check platform and set indicator */
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				InternalAPI.iOSShowSpinner(false);
			} else if (Application.platform == RuntimePlatform.Android) {
				EtceteraAndroid.hideProgressDialog ();
			}

			/* begin inter scene after delay */
			t = self_.p_timeFadeIn + 0.05f * self_.p_content.p_listSlot.length + 0.3f;
			if(!(t >= 1.0f))	t = 1.0f;
			return Yield(2, new WaitForSeconds(t));
		}
	}

	[Serializable]
	internal sealed partial class SceneGenerator : GenericGenerator<WaitForSeconds> {
		internal PL_SCENE scene;
		internal PLSceneWorkbench self_;

		public SceneGenerator(PL_SCENE scene, PLSceneWorkbench self_) {
			this.scene = scene;
			this.self_ = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			// Each GetEnumerator call builds a new enumerator carrying the target scene and the
			// workbench.
			SceneEnumerator enumerator = new SceneEnumerator(scene, self_);
			return enumerator;
		}

		[Serializable]
		internal sealed partial class SceneEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator {
			internal float  time0;
			internal float  time1;
			internal PLSlot slot;
			internal PL_SCENE sceneLocal;
			internal PL_SCENE scene;
			internal PLSceneWorkbench self_;

			public SceneEnumerator(PL_SCENE scene, PLSceneWorkbench self_) {
				this.scene = scene;
				this.self_ = self_;
			}
		}
	}
}
