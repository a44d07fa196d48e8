/*
 * Drives the workbench's slot view through Boo-style generator coroutines. One routes a touch,
 * move or release event to link editing, part selection and dragging, lever handling or zooming.
 * Another snaps a half-moved lever back, and a third changes the camera zoom. Each enumerator is a
 * state machine whose _state picks where MoveNext resumes after a WaitForSeconds, with state 1
 * meaning finished. They read and change shared workbench state: the p_status flags (LEVERENABLE,
 * MOVEPART, VIEWENABLE), the selection in p_content and the runner and billboard cameras. The
 * touch handler itself starts the lever-reset and zoom routines.
 */
using UnityEngine;
using System.Collections;

public partial class PLSceneWorkbench : PLScene {
	internal sealed partial class ResetLeverGenerator : Boo.Lang.GenericGenerator<WaitForSeconds> {
		internal sealed partial class ResetLeverEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator {
			/// <summary>
			/// Values are kept in fields rather than locals so they survive the yield between the
			/// first call and case 2.
			/// </summary>
			internal PLSceneWorkbench workbench;
			internal Transform lever;
			internal PLParts parts;
			internal Vector3 position;
			/// <summary>
			/// On the first call, a lever sitting between its high and low stops is animated to the
			/// low stop over 0.2 s, and both handling parts are animated back to their saved source
			/// poses. The routine then yields 0.2 s and resumes at case 2. A lever already resting
			/// at either stop ends at once with no animation.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					// Runs only after the 0.2 s wait that matches the animation length, so links
					// are recomputed from the settled positions.
					workbench.UpdateLink();
					YieldDefault(1);
					return false;
				}
				lever = workbench.p_objLeverSwitch.transform;
				// Exact float comparison: only a lever left somewhere between the two stops counts
				// as half-moved.
				if (lever.localPosition.y != workbench.p_leverHigh && lever.localPosition.y != workbench.p_leverLow) {
					parts = workbench.p_content.p_selectedParts;
					position = lever.localPosition;
					position.y = workbench.p_leverLow;
					workbench.p_mainFrm.StartAnimationObject(workbench.p_objLeverSwitch, lever.localPosition, position, 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.LOCALPOS);
					workbench.p_mainFrm.StartAnimationObject(parts.handlingPart0.@object, null, parts.handlingSrc0, 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
					workbench.p_mainFrm.StartAnimationObject(parts.handlingPart1.@object, null, parts.handlingSrc1, 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
					// Link lines are animated with the same 0.2 s timing so they follow the parts
					// as they move back.
					workbench.AnimationLinkLine(0f, 0.2f);
					return Yield(2, new WaitForSeconds(0.2f));
				}
				YieldDefault(1);
				return false;
			}
		}
	}
	/// <summary>
	/// Handles one input event on the slot view; the event type chosen at construction decides
	/// which branch of MoveNext runs.
	/// </summary>
	[System.Serializable]
	internal sealed class UpdateSlotTouchEventGenerator : Boo.Lang.GenericGenerator<WaitForSeconds> {
		internal PLScene.PL_EVENT eventType;
		internal PLSceneWorkbench workbench;
		public UpdateSlotTouchEventGenerator(PLScene.PL_EVENT @event, PLSceneWorkbench self_) {
			eventType = @event;
			workbench = self_;
		}
		/// <summary>
		/// Each call builds a new enumerator from the captured event and workbench, so every
		/// enumeration starts from the initial state.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() {
			return new UpdateSlotTouchEventGenerator.UpdateSlotTouchEventEnumerator(eventType, workbench);
		}
		[System.Serializable]
		internal sealed class UpdateSlotTouchEventEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator {
			/// <summary>
			/// All working variables are fields so they survive yields. The helpers below also
			/// overwrite partIndex, linkIndex, parts, part, link and linkShape, so no loop over
			/// those may be in progress when a helper runs.
			/// </summary>
			internal int partIndex;
			internal int linkIndex;
			internal UnityEngine.Camera camRunner;
			internal UnityEngine.Camera camBillboard;
			internal GameObject linkShape;
			internal GameObject fadeShape;
			internal UnityEngine.Vector3 shapePos;
			internal UnityEngine.Vector3 dragPos;
			internal PLParts selectedParts;
			internal PLPart assembledPart;
			internal UnityScript.Lang.Array parts;
			internal PLPart part;
			internal PLPart selectedPart;
			internal PLLink selectedLink;
			internal PLLink link;
			internal float attachDelay;
			internal UnityEngine.LineRenderer dragLine;
			internal UnityEngine.Vector3 offset;
			internal float distance;
			internal UnityEngine.Transform partTransform;
			internal PLLink touchedLink;
			internal UnityEngine.Vector3 screenTouched;
			internal UnityEngine.Vector3 screenLink;
			internal UnityScript.Lang.Array assembledParts;
			internal PLPart otherPart;
			internal PLPart touchedPart;
			internal UnityEngine.Material fadeMaterial;
			internal GameObject nearestShape;
			internal float nearestDistance;
			internal UnityScript.Lang.Array savedRefs;
			internal UnityScript.Lang.Array movedParts;
			internal UnityScript.Lang.Array movedBounds;
			internal UnityScript.Lang.Array obstacleParts;
			internal UnityScript.Lang.Array unassembledParts;
			internal UnityEngine.Bounds bounds;
			internal PLObjRef savedRef;
			internal float fadeAlpha;
			internal UnityEngine.Color fadeColor;
			internal int hiddenAlpha;
			internal UnityEngine.Color hiddenColor;
			internal PLScene.PL_EVENT eventType;
			internal PLSceneWorkbench workbench;
			public UpdateSlotTouchEventEnumerator(PLScene.PL_EVENT @event, PLSceneWorkbench self_) {
				eventType = @event;
				workbench = self_;
			}
			/// <summary>
			/// UnityScript arrays hold untyped entries; a value that is not already a PLPart is
			/// coerced through the Boo runtime before the cast.
			/// </summary>
			private static PLPart ToPart(object value) {
				if (!(value is PLPart)) value = Boo.Lang.Runtime.RuntimeServices.Coerce(value, typeof(PLPart));
				return (PLPart)value;
			}
			private static PLLink ToLink(object value) {
				if (!(value is PLLink)) value = Boo.Lang.Runtime.RuntimeServices.Coerce(value, typeof(PLLink));
				return (PLLink)value;
			}
			/// <summary>
			/// Keeps the link whose shape0 the touch hits and whose projected screen position is
			/// closest to the touch point. A candidate not under the touch is ignored. With current
			/// 10 px away and candidate 6 px away, the candidate wins; on a tie the earlier link
			/// stays. The screenTouched and screenLink fields are overwritten as a side effect.
			/// </summary>
			private PLLink PickTouchedLink(PLLink current, PLLink candidate) {
				if (!workbench.p_mainFrm.PLButton(candidate.shape0, workbench.p_touchPoint, camBillboard)) return current;
				if (current == null) return candidate;
				screenTouched = camBillboard.WorldToScreenPoint(new UnityEngine.Vector2(current.shape0.transform.position.x, current.shape0.transform.position.y));
				screenLink = camBillboard.WorldToScreenPoint(new UnityEngine.Vector2(candidate.shape0.transform.position.x, candidate.shape0.transform.position.y));
				if (!(UnityEngine.Vector2.Distance(workbench.p_touchPoint, screenTouched) <= UnityEngine.Vector2.Distance(workbench.p_touchPoint, screenLink))) return candidate;
				return current;
			}
			/// <summary>
			/// When the selected part is the assembled part, only unassembled parts can receive a
			/// new link; otherwise every part in the set is searched.
			/// </summary>
			private UnityScript.Lang.Array TargetParts() {
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(assembledPart, selectedPart)) return selectedParts.unassembledListPart;
				return selectedParts.listPart;
			}
			/// <summary>
			/// Reads dragPos, so callers must set it first. Only free links (no point1) on parts
			/// other than the selected one are considered. Distance is measured in the XY plane,
			/// since offset.z is zeroed. Results are left in nearestShape and nearestDistance, with
			/// nearestShape null if no free link exists.
			/// </summary>
			private void FindNearestFreeShape() {
				nearestShape = null;
				nearestDistance = -1;
				parts = TargetParts();
				for (partIndex = 0; partIndex < parts.length; partIndex++) {
					part = ToPart(parts[partIndex]);
					if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(part, selectedPart)) {
						continue;
					}
					for (linkIndex = 0; linkIndex < part.links.length; linkIndex++) {
						link = ToLink(part.links[linkIndex]);
						if (link.point1) {
							continue;
						}
						linkShape = link.shape0;
						shapePos = linkShape.transform.position;
						offset = shapePos - dragPos;
						offset.z = 0;
						distance = offset.magnitude;
						// nearestDistance starts at -1, so the null test is what lets the first
						// free shape be taken.
						if (distance < nearestDistance || nearestShape == null) {
							nearestDistance = distance;
							nearestShape = linkShape;
						}
					}
				}
			}
			/// <summary>
			/// State 0 handles the event. States 1 and 2 end the routine. State 3 runs after the
			/// old selection's attach points are hidden and shows the new part's points. State 4
			/// runs after that delay and re-enables viewing.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 1:
				case 2:
					return false;
				case 3:
					// touchedPart still holds the newly selected part from the state-0 pass, while
					// selectedPart holds the previous one.
					attachDelay = workbench.VisibleAttachScreenPoint(touchedPart, true);
					return Yield(4, new WaitForSeconds(attachDelay));
				case 4:
					workbench.p_status = workbench.p_status | PL_WORKBENCHSTATUS.VIEWENABLE;
					return false;
				}
				// Every field is reset so each run starts clean; selection is read once here, so
				// later changes to p_content in this run are not seen by these fields.
				partIndex = 0;
				linkIndex = 0;
				camRunner = workbench.p_mainFrm.p_camRunner;
				camBillboard = workbench.p_mainFrm.p_camBillboard;
				linkShape = null;
				fadeShape = null;
				shapePos = default(UnityEngine.Vector3);
				dragPos = default(UnityEngine.Vector3);
				selectedParts = workbench.p_content.p_selectedParts;
				assembledPart = null;
				parts = null;
				part = null;
				selectedPart = workbench.p_content.p_selectedPart;
				selectedLink = workbench.p_content.p_selectedLink;
				link = null;
				attachDelay = 0f;
				dragLine = null;
				offset = default(UnityEngine.Vector3);
				distance = 0f;
				partTransform = null;
				// assembledPart stays null when there is no part set, which makes TargetParts pick
				// the full list whenever no part is selected either.
				if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(selectedParts, null)) assembledPart = selectedParts.assembledPart;
				if (eventType == PLScene.PL_EVENT.TOUCH) {
					// Any new touch cancels a lever held from an earlier touch and snaps it back.
					if ((workbench.p_status & PL_WORKBENCHSTATUS.LEVERENABLE) != 0) {
						workbench.p_status = workbench.p_status & ~PL_WORKBENCHSTATUS.LEVERENABLE;
						workbench.StartCoroutine_Auto(workbench.ResetLever());
					}
					if (workbench.p_touchCount == 1) {
						parts = selectedParts.listPart;
						// A double tap destroys the first touched link found, connected or free;
						// parts are scanned in list order, and within a part the nearest hit wins.
						if (workbench.p_tapCount == 2) {
							for (partIndex = 0; partIndex < parts.length; partIndex++) {
								part = ToPart(parts[partIndex]);
								touchedLink = null;
								for (linkIndex = 0; linkIndex < part.links.length; linkIndex++) {
									link = ToLink(part.links[linkIndex]);
									touchedLink = PickTouchedLink(touchedLink, link);
								}
								if (touchedLink != null) {
									workbench.StartCoroutine_Auto(workbench.DestroyLink(touchedLink));
									return false;
								}
							}
						} else {
							// A single tap acts only on a connected link: the first tap marks a
							// strong link weak, a second tap on a weak link destroys it.
							for (partIndex = 0; partIndex < parts.length; partIndex++) {
								part = ToPart(parts[partIndex]);
								touchedLink = null;
								for (linkIndex = 0; linkIndex < part.links.length; linkIndex++) {
									link = ToLink(part.links[linkIndex]);
									touchedLink = PickTouchedLink(touchedLink, link);
								}
								if (touchedLink != null && touchedLink.point1) {
									if (!touchedLink.weak) workbench.StartCoroutine_Auto(workbench.ChangeWeakLink(touchedLink, true)); else workbench.StartCoroutine_Auto(workbench.DestroyLink(touchedLink));
									return false;
								}
							}
							// When no connected link was tapped, every weak connected link in the
							// set is made strong again, so weakening lasts only until a tap
							// elsewhere.
							for (partIndex = 0; partIndex < parts.length; partIndex++) {
								part = ToPart(parts[partIndex]);
								for (linkIndex = 0; linkIndex < part.links.length; linkIndex++) {
									link = ToLink(part.links[linkIndex]);
									if (link.point1 && link.weak) workbench.StartCoroutine_Auto(workbench.ChangeWeakLink(link, false));
								}
							}
						}
						// Tapping a free link enables it for dragging. When the assembly is
						// selected, free links on all assembled parts are candidates; otherwise
						// only the selected part's own links are candidates.
						if (selectedPart != null && selectedPart.@object) {
							if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(selectedPart, assembledPart)) {
								assembledParts = selectedParts.assembledListPart;
								touchedLink = null;
								for (partIndex = 0; partIndex < assembledParts.length; partIndex++) {
									otherPart = ToPart(assembledParts[partIndex]);
									for (linkIndex = 0; linkIndex < otherPart.links.length; linkIndex++) {
										link = ToLink(otherPart.links[linkIndex]);
										if (link.point1 != null) {
											continue;
										}
										touchedLink = PickTouchedLink(touchedLink, link);
									}
								}
								if (touchedLink != null) {
									workbench.EnableLink(touchedLink, true);
									return false;
								}
							} else {
								touchedLink = null;
								for (linkIndex = 0; linkIndex < selectedPart.links.length; linkIndex++) {
									link = ToLink(selectedPart.links[linkIndex]);
									if (link.point1 != null) {
										continue;
									}
									touchedLink = PickTouchedLink(touchedLink, link);
								}
								if (touchedLink != null) {
									workbench.EnableLink(touchedLink, true);
									return false;
								}
							}
						}
					}
					if (workbench.p_touchCount == 1) {
						// A double tap while zoomed in resets the zoom; the 0.45 s wait outlasts
						// ZoomCamera's 0.1 s delay plus 0.2 s animation before state 2 ends the
						// routine.
						if (workbench.p_tapCount == 2 && camRunner.orthographicSize != PLScene.s_camOrthoSizeMax) {
							workbench.StartCoroutine_Auto(workbench.ZoomCamera(0f));
							return Yield(2, new WaitForSeconds(0.45f));
						}
						// Pressing the lever arms LEVERENABLE; a later touch or a release with the
						// flag set runs ResetLever.
						if (workbench.p_mainFrm.PLButton(workbench.p_objLeverSwitch, workbench.p_touchPoint)) {
							workbench.SetHandlingAssembleFactor();
							workbench.p_status = workbench.p_status | PL_WORKBENCHSTATUS.LEVERENABLE;
							return false;
						}
					}
					if (workbench.p_touchPinch == 0) {
						touchedPart = null;
						// A hit on any assembled part selects the whole assembly. The unassembled
						// scan runs afterwards, so a hit on a controllable loose part overrides
						// it. Once the set is complete, the assembly is always chosen.
						if (!selectedParts.complete) {
							parts = selectedParts.assembledListPart;
							for (partIndex = 0; partIndex < parts.length; partIndex++) {
								part = ToPart(parts[partIndex]);
								if (workbench.p_mainFrm.PLButton(part.@object, workbench.p_touchPoint, camRunner)) {
									touchedPart = assembledPart;
									break;
								}
							}
							parts = selectedParts.unassembledListPart;
							for (partIndex = 0; partIndex < parts.length; partIndex++) {
								part = ToPart(parts[partIndex]);
								if (workbench.p_mainFrm.PLButton(part.@object, workbench.p_touchPoint, camRunner) && part.enableControl) {
									touchedPart = part;
									break;
								}
							}
						} else touchedPart = selectedParts.assembledPart;
						if (touchedPart != null && touchedPart.@object) {
							workbench.p_status = workbench.p_status | PL_WORKBENCHSTATUS.MOVEPART;
							// Switching selection hides the old part's attach points and waits for
							// that, then continues in state 3. VIEWENABLE stays cleared until
							// state 4.
							if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(selectedPart, touchedPart)) {
								workbench.p_status = workbench.p_status & ~PL_WORKBENCHSTATUS.VIEWENABLE;
								workbench.p_content.p_selectedPart = touchedPart;
								workbench.UpdateLink();
								attachDelay = workbench.VisibleAttachScreenPoint(selectedPart, false);
								return Yield(3, new WaitForSeconds(attachDelay));
							}
							return false;
						}
					}
				} else if (eventType == PLScene.PL_EVENT.MOVE) {
					// Dragging a link from its start point: the drag marker follows the touch, and
					// line end 1 is moved to it.
					if (selectedLink != null && selectedLink.point0) {
						if (workbench.p_touchCount <= 1) {
							linkShape = selectedLink.shape0;
							dragPos = camBillboard.ScreenToWorldPoint(workbench.p_touchPoint);
							// The billboard camera's depth is replaced by the shape's own z, so
							// the marker and line stay in the link's plane.
							dragPos.z = linkShape.transform.position.z;
							workbench.p_objAssemPointDrag.transform.position = dragPos;
							dragLine = (UnityEngine.LineRenderer)linkShape.GetComponent(typeof(UnityEngine.LineRenderer));
							dragLine.SetPosition(1, dragPos);
							parts = TargetParts();
							for (partIndex = 0; partIndex < parts.length; partIndex++) {
								part = ToPart(parts[partIndex]);
								if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(part, selectedPart)) {
									continue;
								}
								for (linkIndex = 0; linkIndex < part.links.length; linkIndex++) {
									link = ToLink(part.links[linkIndex]);
									if (link.point1) {
										continue;
									}
									fadeShape = link.shape0;
									shapePos = fadeShape.transform.position;
									offset = shapePos - dragPos;
									offset.z = 0;
									distance = offset.magnitude;
									fadeMaterial = fadeShape.renderer.material;
									// Colours are indexed by link.type - 1, so type starts at 1.
									// Alpha fades linearly within 1.2 units, e.g. distance 0.3
									// gives (1.2 - 0.3) / 1.2 = 0.75; farther shapes are fully
									// transparent.
									fadeMaterial.color = PLSceneWorkbench.s_colorStrong[link.type - 1];
									if (distance < 1.2f) {
										fadeAlpha = (1.2f - distance) / 1.2f;
										fadeColor = fadeMaterial.color;
										fadeColor.a = fadeAlpha;
										fadeMaterial.color = fadeColor;
									} else {
										hiddenAlpha = 0;
										hiddenColor = fadeMaterial.color;
										hiddenColor.a = hiddenAlpha;
										fadeMaterial.color = hiddenColor;
									}
								}
							}
							dragPos = workbench.p_objAssemPointDrag.transform.position;
							FindNearestFreeShape();
							// Within 0.2 units the nearest free shape counts as a snap target,
							// shown by turning the line, marker and source shape green; RELEASE
							// uses the same threshold.
							if (nearestShape != null && nearestDistance < 0.2f) {
								dragLine.material.color = UnityEngine.Color.green;
								workbench.p_objAssemPointDrag.renderer.material.color = UnityEngine.Color.green;
								selectedLink.shape0.renderer.material.color = UnityEngine.Color.green;
							} else {
								dragLine.material.color = PLSceneWorkbench.s_colorStrong[selectedLink.type - 1];
								workbench.p_objAssemPointDrag.renderer.material.color = PLSceneWorkbench.s_colorStrong[selectedLink.type - 1];
								selectedLink.shape0.renderer.material.color = PLSceneWorkbench.s_colorStrong[selectedLink.type - 1];
							}
						}
					} else if ((workbench.p_status & PL_WORKBENCHSTATUS.MOVEPART) != 0) {
						// Moves the selected part and pushes it against obstacles. These are the
						// assembly (when it exists and is not the part being moved) plus every
						// other controllable loose part.
						if (!selectedParts.complete) {
							part = workbench.p_content.p_selectedPart;
							savedRefs = new UnityScript.Lang.Array();
							movedParts = new UnityScript.Lang.Array();
							movedBounds = new UnityScript.Lang.Array();
							obstacleParts = new UnityScript.Lang.Array();
							assembledParts = selectedParts.assembledListPart;
							unassembledParts = selectedParts.unassembledListPart;
							if (assembledParts.length > 0 && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(part, assembledPart)) obstacleParts.Push(assembledPart);
							for (partIndex = 0; partIndex < unassembledParts.length; partIndex++) {
								otherPart = ToPart(unassembledParts[partIndex]);
								if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(part, otherPart) || !otherPart.enableControl) {
									continue;
								}
								obstacleParts.Push(otherPart);
							}
							// movedParts, movedBounds and savedRefs are read afterwards as
							// parallel lists sharing one index.
							workbench.ProcessPartCollision(part, obstacleParts, movedParts, movedBounds, savedRefs);
							for (partIndex = 0; partIndex < movedBounds.length; partIndex++) {
								bounds = (UnityEngine.Bounds)movedBounds[partIndex];
								// If any moved part's bounds centre leaves the camera view rect,
								// every moved part is put back to its saved rotation and position,
								// undoing the whole step.
								if (!workbench.p_camViewRect.Contains(bounds.center)) {
									for (linkIndex = 0; linkIndex < movedParts.length; linkIndex++) {
										otherPart = ToPart(movedParts[linkIndex]);
										partTransform = otherPart.@object.transform;
										// linkIndex is reused here as the shared index into
										// movedParts and savedRefs.
										object refValue = savedRefs[linkIndex];
										if (!(refValue is PLObjRef)) refValue = Boo.Lang.Runtime.RuntimeServices.Coerce(refValue, typeof(PLObjRef));
										savedRef = (PLObjRef)refValue;
										partTransform.rotation = savedRef.rotate;
										partTransform.position = savedRef.translate;
									}
									// After the restore loop, partTransform and otherPart refer to
									// the last moved part only.
									if (partTransform.renderer == null) workbench.UpdatePartBounds(otherPart);
									break;
								}
							}
							if (assembledParts.length > 0)
								workbench.UpdatePartBounds(assembledPart);
							workbench.UpdateLink();
						} else workbench.MovePart(selectedParts.assembledPart, false);
					} else if (workbench.p_touchPinch != 0) workbench.StartCoroutine_Auto(workbench.ZoomCamera(workbench.p_touchPinch));
				} else if (eventType == PLScene.PL_EVENT.RELEASE) {
					// Releasing always ends part moving, whichever branch follows.
					if ((workbench.p_status & PL_WORKBENCHSTATUS.MOVEPART) != 0) workbench.p_status = workbench.p_status & ~PL_WORKBENCHSTATUS.MOVEPART;
					if (selectedLink != null && selectedLink.point0) {
						dragPos = workbench.p_objAssemPointDrag.transform.position;
						FindNearestFreeShape();
						// A snap connects the dragged link to the nearest free shape, whose parent
						// object becomes point1. Without a snap the link is disabled again.
						if (nearestShape != null && nearestDistance < 0.2f) {
							selectedLink.shape1 = nearestShape;
							selectedLink.point1 = selectedLink.shape1.transform.parent.gameObject;
							workbench.CreateLink(selectedLink);
						} else workbench.EnableLink(selectedLink, false);
						parts = TargetParts();
						for (partIndex = 0; partIndex < parts.length; partIndex++) {
							part = ToPart(parts[partIndex]);
							if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(part, selectedPart)) {
								continue;
							}
							for (linkIndex = 0; linkIndex < part.links.length; linkIndex++) {
								link = ToLink(part.links[linkIndex]);
								if (link.point1) {
									continue;
								}
								linkShape = link.shape0;
								// Fades every free target shape to the translucent strong colour
								// over 0.2 s, clearing the proximity highlighting left by MOVE.
								workbench.p_mainFrm.StartAnimationObject(linkShape, linkShape.renderer.material.color, PLSceneWorkbench.s_colorStrongTrans, 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
							}
						}
						workbench.p_content.p_selectedLink = null;
						return false;
					}
					// A release while the lever is armed snaps it back.
					if ((workbench.p_status & PL_WORKBENCHSTATUS.LEVERENABLE) != 0) {
						workbench.p_status = workbench.p_status & ~PL_WORKBENCHSTATUS.LEVERENABLE;
						workbench.StartCoroutine_Auto(workbench.ResetLever());
					}
				}
				YieldDefault(1);
				return false;
			}
		}
	}
	/// <summary>
	/// Changes the orthographic size of the runner and billboard cameras together; a zoomAdd of
	/// zero means reset.
	/// </summary>
	[System.Serializable]
	internal sealed class ZoomCameraGenerator : Boo.Lang.GenericGenerator<WaitForSeconds> {
		internal float zoomAdd;
		internal PLSceneWorkbench workbench;
		public ZoomCameraGenerator(float zoomAdd, PLSceneWorkbench self_) {
			this.zoomAdd = zoomAdd;
			workbench = self_;
		}
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() {
			return new ZoomCameraGenerator.ZoomCameraEnumerator(zoomAdd, workbench);
		}
		[System.Serializable]
		internal sealed class ZoomCameraEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator {
			internal UnityEngine.Camera camRunner;
			internal UnityEngine.Camera camBillboard;
			internal bool changed;
			internal PLObjRef animSrc;
			internal PLObjRef animDst;
			internal float newSize;
			internal float zoomAdd;
			internal PLSceneWorkbench workbench;
			public ZoomCameraEnumerator(float zoomAdd, PLSceneWorkbench self_) {
				this.zoomAdd = zoomAdd;
				workbench = self_;
			}
			/// <summary>
			/// State 0 zooms. State 2 resumes after the reset animation and marks a change. Either
			/// path refreshes link sizes and, in slot view, stores the new size in
			/// saveCamOrthoSize.
			/// </summary>
			public override bool MoveNext() {
				if (_state == 1) return false;
				if (_state == 2) {
					changed = true;
				} else {
					camRunner = workbench.p_mainFrm.p_camRunner;
					camBillboard = workbench.p_mainFrm.p_camBillboard;
					changed = false;
					// A reset animates the runner camera back to the default slot position and
					// maximum size, after a 0.1 s delay and over 0.2 s. A camera already at
					// maximum size changes nothing.
					if (zoomAdd == 0) {
						if (camRunner.orthographicSize != PLScene.s_camOrthoSizeMax) {
							// The size is carried in the scale component of PLObjRef so one
							// animation moves position and size together.
							animSrc = new PLObjRef(camRunner.transform.position, UnityEngine.Quaternion.identity, UnityEngine.Vector3.one * camRunner.orthographicSize);
							animDst = new PLObjRef(workbench.p_camPosSlotDefault, UnityEngine.Quaternion.identity, UnityEngine.Vector3.one * PLScene.s_camOrthoSizeMax);
							workbench.p_mainFrm.StartAnimationObject(camRunner, animSrc, animDst, 0.1f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF);
							workbench.p_mainFrm.StartAnimationObject(camBillboard, camBillboard.orthographicSize, PLScene.s_camOrthoSizeMax, 0.1f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
							return Yield(2, new WaitForSeconds(0.4f));
						}
					} else {
						// A positive value zooms in: size 5 with zoomAdd 0.5 gives 4.5. A result
						// below s_camOrthoSizeMin or above s_camOrthoSizeMaxRunner is dropped
						// without change.
						newSize = camRunner.orthographicSize - zoomAdd;
						if (!(newSize < PLScene.s_camOrthoSizeMin) && !(newSize > PLScene.s_camOrthoSizeMaxRunner)) {
							camRunner.orthographicSize = newSize;
							camBillboard.orthographicSize = newSize;
							changed = true;
						}
					}
				}
				if (changed) {
					workbench.ResizeLink();
					if ((workbench.p_status & PL_WORKBENCHSTATUS.VIEWSLOT) != 0) workbench.saveCamOrthoSize = camRunner.orthographicSize;
				}
				YieldDefault(1);
				return false;
			}
		}
	}
	[System.Serializable]
	internal sealed partial class AssembleGenerator : Boo.Lang.GenericGenerator<WaitForSeconds> {
		internal PLSceneWorkbench self;
		/// <summary>
		/// Only stores the workbench that the assembling steps act on.
		/// </summary>
		public AssembleGenerator(PLSceneWorkbench self_) => self = self_;
	}
}
