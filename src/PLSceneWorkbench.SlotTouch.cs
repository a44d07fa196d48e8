/*
 * Handles touch input and per-frame animation for a workbench scene where parts are joined by
 * links. It builds the billboard marker quads that mark link points, pulses the visible link
 * markers each frame, lets a lever drive an assemble factor, and routes touch, move and release
 * events. The p_status flags tie frames and events together. UpdateScene keeps starting UpdatLever
 * while LEVERENABLE is set, and touch events set or clear MOVEPART, LEVERENABLE and VIEWENABLE for
 * later frames to read. A link drag spans several events: MOVE and RELEASE act while
 * p_content.p_selectedLink has point0 set, and RELEASE either attaches the link or disables it.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class PLSceneWorkbench : PLScene {
	
	/// <summary>
	/// Builds a camera-facing quad as a child of _object, plus a line renderer that starts
	/// disabled. The quad marks a link point, and the line is later stretched from it to a drag
	/// position.
	/// </summary>
	public virtual GameObject AddAttachedShape(GameObject _object) {
		GameObject shape = new GameObject("SHAPE_" + _object.name);
		Vector3 pos = _object.transform.position;
		shape.transform.position = pos;
		shape.transform.parent = _object.transform;
		Camera camBillboard = p_mainFrm.p_camBillboard;
		// Converts the screen-space extent p_extentsOfPoint2D into a world-space size by taking
		// the difference of two projected points. For example, if the extent maps to (0.1, 0.1)
		// world units, the quad spans 0.2 by 0.2.
		Vector3 world = camBillboard.ScreenToWorldPoint(p_extentsOfPoint2D) - camBillboard.ScreenToWorldPoint(Vector3.zero);
		float xMin = -world.x;
		float yMin = -world.y;
		float xMax = world.x;
		float yMax = world.y;
		MeshFilter meshFilter = (MeshFilter) shape.AddComponent(typeof(MeshFilter));
		MeshRenderer meshRenderer = (MeshRenderer) shape.AddComponent(typeof(MeshRenderer));
		Mesh mesh = meshFilter.mesh;
		// The vertices are centred on the local origin. Because the shape was placed at the
		// object's position before being parented, the quad sits centred on the object.
		mesh.vertices = new Vector3[]{
			new Vector3(xMin, yMin, 0), 
			new Vector3(xMax, yMin, 0), 
			new Vector3(xMin, yMax, 0), 
			new Vector3(xMax, yMax, 0)
		};
		mesh.uv = new Vector2[]{
			new Vector2(0, 0), 
			new Vector2(1, 0), 
			new Vector2(0, 1), 
			new Vector2(1, 1)
		};
		// The quad is split into two triangles that share the 1–2 diagonal. The winding order
		// decides which side faces the camera.
		mesh.triangles = new int[]{0, 2, 1, 1, 2, 3};
		mesh.RecalculateBounds();
		meshRenderer.material = p_mainFrm.GenerateUIMaterial(100, null, null, true);	
		// Puts the quad on the Billboard layer, which matches the billboard camera used above for
		// sizing and later for hit tests.
		shape.layer = LayerMask.NameToLayer("Billboard");
		// Both ends start at the object's position and the line stays disabled. UpdateScene skips
		// disabled lines, and the MOVE event moves end 1 to the touch. The width equals the quad's
		// half-size in world units.
		LineRenderer lineRendererLink = (LineRenderer) shape.AddComponent(typeof(LineRenderer));
		lineRendererLink.useWorldSpace = true;
		lineRendererLink.material = p_mainFrm.GenerateUIMaterial(99, p_texAssemLine, null, true);	
		lineRendererLink.material.color = Color.white;
		lineRendererLink.SetVertexCount(2);
		lineRendererLink.SetWidth(world.x, world.x);
		lineRendererLink.SetPosition(0, pos);
		lineRendererLink.SetPosition(1, pos);
		lineRendererLink.enabled = false;
		return shape;
	}
	
	/// <summary>
	/// Runs every frame. While the lever is held it only advances the lever; otherwise it animates
	/// the enabled links of the selected slot, but only when VIEWSLOT is set and SELECTSLOT is
	/// clear.
	/// </summary>
	public override void UpdateScene() {
		if((p_status & PL_WORKBENCHSTATUS.LEVERENABLE) != 0)
			StartCoroutine(UpdatLever());
		else {
			PLSlot selectedSlot = p_content.p_selectedSlot;
			if(selectedSlot != null && selectedSlot.parts != null && (p_status & PL_WORKBENCHSTATUS.VIEWSLOT) != 0 && (p_status & PL_WORKBENCHSTATUS.SELECTSLOT) == 0) {
				float timeDelta = p_mainFrm.p_timeDelta;
				foreach(PLPart cur in selectedSlot.parts.listPart) {
					for(int i = 0 ; i < cur.links.length ; i++) {
						PLLink link = (PLLink) cur.links[i];
						GameObject shape = link.shape0;
						LineRenderer lineRendererLink0 = (LineRenderer) shape.GetComponent(typeof(LineRenderer));
						if(lineRendererLink0.enabled == false) continue;
						// timeLinked is in seconds, so this cosine has a 2 s period and gives a
						// value in the range 0.6 to 1.0. For example, t = 0 gives 1.0 and t = 1
						// gives 0.6.
						float normCos = 0.6F + (Mathf.Cos(link.timeLinked * 3.141593F) + 1) / 2 * 0.4F;
						// A link with no second endpoint also pulses the shared drag marker's
						// alpha.
						if(link.point1 == null) {
							float alpha = normCos;
							Color tmpColor = p_objAssemPointDrag.renderer.material.color;
							tmpColor.a = alpha;
							p_objAssemPointDrag.renderer.material.color = tmpColor;
						}
						if(link.weak == false) {
							float alpha = normCos;
							Color tmpColor = lineRendererLink0.material.color;
							tmpColor.a = alpha;
							lineRendererLink0.material.color = tmpColor;
						}
						else {
							// Weak links pulse in scale instead of alpha: 2.4 ± 0.1 with a period
							// of 2/16 = 0.125 s, applied to both endpoint shapes.
							normCos = 2.4F + Mathf.Sin(link.timeLinked * 3.141593F * 16) * 0.1F;
							link.shape0.transform.localScale = Vector3.one * normCos;
							link.shape1.transform.localScale = Vector3.one * normCos;
						}
						// Time only accumulates while the link's line is enabled, because disabled
						// links are skipped above.
						link.timeLinked += timeDelta;
					}
				}
			}
		}
		// Auto-movement runs independently of the lever and link branches, and the base update
		// always runs last.
		if(p_spinRunner != 0)
			MoveRunnerAutoUpdate();
		base.UpdateScene();
	}
	
	/// <summary>
	/// Moves the lever to the touch's height, then clamps its local height to the range p_leverLow
	/// to p_leverHigh. Between the limits, the factor is the linear fraction of that range: with
	/// low 0, high 2 and y 0.5, the factor is 0.25.
	/// </summary>
	public virtual IEnumerator UpdatLever() {
		Transform tr = p_objLeverSwitch.transform;
		{
			float y = p_mainFrm.p_camRunnerUI.ScreenToWorldPoint(p_touchPoint).y;
			Vector3 position = tr.position;
			position.y = y;
			tr.position = position;
		}
		// The world y was just set, but the limits are checked in local space, so the parent
		// transform matters here.
		if(tr.localPosition.y > p_leverHigh) {
			Vector3 position = tr.localPosition;
			position.y = p_leverHigh;
			tr.localPosition = position;
			// LEVERENABLE is cleared before the yield. Otherwise UpdateScene would start this
			// coroutine again on each frame and repeat AssembleFactor.
			p_status &= ~PL_WORKBENCHSTATUS.LEVERENABLE;
			UpdateHandlingAssembleFactor(1F);
			StartCoroutine(AssembleFactor());
			yield return new WaitForSeconds(0.6F);
			SetLever(false);
		}
		else if(tr.localPosition.y < p_leverLow) {
			Vector3 position = tr.localPosition;
			position.y = p_leverLow;
			tr.localPosition = position;
		}
		else UpdateHandlingAssembleFactor((tr.localPosition.y - p_leverLow) / (p_leverHigh - p_leverLow));
	}
	
	/// <summary>
	/// Acts only when the lever was let go mid-travel. Over 0.2 s it animates the lever back to low
	/// and both handling parts back to their saved sources, then calls UpdateLink once the
	/// animations finish. A lever resting at either limit is left alone.
	/// </summary>
	public virtual IEnumerator ResetLever() {
		Transform tr = p_objLeverSwitch.transform;
		if(tr.localPosition.y != p_leverHigh && tr.localPosition.y != p_leverLow) {
			PLParts parts = p_content.p_selectedParts;
			{
				Vector3 position = tr.localPosition;
				position.y = p_leverLow;
				p_mainFrm.StartAnimationObject(p_objLeverSwitch, tr.localPosition, position, 0, 0.2F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.LOCALPOS);
			}
			p_mainFrm.StartAnimationObject(parts.handlingPart0.@object, null, parts.handlingSrc0, 0, 0.2F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
			p_mainFrm.StartAnimationObject(parts.handlingPart1.@object, null, parts.handlingSrc1, 0, 0.2F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
			AnimationLinkLine(0, 0.2F);
			yield return new WaitForSeconds(0.2F);
			UpdateLink();
		}
	}
	
	/// <summary>
	/// Dispatches one touch event as a coroutine. Most handled cases end with yield break, so only
	/// the first matching action runs for a given event.
	/// </summary>
	public virtual IEnumerator UpdateSlotTouchEvent(PLScene.PL_EVENT _event) {
		PLPart curPart = null;
		int i, j;
		Camera camRunner = p_mainFrm.p_camRunner;
		Camera camBillboard = p_mainFrm.p_camBillboard;
		GameObject _object = null;
		GameObject shape = null;
		GameObject src = null;
		Vector3 srcPos = new Vector3(), dstPos = new Vector3();
		PLParts parts = p_content.p_selectedParts;
		PLPart assembledPart = null;
		PLPart selectedPart = p_content.p_selectedPart;
		PLLink selectedLink = p_content.p_selectedLink;
		Transform tr = null;
		if(parts != null) assembledPart = parts.assembledPart;
		switch(_event) {
			case PLScene.PL_EVENT.TOUCH:
				// Any new touch cancels an active lever hold and starts returning the lever.
				if((p_status & PL_WORKBENCHSTATUS.LEVERENABLE) != 0) {
					p_status &= ~PL_WORKBENCHSTATUS.LEVERENABLE;
					StartCoroutine(ResetLever());
				}
				if(p_touchCount == 1) {
					var listPart = parts.listPart;
					// On a double tap, each part's link markers are hit-tested on the billboard
					// camera, and the closest hit within that part by screen distance is
					// destroyed. Parts are scanned in order, so the first part with any hit wins
					// rather than the closest marker overall.
					if(p_tapCount == 2) {
						for(i = 0 ; i < listPart.length ; i++) {
							var part = (PLPart) listPart[i];
							PLLink closestLink = null;
							for(j = 0 ; j < part.links.length ; j++) {
								var link = (PLLink) part.links[j];
								if(p_mainFrm.PLButton(link.shape0, p_touchPoint, camBillboard)) {
									if(closestLink != null) {
										// Building a Vector2 drops z, so both markers are
										// projected at z = 0 before their screen distances are
										// compared.
										Vector3 xy0 = camBillboard.WorldToScreenPoint(new Vector2(closestLink.shape0.transform.position.x, closestLink.shape0.transform.position.y));
										Vector3 xy1 = camBillboard.WorldToScreenPoint(new Vector2(link.shape0.transform.position.x, link.shape0.transform.position.y));
										if(Vector2.Distance(p_touchPoint, xy0) > Vector2.Distance(p_touchPoint, xy1))
											closestLink = link;
									}
									else closestLink = link;
								}
							}
							if(closestLink != null) {
								StartCoroutine(DestroyLink(closestLink));
								yield break;
							}
						}	
					}
					else {
						for(i = 0 ; i < listPart.length ; i++) {
							var part = (PLPart) listPart[i];
							PLLink closestLink = null;
							for(j = 0 ; j < part.links.length ; j++) {
								var link = (PLLink) part.links[j];
								if(p_mainFrm.PLButton(link.shape0, p_touchPoint, camBillboard)) {
									if(closestLink != null) {
										Vector3 xy0 = camBillboard.WorldToScreenPoint(new Vector2(closestLink.shape0.transform.position.x, closestLink.shape0.transform.position.y));
										Vector3 xy1 = camBillboard.WorldToScreenPoint(new Vector2(link.shape0.transform.position.x, link.shape0.transform.position.y));
										if(Vector2.Distance(p_touchPoint, xy0) > Vector2.Distance(p_touchPoint, xy1))
											closestLink = link;
									}
									else closestLink = link;
								}
							}
							// A single tap on an attached link makes a strong link weak and
							// destroys a weak one, so two single taps remove a link.
							if(closestLink != null && closestLink.point1) {
								if(closestLink.weak == false)
									StartCoroutine(ChangeWeakLink(closestLink, true));
								else {
									StartCoroutine(DestroyLink(closestLink));
								}
								yield break;
							}
						}
						// A single tap that hit no attached link turns every weak link strong
						// again.
						for(i = 0 ; i < listPart.length ; i++) {
							var part = (PLPart) listPart[i];
							for(j = 0 ; j < part.links.length ; j++) {
								var link = (PLLink) part.links[j];
								if(link.point1 && link.weak)
									StartCoroutine(ChangeWeakLink(link, false));
							}
						}
					}
					// Looks for a free link point under the touch to start a drag. When the
					// assembled part is selected, links from every assembled part are candidates;
					// otherwise only the selected part's links are.
					if(selectedPart != null && selectedPart.@object != null) {
						if(selectedPart == assembledPart) {
							var assembledListPart = parts.assembledListPart;
							PLLink closestLink = null;
							for(i = 0 ; i < assembledListPart.length ; i++) {
								curPart = (PLPart) assembledListPart[i];
								for(j = 0 ; j < curPart.links.length ; j++) {
									var link = (PLLink) curPart.links[j];
									if(link.point1 == null) {
										if(p_mainFrm.PLButton(link.shape0, p_touchPoint, camBillboard)) {
											if(closestLink != null) {
												Vector3 xy0 = camBillboard.WorldToScreenPoint(new Vector2(closestLink.shape0.transform.position.x, closestLink.shape0.transform.position.y));
												Vector3 xy1 = camBillboard.WorldToScreenPoint(new Vector2(link.shape0.transform.position.x, link.shape0.transform.position.y));
												if(Vector2.Distance(p_touchPoint, xy0) > Vector2.Distance(p_touchPoint, xy1))
													closestLink = link;
											}
											else closestLink = link;
										}
									}
								}
							}
							if(closestLink != null) {
								EnableLink(closestLink, true);
								yield break;
							}
						}
						else {
							PLLink closestLink = null;
							for(j = 0 ; j < selectedPart.links.length ; j++) {
								var link = (PLLink) selectedPart.links[j];
								if(link.point1 == null) {
									if(p_mainFrm.PLButton(link.shape0, p_touchPoint, camBillboard)) {
										if(closestLink != null) {
											Vector3 xy0 = camBillboard.WorldToScreenPoint(new Vector2(closestLink.shape0.transform.position.x, closestLink.shape0.transform.position.y));
											Vector3 xy1 = camBillboard.WorldToScreenPoint(new Vector2(link.shape0.transform.position.x, link.shape0.transform.position.y));
											if(Vector2.Distance(p_touchPoint, xy0) > Vector2.Distance(p_touchPoint, xy1))
												closestLink = link;
										}
										else closestLink = link;
									}
								}
							}
							if(closestLink != null) {
								EnableLink(closestLink, true);
								yield break;
							}
						}
					}
				}
				// A double tap while zoomed in resets the zoom, and the coroutine stays alive 0.45
				// s longer. A single tap on the lever starts a lever hold instead.
				if(p_touchCount == 1) {
					if(p_tapCount == 2 &&  camRunner.orthographicSize != s_camOrthoSizeMax) {
						StartCoroutine(ZoomCamera(0));	// zoom reset
						yield return new WaitForSeconds(0.45F);
						yield break;
					}
					else if(p_mainFrm.PLButton(p_objLeverSwitch, p_touchPoint)) {
						SetHandlingAssembleFactor();
						p_status |= PL_WORKBENCHSTATUS.LEVERENABLE;
						yield break;
					}
				}
				// Picks a part only when no pinch is active. Touching any assembled part selects
				// the assembled part. The unassembled scan runs afterwards and overrides that
				// choice, but only for parts with enableControl. Once the parts are complete, the
				// assembled part is always chosen.
				if(p_touchPinch == 0) {
					PLPart newSelectedPart = null;
					if(parts.complete == false) {
						var assembledListPart = parts.assembledListPart;
						var unassembledListPart = parts.unassembledListPart;
						for(i = 0 ; i < assembledListPart.length ; i++) {
							var part = (PLPart) assembledListPart[i];
							if(p_mainFrm.PLButton(part.@object, p_touchPoint, camRunner)) {
								newSelectedPart = assembledPart;
								break;
							}
						}
						for(i = 0 ; i < unassembledListPart.length ; i++) {
							var part = (PLPart) unassembledListPart[i];
							if(p_mainFrm.PLButton(part.@object, p_touchPoint, camRunner) && part.enableControl) {
								newSelectedPart = part;
								break;
							}
						}
					} else
						newSelectedPart = parts.assembledPart;
					if(newSelectedPart != null && newSelectedPart.@object) {
						p_status |= PL_WORKBENCHSTATUS.MOVEPART;
						// While the selection changes, VIEWENABLE stays cleared. The old part's
						// attach points are hidden and the new part's shown, and the code waits
						// for each duration those calls return.
						if(selectedPart != newSelectedPart) {
							p_status &= ~PL_WORKBENCHSTATUS.VIEWENABLE;
							p_content.p_selectedPart = newSelectedPart;
							UpdateLink();
							float time = VisibleAttachScreenPoint(selectedPart, false);
							yield return new WaitForSeconds(time);
							time = VisibleAttachScreenPoint(newSelectedPart, true);
							yield return new WaitForSeconds(time);
							p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
						}
						yield break;
					}
				}
				break;
			case PLScene.PL_EVENT.MOVE:
				// Dragging a link end: the drag marker follows the touch on the billboard plane
				// but keeps the marker's z, and the line's end 1 follows it. Multi-touch moves are
				// ignored.
				if(selectedLink != null && selectedLink.point0) {
					if(p_touchCount > 1) yield break;
					shape = selectedLink.shape0;
					dstPos = camBillboard.ScreenToWorldPoint(p_touchPoint);
					dstPos.z = shape.transform.position.z;
					p_objAssemPointDrag.transform.position = dstPos;
					var lineRendererLink0 = (LineRenderer) shape.GetComponent(typeof(LineRenderer));
					lineRendererLink0.SetPosition(1, dstPos);
					PLLink link = null;
					// Target candidates come from the unassembled parts when the assembled part is
					// selected, otherwise from all parts. The selected part and links that are
					// already attached are skipped.
					UnityScript.Lang.Array listPart =
					(assembledPart == selectedPart) ? parts.unassembledListPart: parts.listPart;
					for(i = 0 ; i < listPart.length ; i++) {
						var part = (PLPart) listPart[i]; 
						if(part == selectedPart)
							continue;
						for(j = 0 ; j < part.links.length ; j++) {
							link = (PLLink) part.links[j];
							if(link.point1) continue;
							src = link.shape0;
							srcPos = src.transform.position;
							var delta = srcPos - dstPos;
							delta.z = 0;
							var distance = delta.magnitude;
							var mat = src.renderer.material;
							mat.color = s_colorStrong[link.type - 1];
							// A candidate's alpha falls linearly with distance measured in x and y
							// only. At distance 0 it is 1, at 0.6 it is 0.5, and from 1.2 on it is
							// 0.
							if(distance < 1.2F) {
								{
									Color color = mat.color;
									color.a = (1.2F - distance) / 1.2F;
									mat.color = color;
								}
							} else {
								{
									Color color = mat.color;
									color.a = 0;
									mat.color = color;
								}
							}
						}
					}
					dstPos = p_objAssemPointDrag.transform.position;
					GameObject shapeNearestNeighbor = null;
					// -1 combined with the null check makes the first candidate always taken.
					// Within 0.2 units, the line, drag marker and source marker turn green to
					// signal that releasing will snap.
					float minimumDistance = -1;
					listPart = (assembledPart == selectedPart) ? parts.unassembledListPart: parts.listPart;
					for(i = 0 ; i < listPart.length ; i++) {
						var part = (PLPart) listPart[i];
						if(part == selectedPart)
							continue;
						for(j = 0 ; j < part.links.length ; j++) {
							link = (PLLink) part.links[j];
							if(link.point1) continue;
							shape = link.shape0;
							srcPos = shape.transform.position;
							var delta = srcPos - dstPos;
							delta.z = 0;
							var distance = delta.magnitude;
							if(distance < minimumDistance || shapeNearestNeighbor == null) {
								minimumDistance = distance;
								shapeNearestNeighbor = shape;
							}
						}
					}
					if(shapeNearestNeighbor != null && minimumDistance < 0.2F) {
						lineRendererLink0.material.color = Color.green;
						p_objAssemPointDrag.renderer.material.color = Color.green;
						selectedLink.shape0.renderer.material.color = Color.green;
					} else {
						lineRendererLink0.material.color = s_colorStrong[selectedLink.type - 1];
						p_objAssemPointDrag.renderer.material.color = s_colorStrong[selectedLink.type - 1];
						selectedLink.shape0.renderer.material.color = s_colorStrong[selectedLink.type - 1];
					}
				}
				else if((p_status & PL_WORKBENCHSTATUS.MOVEPART) != 0) {
					// Builds the list of parts the moved part can collide with: the assembled part
					// (if any part is assembled and the moved part isn't it) and every
					// controllable unassembled part.
					if(parts.complete == false) {
						var part = p_content.p_selectedPart;
						var tmpListTransform = new UnityScript.Lang.Array();
						var tmpListCollidePart = new UnityScript.Lang.Array();
						var tmpListBounds = new UnityScript.Lang.Array();
						var tmpListPart = new UnityScript.Lang.Array();
						var assembledListPart = parts.assembledListPart;
						var unassembledListPart = parts.unassembledListPart;
						if(assembledListPart.length > 0 && part != assembledPart)
							tmpListPart.Push(assembledPart);
						for(i = 0 ; i < unassembledListPart.length ; i++) {
							curPart = (PLPart) unassembledListPart[i];
							if(part == curPart || !curPart.enableControl) continue;
							tmpListPart.Push(curPart);
						}
						// The three empty lists are read back afterwards as bounds, collided parts
						// and saved transforms, where index j of the last two refer to the same
						// part.
						ProcessPartCollision(part, tmpListPart, tmpListCollidePart,	tmpListBounds, tmpListTransform);
						for(i = 0 ; i < tmpListBounds.length ; i++) {
							var bnd = (Bounds) tmpListBounds[i];
							// If any bounds centre lies outside the view rectangle, every collided
							// part is restored to its saved rotation and position, undoing this
							// move step.
							if(p_camViewRect.Contains(bnd.center) == false) {
								for(j = 0 ; j < tmpListCollidePart.length ; j++) {
									curPart = (PLPart) tmpListCollidePart[j];
									tr = curPart.@object.transform;
									var savedRef = (PLObjRef) tmpListTransform[j];
									tr.rotation = savedRef.rotate;
									tr.position = savedRef.translate;
								}
								// After a rollback, when the last restored object has no renderer,
								// its part's bounds are recomputed.
								if(tr.renderer == null)
									UpdatePartBounds(curPart);
								break;
							}
						}
						if(assembledListPart.length > 0)
							UpdatePartBounds(assembledPart);
						UpdateLink();
					}
					else MovePart(parts.assembledPart, false);
				} else {
					// With no link drag and no part move, a pinch zooms the camera.
					if(p_touchPinch != 0)
						StartCoroutine(ZoomCamera(p_touchPinch));
				}
				break;
			case PLScene.PL_EVENT.RELEASE:
				// Releasing always ends a part move.
				if((p_status & PL_WORKBENCHSTATUS.MOVEPART) != 0) p_status &= ~PL_WORKBENCHSTATUS.MOVEPART;
				if(selectedLink != null && selectedLink.point0) {
					dstPos = p_objAssemPointDrag.transform.position;
					GameObject shapeNearestNeighbor = null;
					float minimumDistance = -1;
					var listPart =
					(assembledPart == selectedPart) ? parts.unassembledListPart: parts.listPart;
					for(i = 0 ; i < listPart.length ; i++) {
						var part = (PLPart) listPart[i];
						if(part == selectedPart)
							continue;
						for(j = 0 ; j < part.links.length ; j++) {
							var link = (PLLink) part.links[j];
							if(link.point1) continue;
							shape = link.shape0;
							srcPos = shape.transform.position;
							var delta = srcPos - dstPos;
							delta.z = 0;
							var distance = delta.magnitude;
							if(distance < minimumDistance || shapeNearestNeighbor == null) {
								minimumDistance = distance;
								shapeNearestNeighbor = shape;
							}
						}
					}
					// Snaps to the nearest free link point within 0.2 units. point1 becomes the
					// parent of that marker, which is the object its shape was attached to in
					// AddAttachedShape. A release farther away disables the dragged link instead.
					if(shapeNearestNeighbor != null && minimumDistance < 0.2F) {
						selectedLink.shape1 = shapeNearestNeighbor;
						selectedLink.point1 = selectedLink.shape1.transform.parent.gameObject;
						CreateLink(selectedLink);
					}
					else EnableLink(selectedLink, false);
					// Fades every candidate marker to the transparent colour over 0.2 s, then
					// clears the dragged link so later MOVE events don't treat it as a drag.
					listPart = (assembledPart == selectedPart) ? parts.unassembledListPart : parts.listPart;
					for(i = 0 ; i < listPart.length ; i++) {
						var part = (PLPart) listPart[i];
						if(part == selectedPart)
							continue;
						for(j = 0 ; j < part.links.length ; j++) {
							var link = (PLLink) part.links[j];
							if(link.point1) continue;
							shape = link.shape0;
							p_mainFrm.StartAnimationObject(shape, shape.renderer.material.color, s_colorStrongTrans, 0, 0.2F, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
						}
					}
					p_content.p_selectedLink = null;
					yield break;
				}
				// Releasing ends a lever hold; ResetLever then returns the lever unless it sits at
				// a limit.
				if((p_status & PL_WORKBENCHSTATUS.LEVERENABLE) != 0) {
					p_status &= ~PL_WORKBENCHSTATUS.LEVERENABLE;
					StartCoroutine(ResetLever());
				}
				break;
		}
	}

	/// <summary>
	/// Recomputes a part's bounds. It seeds UpdatePartBoundsIterative with zero-size bounds at the
	/// object's position and stores the result in part.bounds.
	/// </summary>
	public virtual void UpdatePartBounds(PLPart part) {
		var obj = part.@object;
		part.bounds = UpdatePartBoundsIterative(obj, new Bounds(obj.transform.position, Vector3.zero));
	}
}
