/*
 * Runs three timed workbench sequences as coroutine enumerators that yield WaitForSeconds:
 * assembling the selected slot's parts, disconnecting one link, and switching a link between weak
 * and strong. Each generator class builds a fresh enumerator that holds its working state in
 * fields and wraps a private Steps iterator, created on the first MoveNext. Assembly walks the
 * slot's available assemble entries in order. Correct entries are animated together, reparented
 * and counted, while the first incorrect entry plays a failure shake on one link and ends the
 * walk. Afterwards the assembly sequence checks completion, merges attachment points, highlights
 * open links and then either starts a follow-up coroutine or re-enables view input.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class PLSceneWorkbench : PLScene
{
	internal sealed partial class AssembleGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// Each call returns a new enumerator bound to the scene, so every enumeration runs the
		/// sequence again with its own state.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new AssembleEnumerator(self);
		}

		[System.Serializable]
		internal sealed class AssembleEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Lead-in time before a move. It is 0.3 for a correct entry, and for a failing entry
			/// it is 0 on the first pass or 0.3 after an earlier success.
			/// </summary>
			internal float delay;

			internal float duration;

			internal int index;

			internal int linkIndex;

			internal PLPart selectedPart;

			internal PLParts parts;

			internal PLPart assembled;

			internal float angle;

			internal Vector3 axis;

			internal GameObject point0;

			internal GameObject point1;

			internal PLPart part0;

			internal PLPart part1;

			internal PLPart part;

			internal PLPart parent;

			internal GameObject background;

			internal int order;

			internal Camera camBackground;

			/// <summary>
			/// The camera's background colour, saved so it can be restored after the sequence has
			/// forced it to white.
			/// </summary>
			internal Color colorCamBackground;

			internal bool lastSuccessProcess;

			/// <summary>
			/// Counts the correct entries handled so far. The first success skips the re-show and
			/// re-position steps that later successes run.
			/// </summary>
			internal int successCount;

			internal bool correct;

			/// <summary>
			/// Every assemble entry of the slot. Completion is judged over this list, while the
			/// walk uses listAvailableAssemble.
			/// </summary>
			internal UnityScript.Lang.Array listAssemble;

			internal UnityScript.Lang.Array listAvailableAssemble;

			internal PLAssemble instAssemble;

			internal UnityScript.Lang.Array links;

			/// <summary>
			/// Holds the last link assigned by any loop. After the loops, its type picks the
			/// highlight colour.
			/// </summary>
			internal PLLink link;

			internal PLLink counterLink;

			internal Transform transform0;

			internal Transform transform1;

			internal PL_ANIPARAM aniParam;

			internal bool complete;

			internal UnityScript.Lang.Array listPart;

			internal UnityScript.Lang.Array pointsAttached;

			internal UnityScript.Lang.Array counterPointsAttached;

			internal GameObject goBackground;

			internal Color colorFrom;

			internal Color colorTo;

			internal PLSceneWorkbench self;

			/// <summary>
			/// Only the running iterator is excluded from serialization; it is rebuilt lazily by
			/// MoveNext.
			/// </summary>
			[System.NonSerialized]
			private System.Collections.Generic.IEnumerator<WaitForSeconds> steps;

			public AssembleEnumerator(PLSceneWorkbench self_)
			{
				self = self_;
			}

			/// <summary>
			/// Creates Steps on first use, then passes each yielded wait on through Yield. After
			/// Steps ends it calls YieldDefault and reports the end.
			/// </summary>
			public override bool MoveNext()
			{
				if (steps == null)
				{
					steps = Steps();
				}
				if (steps.MoveNext())
				{
					return Yield(2, steps.Current);
				}
				YieldDefault(1);
				return false;
			}

			/// <summary>
			/// Every field is reset here, so a new enumerator always starts from the current
			/// selection and slot rather than from leftovers.
			/// </summary>
			private System.Collections.Generic.IEnumerator<WaitForSeconds> Steps()
			{
				delay = 0f;
				duration = 0f;
				index = 0;
				linkIndex = 0;
				selectedPart = self.p_content.p_selectedPart;
				parts = self.p_content.p_selectedSlot.parts;
				assembled = parts.assembledPart;
				angle = 0f;
				axis = Vector3.zero;
				point0 = null;
				point1 = null;
				part0 = null;
				part1 = null;
				part = null;
				parent = null;
				background = self.p_mainFrm.p_objBackground;
				order = 0;
				camBackground = self.p_mainFrm.p_camBackground;
				colorCamBackground = camBackground.backgroundColor;
				// Clears the VIEWENABLE bit so view input is off while the sequence runs. The
				// camera turns white until the colour saved above is put back near the end.
				self.p_status = self.p_status & ~PL_WORKBENCHSTATUS.VIEWENABLE;
				camBackground.backgroundColor = Color.white;
				lastSuccessProcess = false;
				successCount = 0;
				correct = false;
				listAssemble = parts.listAssemble;
				listAvailableAssemble = parts.listAvailableAssemble;

				for (index = 0; index < listAvailableAssemble.length; index++)
				{
					object entry = listAvailableAssemble[index];
					if (!(entry is PLAssemble))
					{
						// The UnityScript Array holds objects, so any entry that is not already a
						// PLAssemble is coerced before the cast.
						entry = RuntimeServices.Coerce(entry, typeof(PLAssemble));
					}
					instAssemble = (PLAssemble)entry;
					part = instAssemble.factor0;
					order = instAssemble.order;
					links = instAssemble.listLink;
					// An entry with no links is skipped and counts as neither a success nor a
					// failure.
					if (links.length == 0)
					{
						continue;
					}
					correct = instAssemble.correct;
					// Correct entry: mark it complete and join its two parts using only the first
					// link.
					if (correct)
					{
						lastSuccessProcess = true;
						instAssemble.complete = true;
						delay = 0.3f;
						object first = links[0];
						if (!(first is PLLink))
						{
							first = RuntimeServices.Coerce(first, typeof(PLLink));
						}
						link = (PLLink)first;
						point0 = link.point0;
						point1 = link.point1;
						part0 = self.FindPartByPoint0(link.point0);
						part1 = self.FindPartByPoint0(link.point1);
						// From the second success on, the background fades back in and the parts
						// are re-shown over 0.2 s before the next pair moves.
						if (successCount > 0)
						{
							self.p_mainFrm.StartAnimationObject(background, background.guiTexture.color, Color.white * 0.3f, 0f, 0.2f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
							self.ShowPartInAssembling(0f, 0.1f, true, true);
							yield return new WaitForSeconds(0.2f);
						}
						if (successCount > 0)
						{
							// Only after an earlier success are the parts moved to freshly
							// computed handling targets over the delay, with the sound delayed to
							// match. On the first success the sound plays at once.
							self.GetAssembleTransform(point0, point1, parts.handlingDst0, parts.handlingDst1);
							self.p_mainFrm.StartAnimationObject(part0.@object, null, parts.handlingDst0, 0f, delay, PL_ANICTRLTYPE.TRIGONALHALF, PL_ANIPARAM.SRCBEGIN);
							self.p_mainFrm.StartAnimationObject(part1.@object, null, parts.handlingDst1, 0f, delay, PL_ANICTRLTYPE.TRIGONALHALF, PL_ANIPARAM.SRCBEGIN);
							self.AnimationLinkLine(0f, delay);
							object clip = self.p_listSoundclip[6];
							if (!(clip is AudioClip))
							{
								clip = RuntimeServices.Coerce(clip, typeof(AudioClip));
							}
							self.StartCoroutine_Auto(self.p_mainFrm.Play((AudioClip)clip, delay));
						}
						else
						{
							object clip = self.p_listSoundclip[6];
							if (!(clip is AudioClip))
							{
								clip = RuntimeServices.Coerce(clip, typeof(AudioClip));
							}
							self.p_mainFrm.Play((AudioClip)clip);
						}
						// The background fades out starting at delay - 0.1, which is 0.2 s for a
						// delay of 0.3, and lasts 0.1 s. The wait of delay + 0.1, or 0.4 s, lets
						// every animation end before reparenting.
						self.p_mainFrm.StartAnimationObject(background, background.guiTexture.color, new Color(1f, 1f, 1f, 0f) * 0.3f, delay - 0.1f, 0.1f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
						self.ShowPartInAssembling(0f, delay, false, false);
						yield return new WaitForSeconds(delay + 0.1f);

						self.UpdateCompleteAssemble(instAssemble);
						// Neither part is the assembled root. With order 0, part1 becomes a child
						// of part0 and loses its own control. Otherwise both parts go under the
						// root and are added to its list. The selection moves to the new parent so
						// it never stays on a part that was absorbed.
						if (!RuntimeServices.EqualityOperator(part0, assembled) && !RuntimeServices.EqualityOperator(part1, assembled))
						{
							if (order == 0)
							{
								part1.enableControl = false;
								part1.@object.transform.parent = part0.@object.transform;
								parent = part0;
								if (RuntimeServices.EqualityOperator(selectedPart, part1))
								{
									selectedPart = part0;
								}
							}
							else
							{
								part0.@object.transform.parent = assembled.@object.transform;
								part1.@object.transform.parent = assembled.@object.transform;
								parent = assembled;
								self.UpdateAssembledList(part0);
								self.UpdateAssembledList(part1);
								if (RuntimeServices.EqualityOperator(selectedPart, part0) || RuntimeServices.EqualityOperator(selectedPart, part1))
								{
									selectedPart = assembled;
								}
							}
						}
						else
						{
							// One side already is the root, so only the other part is attached and
							// listed.
							if (RuntimeServices.EqualityOperator(part0, assembled))
							{
								part1.@object.transform.parent = assembled.@object.transform;
								self.UpdateAssembledList(part1);
							}
							else if (RuntimeServices.EqualityOperator(part1, assembled))
							{
								part0.@object.transform.parent = assembled.@object.transform;
								self.UpdateAssembledList(part0);
							}
							parent = assembled;
							if (RuntimeServices.EqualityOperator(selectedPart, part0) || RuntimeServices.EqualityOperator(selectedPart, part1))
							{
								selectedPart = assembled;
							}
						}
						if (selectedPart != null && selectedPart.@object != null)
						{
							self.p_mainFrm.SetMaterialColorRecursively(selectedPart.@object, PLRunner.COLOR_COMMON, PL_COLOR.MAIN, true);
							self.p_mainFrm.SetMaterialColorRecursively(selectedPart.@object, PLRunner.SPECULAR_COMMON, PL_COLOR.SPECULAR, true);
						}
						self.RefreshTransformPart(parent, parts.handlingDst0.rotate);
						successCount++;
						self.p_content.p_selectedPart = selectedPart;
						// A short pause separates one correct entry from the next before the loop
						// continues.
						yield return new WaitForSeconds(0.1f);
						continue;
					}

					// Incorrect entry: re-show the parts if needed, then pick one link to shake.
					lastSuccessProcess = false;
					if (successCount > 0)
					{
						self.p_mainFrm.StartAnimationObject(background, background.guiTexture.color, Color.white * 0.3f, 0f, 0.2f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
						self.ShowPartInAssembling(0f, 0.1f, true, true);
						yield return new WaitForSeconds(0.2f);
					}
					// The search prefers the counterpart of a link when that counterpart is
					// incomplete, connected, and its point1 differs from its counter. Failing
					// that, it takes the link itself under the same test. If nothing matches, the
					// last link in the list is used.
					for (linkIndex = 0; linkIndex < links.length; linkIndex++)
					{
						object candidate = links[linkIndex];
						if (!(candidate is PLLink))
						{
							candidate = RuntimeServices.Coerce(candidate, typeof(PLLink));
						}
						link = (PLLink)candidate;
						counterLink = self.FindLinkByPoint0(link.point1);
						if (counterLink != null && !counterLink.complete && counterLink.point1 != null && counterLink.point1 != counterLink.counter)
						{
							link = counterLink;
							break;
						}
						if (!link.complete && link.point1 != null && link.point1 != link.counter)
						{
							break;
						}
					}
					// On a first-pass failure the shake starts at once. After successes it waits
					// 0.3 s so the parts can first glide to their new handling targets.
					if (successCount == 0)
					{
						delay = 0f;
					}
					else
					{
						delay = 0.3f;
					}
					duration = 0.5f;
					point0 = link.point0;
					point1 = link.point1;
					part0 = self.FindPartByPoint0(link.point0);
					part1 = self.FindPartByPoint0(link.point1);
					transform0 = part0.@object.transform;
					transform1 = part1.@object.transform;
					if (successCount > 0)
					{
						// The current poses become the handling sources, so the shake below moves
						// between destination and source.
						parts.handlingSrc0 = new PLObjRef(transform0.position, transform0.rotation);
						parts.handlingSrc1 = new PLObjRef(transform1.position, transform1.rotation);
						self.GetAssembleTransform(point0, point1, parts.handlingDst0, parts.handlingDst1);
						aniParam = PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.EXCEPTCOLORPOINTATTACH;
						self.p_mainFrm.StartAnimationObject(part0.@object, null, parts.handlingDst0, 0f, delay, PL_ANICTRLTYPE.TRIGONALHALF, aniParam);
						self.p_mainFrm.StartAnimationObject(part1.@object, null, parts.handlingDst1, 0f, delay, PL_ANICTRLTYPE.TRIGONALHALF, aniParam);
					}
					// The two parts wobble in opposite directions about part0's rotation axis,
					// with an amplitude of 20 decreasing over 0.5 s, while their positions swing
					// between target and source.
					transform0.rotation.ToAngleAxis(out angle, out axis);
					self.p_mainFrm.StartAnimationObject(part0.@object, axis, 20f, delay, duration, PL_ANICTRLTYPE.DECREASE);
					self.p_mainFrm.StartAnimationObject(part1.@object, -axis, 20f, delay, duration, PL_ANICTRLTYPE.DECREASE);
					aniParam = PL_ANIPARAM.EXCEPTCOLORPOINTATTACH;
					self.p_mainFrm.StartAnimationObject(part0.@object, parts.handlingDst0.translate, parts.handlingSrc0.translate, delay, duration, PL_ANICTRLTYPE.TRIGONAL, aniParam);
					self.p_mainFrm.StartAnimationObject(part1.@object, parts.handlingDst1.translate, parts.handlingSrc1.translate, delay, duration, PL_ANICTRLTYPE.TRIGONAL, aniParam);
					self.AnimationLinkLine(0f, delay + duration);
					// Timeline: wait for the delay, play the failure clip, then wait duration +
					// 0.1, which is 0.6 s, for the shake to settle.
					yield return new WaitForSeconds(delay);

					object failClip = self.p_listSoundclip[5];
					if (!(failClip is AudioClip))
					{
						failClip = RuntimeServices.Coerce(failClip, typeof(AudioClip));
					}
					self.p_mainFrm.Play((AudioClip)failClip);
					yield return new WaitForSeconds(duration + 0.1f);

					// An extra 0.55 s is added only when DestroyLinkFalse reports true. The break
					// means no entry after a failure is processed.
					if (self.DestroyLinkFalse())
					{
						yield return new WaitForSeconds(0.55f);
					}
					break;
				}

				// The slot is complete only if every entry in listAssemble is complete. An empty
				// list counts as complete.
				complete = true;
				for (index = 0; index < listAssemble.length; index++)
				{
					object entry = listAssemble[index];
					if (!(entry is PLAssemble))
					{
						entry = RuntimeServices.Coerce(entry, typeof(PLAssemble));
					}
					instAssemble = (PLAssemble)entry;
					if (!instAssemble.complete)
					{
						complete = false;
						break;
					}
				}
				parts.complete = complete;
				if (parts.complete)
				{
					// On completion, every part's attached points and counter points are appended
					// to the assembled part in pairs at the same index.
					listPart = parts.listPart;
					pointsAttached = parts.assembledPart.pointsAttached;
					counterPointsAttached = parts.assembledPart.counterPointsAttached;
					for (index = 0; index < listPart.length; index++)
					{
						object entry = listPart[index];
						if (!(entry is PLPart))
						{
							entry = RuntimeServices.Coerce(entry, typeof(PLPart));
						}
						part = (PLPart)entry;
						for (linkIndex = 0; linkIndex < part.pointsAttached.length; linkIndex++)
						{
							pointsAttached.Push(part.pointsAttached[linkIndex]);
							counterPointsAttached.Push(part.counterPointsAttached[linkIndex]);
						}
					}
				}
				// With a duration of 1.6, the background fades over 1.3 s and the parts re-show
				// over 0.8 s. The wait is 0.6 s when the slot is complete and 0.2 s when it is
				// not.
				duration = 1.6f;
				if (parts.complete)
				{
					parts.handlingDst0.rotate.ToAngleAxis(out angle, out axis);
					self.p_mainFrm.StartAnimationObject(parts.assembledPart.@object, axis, 20f, 0f, duration, PL_ANICTRLTYPE.DECREASE);
					self.AnimationLinkLine(0f, duration);
					// Clip 7 plays when the goal parts are complete, and clip 4 plays for any
					// other completed slot.
					if (self.p_content.p_goalParts.complete)
					{
						object clip = self.p_listSoundclip[7];
						if (!(clip is AudioClip))
						{
							clip = RuntimeServices.Coerce(clip, typeof(AudioClip));
						}
						self.p_mainFrm.Play((AudioClip)clip);
					}
					else
					{
						object clip = self.p_listSoundclip[4];
						if (!(clip is AudioClip))
						{
							clip = RuntimeServices.Coerce(clip, typeof(AudioClip));
						}
						self.p_mainFrm.Play((AudioClip)clip);
					}
				}
				goBackground = self.p_mainFrm.p_objBackground;
				self.p_mainFrm.StartAnimationObject(goBackground, goBackground.guiTexture.color, Color.white * 0.3f, 0f, duration - 0.3f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE);
				self.ShowPartInAssembling(0f, duration - 0.8f, true, true);
				if (parts.complete)
				{
					yield return new WaitForSeconds(duration - 1f);
				}
				else
				{
					yield return new WaitForSeconds(duration - 1.4f);
				}

				// The selection is read again after UpdateLink because the success branch may have
				// moved it to a parent.
				self.UpdateLink();
				selectedPart = self.p_content.p_selectedPart;
				colorFrom = s_colorStrongTrans;
				colorTo = s_colorStrong[link.type - 1];
				// Open links fade in to the strong colour for the last link's type. If the
				// assembled root is selected, this covers the links of every part in its group;
				// otherwise it covers only the selected part's links.
				if (selectedPart != null)
				{
					if (RuntimeServices.EqualityOperator(selectedPart, parts.assembledPart))
					{
						listPart = parts.assembledListPart;
						for (index = 0; index < listPart.length; index++)
						{
							object entry = listPart[index];
							if (!(entry is PLPart))
							{
								entry = RuntimeServices.Coerce(entry, typeof(PLPart));
							}
							part = (PLPart)entry;
							links = part.links;
							for (linkIndex = 0; linkIndex < links.length; linkIndex++)
							{
								object linkEntry = links[linkIndex];
								if (!(linkEntry is PLLink))
								{
									linkEntry = RuntimeServices.Coerce(linkEntry, typeof(PLLink));
								}
								link = (PLLink)linkEntry;
								if (link.complete)
								{
									continue;
								}
								self.p_mainFrm.StartAnimationObject(link.shape0, colorFrom, colorTo, 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
							}
						}
					}
					else
					{
						links = selectedPart.links;
						for (linkIndex = 0; linkIndex < links.length; linkIndex++)
						{
							object linkEntry = links[linkIndex];
							if (!(linkEntry is PLLink))
							{
								linkEntry = RuntimeServices.Coerce(linkEntry, typeof(PLLink));
							}
							link = (PLLink)linkEntry;
							if (link.complete)
							{
								continue;
							}
							self.p_mainFrm.StartAnimationObject(link.shape0, colorFrom, colorTo, 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
						}
					}
				}
				camBackground.backgroundColor = colorCamBackground;
				yield return new WaitForSeconds(0.3f);

				// A completed slot that is not the goal starts AssembleToSlotByDirect, and
				// VIEWENABLE is not restored here. Every other case resets the lever and turns
				// view input back on.
				if (!RuntimeServices.EqualityOperator(parts, self.p_content.p_goalParts) && parts.complete)
				{
					self.StartCoroutine_Auto(self.AssembleToSlotByDirect(parts));
				}
				else
				{
					self.SetLever();
					self.p_status = self.p_status | PL_WORKBENCHSTATUS.VIEWENABLE;
				}
				// Goal completion is tested separately, so it can start the showroom transition
				// alongside either branch above.
				if (self.p_content.p_goalParts.complete)
				{
					self.p_content.p_completeAssemble = true;
					self.p_content.p_progress = false;
					self.StartCoroutine_Auto(self.GotoScene(PL_SCENE.SHOWROOM));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class DisconnectLinkGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// The link to disconnect, copied into each new enumerator.
		/// </summary>
		internal PLLink link;

		internal PLSceneWorkbench self;

		public DisconnectLinkGenerator(PLLink link, PLSceneWorkbench self_)
		{
			this.link = link;
			self = self_;
		}

		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new DisconnectLinkEnumerator(link, self);
		}

		[System.Serializable]
		internal sealed class DisconnectLinkEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal GameObject shape;

			internal LineRenderer lineShape;

			internal Camera camBillboard;

			internal Vector3 extentsBillboard;

			internal float widthLine;

			internal PLPart selectedPart;

			internal PLPart assembled;

			internal Color destColor;

			internal GameObject shape0;

			internal GameObject shape1;

			internal PLPart part;

			internal PLObjRef src;

			internal PLObjRef dst;

			internal PLPart counterPart;

			internal PLAssemble instAssemble;

			internal PLParts assembledParts;

			internal UnityScript.Lang.Array listAssemble;

			internal int indexAvailableAssemble0;

			internal int indexAvailableAssemble1;

			internal PLLink counterLink;

			internal PLLink link;

			internal PLSceneWorkbench self;

			[System.NonSerialized]
			private System.Collections.Generic.IEnumerator<WaitForSeconds> steps;

			public DisconnectLinkEnumerator(PLLink link, PLSceneWorkbench self_)
			{
				this.link = link;
				self = self_;
			}

			public override bool MoveNext()
			{
				if (steps == null)
				{
					steps = Steps();
				}
				if (steps.MoveNext())
				{
					return Yield(2, steps.Current);
				}
				YieldDefault(1);
				return false;
			}

			/// <summary>
			/// Nothing happens if there is no link or the link has no partner point. The visible
			/// line is taken from shape0 or else shape1. If neither line renderer is enabled, the
			/// sequence exits without changes.
			/// </summary>
			private System.Collections.Generic.IEnumerator<WaitForSeconds> Steps()
			{
				if (link == null || link.point1 == null)
				{
					yield break;
				}
				shape = link.shape0;
				lineShape = (LineRenderer)shape.GetComponent(typeof(LineRenderer));
				if (!lineShape.enabled)
				{
					shape = link.shape1;
					lineShape = (LineRenderer)shape.GetComponent(typeof(LineRenderer));
				}
				if (!lineShape.enabled)
				{
					yield break;
				}
				// View input is blocked until the final step, and clip 3 marks the start of the
				// disconnect.
				self.p_status = self.p_status & ~PL_WORKBENCHSTATUS.VIEWENABLE;
				object clip = self.p_listSoundclip[3];
				if (!(clip is AudioClip))
				{
					clip = RuntimeServices.Coerce(clip, typeof(AudioClip));
				}
				self.p_mainFrm.Play((AudioClip)clip);
				camBillboard = self.p_mainFrm.p_camBillboard;
				// The line width is the world-space x size of p_extentsOfPoint2D, found by taking
				// the difference between two screen-to-world conversions on the billboard camera.
				extentsBillboard = camBillboard.ScreenToWorldPoint(self.p_extentsOfPoint2D) - camBillboard.ScreenToWorldPoint(Vector3.zero);
				widthLine = extentsBillboard.x;
				// Over 0.3 s the line shrinks to zero width and turns red. The 0.35 s wait then
				// lets it finish before the renderer is switched off.
				self.p_mainFrm.StartAnimationObject(shape, widthLine, 0f, 0f, 0.3f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.LINERENDERER);
				self.p_mainFrm.StartAnimationObject(shape, s_colorStrong[link.type - 1], Color.red, 0f, 0.3f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.LINERENDERER);
				yield return new WaitForSeconds(0.35f);

				lineShape.enabled = false;
				selectedPart = self.p_content.p_selectedPart;
				assembled = self.p_content.p_selectedParts.assembledPart;
				destColor = default(Color);
				shape0 = link.shape0;
				shape1 = link.shape1;
				// An endpoint gets the strong colour when its part is selected, or when the part
				// belongs to the assembled group while the assembled root is selected. Otherwise
				// it gets the transparent strong colour. Each endpoint marker is reset to 0.1
				// scale and grows back to 1 over 0.2 s.
				part = self.FindPartByPoint0_old(link.point0);
				if (RuntimeServices.EqualityOperator(part, selectedPart) || (self.IsAssembledPart(part) && RuntimeServices.EqualityOperator(selectedPart, assembled)))
				{
					destColor = s_colorStrong[link.type - 1];
				}
				else
				{
					destColor = s_colorStrongTrans;
				}
				shape0.renderer.material.mainTexture = self.p_texAssemPointNormal[link.type - 1];
				shape0.renderer.material.color = destColor;
				shape0.transform.localScale = Vector3.one * 0.1f;
				shape0.transform.rotation = Quaternion.identity;
				src = new PLObjRef(shape0.transform.position, Quaternion.identity, shape0.transform.localScale);
				dst = new PLObjRef(shape0.transform.position, Quaternion.identity, Vector3.one);
				self.p_mainFrm.StartAnimationObject(shape0, src, dst, 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
				counterPart = self.FindPartByPoint0_old(link.point1);
				if (RuntimeServices.EqualityOperator(counterPart, selectedPart) || (self.IsAssembledPart(counterPart) && RuntimeServices.EqualityOperator(selectedPart, assembled)))
				{
					destColor = s_colorStrong[link.type - 1];
				}
				else
				{
					destColor = s_colorStrongTrans;
				}
				shape1.renderer.material.mainTexture = self.p_texAssemPointNormal[link.type - 1];
				shape1.renderer.material.color = destColor;
				shape1.transform.localScale = Vector3.one * 0.1f;
				shape1.transform.rotation = Quaternion.identity;
				src = new PLObjRef(shape1.transform.position, Quaternion.identity, shape1.transform.localScale);
				dst = new PLObjRef(shape1.transform.position, Quaternion.identity, Vector3.one);
				self.p_mainFrm.StartAnimationObject(shape1, src, dst, 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
				instAssemble = null;
				assembledParts = self.p_content.p_selectedSlot.parts;
				listAssemble = assembledParts.listAssemble;
				// Each endpoint's assemble entry, found by index into listAssemble, gains one to
				// countOfLink. An index of -1 means no entry was found and nothing changes.
				indexAvailableAssemble0 = self.FindAvailablePartIndexByPoint0(link.point0);
				indexAvailableAssemble1 = self.FindAvailablePartIndexByPoint0(link.point1);
				if (indexAvailableAssemble0 > -1)
				{
					object entry = listAssemble[indexAvailableAssemble0];
					if (!(entry is PLAssemble))
					{
						entry = RuntimeServices.Coerce(entry, typeof(PLAssemble));
					}
					instAssemble = (PLAssemble)entry;
					instAssemble.countOfLink = instAssemble.countOfLink + 1;
				}
				if (indexAvailableAssemble1 > -1)
				{
					object entry = listAssemble[indexAvailableAssemble1];
					if (!(entry is PLAssemble))
					{
						entry = RuntimeServices.Coerce(entry, typeof(PLAssemble));
					}
					instAssemble = (PLAssemble)entry;
					instAssemble.countOfLink = instAssemble.countOfLink + 1;
				}
				// Both endpoint shapes take the link type's strong colour. This runs while
				// link.shape1 is still set, before it is cleared.
				link.shape0.renderer.material.color = s_colorStrong[link.type - 1];
				link.shape1.renderer.material.color = s_colorStrong[link.type - 1];
				// The counterpart must be looked up through link.point1 before that field is
				// cleared. Both sides then drop their partner point and shape and lose the weak
				// flag, so the connection is removed in both directions.
				counterLink = self.FindLinkByPoint0(link.point1);
				counterLink.point1 = null;
				counterLink.shape1 = null;
				link.point1 = null;
				link.shape1 = null;
				link.weak = false;
				counterLink.weak = false;
				// After the lever is refreshed and a 0.3 s pause, view input is enabled again.
				self.SetLever();
				yield return new WaitForSeconds(0.3f);

				self.p_status = self.p_status | PL_WORKBENCHSTATUS.VIEWENABLE;
			}
		}
	}

	[System.Serializable]
	internal sealed class SetLinkWeakGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal PLLink link;

		/// <summary>
		/// The requested state: true fades the link to weak, false fades it back to strong.
		/// </summary>
		internal bool weak;

		internal PLSceneWorkbench self;

		public SetLinkWeakGenerator(PLLink link, bool weak, PLSceneWorkbench self_)
		{
			this.link = link;
			this.weak = weak;
			self = self_;
		}

		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new SetLinkWeakEnumerator(link, weak, self);
		}

		[System.Serializable]
		internal sealed class SetLinkWeakEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal GameObject shape;

			internal LineRenderer lineShape;

			internal PLLink counterLink;

			internal Color colorFrom;

			internal Color colorTo;

			internal float rateFrom;

			internal float rateTo;

			internal PLLink link;

			internal bool weak;

			internal PLSceneWorkbench self;

			[System.NonSerialized]
			private System.Collections.Generic.IEnumerator<WaitForSeconds> steps;

			public SetLinkWeakEnumerator(PLLink link, bool weak, PLSceneWorkbench self_)
			{
				this.link = link;
				this.weak = weak;
				self = self_;
			}

			public override bool MoveNext()
			{
				if (steps == null)
				{
					steps = Steps();
				}
				if (steps.MoveNext())
				{
					return Yield(2, steps.Current);
				}
				YieldDefault(1);
				return false;
			}

			/// <summary>
			/// The guards match the disconnect sequence: the link needs a partner point and a
			/// visible line. This sequence never changes VIEWENABLE.
			/// </summary>
			private System.Collections.Generic.IEnumerator<WaitForSeconds> Steps()
			{
				if (link == null || link.point1 == null)
				{
					yield break;
				}
				shape = link.shape0;
				lineShape = (LineRenderer)shape.GetComponent(typeof(LineRenderer));
				if (!lineShape.enabled)
				{
					shape = link.shape1;
					lineShape = (LineRenderer)shape.GetComponent(typeof(LineRenderer));
				}
				if (!lineShape.enabled)
				{
					yield break;
				}
				// The weak flag is set on both the link and its counterpart so the two sides stay
				// in agreement.
				counterLink = self.FindLinkByPoint0(link.point1);
				link.weak = weak;
				counterLink.weak = weak;
				colorFrom = default(Color);
				colorTo = default(Color);
				rateFrom = 0f;
				rateTo = 0f;
				// Going weak fades from the type's strong colour to s_colorWeak and raises the
				// rate from 1 to 2.4. Going strong reverses both values.
				if (weak)
				{
					colorFrom = s_colorStrong[link.type - 1];
					colorTo = s_colorWeak;
					rateFrom = 1f;
					rateTo = 2.4f;
				}
				else
				{
					colorFrom = s_colorWeak;
					colorTo = s_colorStrong[link.type - 1];
					rateFrom = 2.4f;
					rateTo = 1f;
				}
				// The line and both endpoint shapes change colour over 0.3 s while the endpoints'
				// rate eases between the two values. The 0.35 s wait covers these animations.
				self.p_mainFrm.StartAnimationObject(shape, colorFrom, colorTo, 0f, 0.3f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.LINERENDERER);
				self.p_mainFrm.StartAnimationObject(link.shape0, colorFrom, colorTo, 0f, 0.3f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.NONE);
				self.p_mainFrm.StartAnimationObject(link.shape1, colorFrom, colorTo, 0f, 0.3f, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.NONE);
				self.p_mainFrm.StartAnimationObject(link.shape0, rateFrom, rateTo, 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
				self.p_mainFrm.StartAnimationObject(link.shape1, rateFrom, rateTo, 0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
				yield return new WaitForSeconds(0.35f);
			}
		}
	}

	[System.Serializable]
	internal sealed partial class EventGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// The event type this generator runs for, kept together with the scene it acts on.
		/// </summary>
		internal PLScene.PL_EVENT eventType;

		internal PLSceneWorkbench self;

		public EventGenerator(PLScene.PL_EVENT @event, PLSceneWorkbench self_)
		{
			eventType = @event;
			self = self_;
		}
	}
}
