/*
 * Runs the workbench scene's restart prompt, touch routing and the show/hide and link-building
 * animations for slots, runners and parts. LoadLinks works in two modes chosen by parts.loadLinks.
 * The first call builds links through MakeLinkAtPart for every part, then binds each assemble
 * entry to its two factor parts and their shared links while animating the points. Later calls
 * fade in line renderers for unfinished links. The float results are the seconds the started
 * animations take.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 1591

public partial class PLSceneWorkbench : PLScene
{
	//-- global --------------------------------------
	public virtual IEnumerator RestartContent(){
		// Only an OK answer resets the runner count and progress, deletes the assemble data,
		// saves, and fades to the collection scene.
		yield return StartCoroutine(p_mainFrm.RequestPopup(PL_POPUP.RESTARTCONTENT));
		if(p_mainFrm.p_popupAnswer == PL_POPUP.OK){
			p_content.p_countOfRunner = p_content.p_countOfRunnerDefault;
			p_content.p_progress = false;
			p_content.DeleteAssemble();
			p_mainFrm.SaveData(true, false);
			StartCoroutine(FadeIO(PL_SCENE.COLLECTION));
			p_mainFrm.IntoScene("PLSceneCollection");
		}
	}

	public override PL_EVENT UpdateTouchEvent(){
		PL_EVENT ret = base.UpdateTouchEvent();
		
		// Touches are handled only when scene time is non-negative and no ALLINPUT_REJECT bit is
		// set; VIEWRUNNER then picks the runner handler over the slot handler.
		if(p_mainFrm.p_timeScene >= 0 && (p_status & PL_WORKBENCHSTATUS.ALLINPUT_REJECT) == 0){
			if((p_status & PL_WORKBENCHSTATUS.VIEWENABLE) != 0){
				if((p_status & PL_WORKBENCHSTATUS.VIEWRUNNER) != 0)
					StartCoroutine(UpdateRunnerTouchEvent(ret));
				else
					StartCoroutine(UpdateSlotTouchEvent(ret));
			}
		}		
		// The base result goes only to the started coroutines; the caller always gets NONE.
		return PL_EVENT.NONE;
	}
	
	// function ---------------------------
	public virtual void GoAssemble(bool goAssemble){
		// Starts the coroutine overload with true as its second argument.
		StartCoroutine(GoAssemble(goAssemble, true));
	}

	/// <summary>
	/// All slots animate at once over 0.3 seconds, so the wait is 0.3 for any non-empty list and 0
	/// for an empty one.
	/// </summary>
	public virtual float ShowListSlot(bool show){
		UnityScript.Lang.Array 	listSlot 		= p_content.p_listSlot;
		int			counter			= listSlot.length;
		float		wait;
		if(counter == 0)
			wait = 0;
		else{
			for(int i=0; i<counter; i++) {
				PLSlot slot = listSlot[i] as PLSlot;
				slot.Show(show, 0.0f, 0.3f);
			}
			wait = 0.3f;
		}
		return wait;
	}
	
	public virtual float ShowListMap(bool show){
		UnityScript.Lang.Array 	runners 		= p_content.p_listRunner;
		int			counter			= runners.length;
		float		wait;
		
		if(counter == 0)
			wait = 0;
		else{
			int i=0;
			for(; i<counter; i++) {
				PLRunner 	runner 		= runners[i] as PLRunner;
				runner.ShowMap(show, 0.05f*i, 0.3f);
			}
			// Runners start 0.05 seconds apart, and i equals counter after the loop; with 4
			// runners the last starts at 0.15, giving a wait of 0.45.
			wait = 0.05f*(i-1)+0.3f;
		}
		return wait;
	}

	public virtual float LoadLinks(PLParts parts){
		float ret = 0;
		UnityScript.Lang.Array	listPart	= parts.listPart;
		if(parts.loadLinks == true){
			bool shown 			= false;
			
			GameObject obj = null;
			Color color;
			
			UnityScript.Lang.Array listLink = null;
			PLLink 	link = null;
			PLPart	part = null;
			
			
			Camera 	camBillboard = p_mainFrm.p_camBillboard;
			// Line width is the 2D extent converted into world units by the billboard camera;
			// p_extentsOfPoint2D is set by the first-load branch below.
			Vector3	extentsOfView2D = camBillboard.ScreenToWorldPoint(p_extentsOfPoint2D) - camBillboard.ScreenToWorldPoint(Vector3.zero);
			float	width = extentsOfView2D.x;
			for(int i=0; i<listPart.length; i++) {
				part = listPart[i] as PLPart;
				listLink = part.links;
				for(int j=0; j<listLink.length; j++){
					link = listLink[j] as PLLink;
					// Links with no point1, or already completed, are skipped.
					if(link.point1 == null || link.complete == true){
						continue;
					}
					LineRenderer	lineBeing1;
					lineBeing1 = link.shape1.GetComponent(typeof(LineRenderer)) as LineRenderer;
					// An enabled line on shape1 means this link is already showing, so it is
					// skipped.
					if(lineBeing1.enabled == true){
						continue;
					}
					obj = link.shape0;
					LineRenderer lineRenderer = (LineRenderer)obj.GetComponent(typeof(LineRenderer));
					shown = true;
					lineRenderer.enabled = true;
					lineRenderer.SetWidth(width, width);
					// Alpha starts at zero so the animations below fade the line in.
					lineRenderer.material.color = new Color(lineRenderer.material.color.r, lineRenderer.material.color.g,
															lineRenderer.material.color.b, 0);
					// Link types are 1-based, hence the type-1 index into the strong colours.
					if(link.weak == false)
						color = s_colorStrong[link.type-1];
					else
						color = s_colorWeak;
					// The line renderer fades over 0.2 seconds, then both end shapes animate from
					// 0.3 for 0.1 seconds, which is where the 0.4 wait comes from.
					p_mainFrm.StartAnimationObject(	link.shape0, s_colorStrongTrans, color,
													0, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.LINERENDERER
												);
					p_mainFrm.StartAnimationObject(	link.shape0, s_colorStrongTrans, color, 
													0.3f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
												);
					p_mainFrm.StartAnimationObject(	link.shape1, s_colorStrongTrans, color, 
													0.3f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
												);					
				}
			}

			AnimationLinkLine(0, 1.0f);
			if(shown == true)ret = 0.4f;
		}else{
			p_extentsOfPoint2D = p_mainFrm.UI_Vector3OriginToScreenByRatioX(35, 35, 0);
		
			float			elapse = 0, elapse0;
			int				counter;
			UnityScript.Lang.Array		listAssemble = parts.listAssemble;
			PLAssemble		assemble;
			GameObject		obj;
			PLPart			factor0, factor1;
			UnityScript.Lang.Array		listLink = null;
			PLLink			link, counterLink;
			
			counter = 0;
			for(int i=0; i<listPart.length; i++) {
				PLPart part = listPart[i] as PLPart;
				counter += MakeLinkAtPart(parts, part);
			}
			// add link about assembled point
			elapse = 0.6f+(0.2f+counter*0.06f+0.34f);
			// counter holds the number of links made; with 5 links elapse is 0.6+0.2+0.3+0.34 =
			// 1.44, and elapse0 adds 0.16.
			elapse0 = 0.16f;
			// counter is reused to count coloured points, which are staggered 0.06 seconds apart.
			counter = 0;
			for(int i=0; i<listAssemble.length; i++) {
				assemble = listAssemble[i] as PLAssemble;
				int inType = (int)assemble.type;
				factor0 = FindPartByName(parts, assemble.nameFactor0);
				factor1 = FindPartByName(parts, assemble.nameFactor1);
				UnityScript.Lang.Array linked = new UnityScript.Lang.Array();
				listLink = factor0.links;
				for(int j=0; j<listLink.length; j++){
					link = listLink[j] as PLLink;
					if(link.complete == true){
						continue;
					}
					// A link belongs to this assemble when its counter point lies on factor1.
					PLPart counterPart = FindPartByPoint0(link.counter);
					if(factor1 == counterPart){
						linked.Push(link);
						link.type = inType;
						if(link.complete == false){
							// visible point
							obj = link.shape0;
							obj.renderer.material.mainTexture = p_texAssemPointNormal[inType-1];
							// The point flashes from its own position at unit scale in the type's
							// strong colour, then fades back to transparent after elapse+elapse0.
							PLObjRef srcFactor = new PLObjRef(obj.transform.position, Quaternion.identity, new Vector3(1,1,1), s_colorStrong[inType-1]);

							p_mainFrm.StartAnimationObject(	obj,
								null, srcFactor,
								0.06f*counter, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN
							);
							p_mainFrm.StartAnimationObject(	obj,
								s_colorStrong[link.type-1], s_colorStrongTrans,
								elapse+elapse0, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
							);
							// The matching link on the other part gets the same type and the same
							// animations.
							counterLink = FindLinkByPoint0(link.counter);
							if(counterLink != null){
								counterLink.type = inType;
								// visible point
								obj = counterLink.shape0;
								obj.renderer.material.mainTexture = p_texAssemPointNormal[inType-1];
								srcFactor = new PLObjRef(obj.transform.position, Quaternion.identity, new Vector3(1,1,1), s_colorStrong[inType-1]);

								p_mainFrm.StartAnimationObject(	obj,
									null, srcFactor,
									0.06f*counter, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN
								);
							p_mainFrm.StartAnimationObject(	obj,
								s_colorStrong[link.type-1], s_colorStrongTrans,
								elapse+elapse0, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
							);
							}
							counter ++;
						}
					}
				}
				// Each assemble keeps its matched links and factors, and starts out neither
				// complete nor correct.
				assemble.countOfLink = linked.length;
				assemble.listLink = linked;
				assemble.factor0 = factor0;
				assemble.factor1 = factor1;
				assemble.complete = false;
				assemble.correct = false;
			}
			// With 5 links made and any point coloured, this returns 1.44+0.16+0.6 = 2.2.
			if(counter > 0) ret = elapse+elapse0+0.6f;
			// Marks the links as built so later calls take the show-only branch.
			parts.loadLinks = true;
		}
		// Runs after both branches.
		SetLever();
		return ret;
	}

	public virtual int MakeLinkAtPart(PLParts parts, PLPart part){
		PLPart		assembledPart 		= parts.assembledPart;
		bool 		selfIsAssembledPart = IsAssembledPart(part);
		PLPart 		other;
		int 		ret;
		// An assembled part gets no new links and reports 0.
		if(selfIsAssembledPart == true){
			ret = 0;
		}else{
			for(int i=0; i<part.pointsAttached.length; i++) {
				// counterPointsAttached[i] is the point paired with pointsAttached[i]; null
				// entries are skipped.
				GameObject obj = part.counterPointsAttached[i] as GameObject;
				if(obj == null)
					continue;
				other = FindPartBySource(obj);
				if(other == null || part == other)
					continue;
				// Partners outside this parts set, or assembled ones, get no link.
				if(ExistPartInParts(other, parts) == false){
					continue;
				}
				bool otherIsAssembledPart = IsAssembledPart(other);
				if(selfIsAssembledPart == true && otherIsAssembledPart == true){
					continue;
				}
				if(otherIsAssembledPart == true){
					continue;
				}
				GameObject shapeAttached = part.pointsAttached[i] as GameObject;
				GameObject shape = AddAttachedShape(shapeAttached);
				// The new shape starts transparent at a tenth of its scale, so it stays hidden
				// until animated.
				shape.renderer.material.color = new Color(shape.renderer.material.color.r, shape.renderer.material.color.g, shape.renderer.material.color.b, 0);
				shape.transform.localScale = Vector3.one * 0.1f;

				PLLink link = new PLLink(shapeAttached, null, shape, null, obj);
				part.links.Push(link);
 
				if(selfIsAssembledPart == true){
					if(assembledPart.links == null) assembledPart.links = new UnityScript.Lang.Array();
					assembledPart.links.Push(link);
				}
			}
			// Counts every link on the part, including any pushed before this call.
			ret = part.links.length;
		}
		return ret;
	}
}
