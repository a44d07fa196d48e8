using UnityEngine;
using System.Collections;

#pragma warning disable 1591

public partial class PLSceneWorkbench : PLScene
{
	//-- global --------------------------------------
	public override IEnumerator RestartContent(){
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

	public override IEnumerator FadeIO(PL_SCENE scene){
		Color 		srcColor, dstColor;
		PLObjRef	srcFactor = null, dstFactor = null;
		PLRunner	runner = null;
		
		Camera 		camRunner 		= p_mainFrm.p_camRunner;
		Camera 		camBillboard 	= p_mainFrm.p_camBillboard;
		
		Vector3 camRunnerPositionDefault	= (Vector3)p_camRunnerPositionDefault[(int)p_content.p_selectedRunner.index];
		
		PLRunner	selectedRunner 	= p_content.p_selectedRunner;
		
		UnityScript.Lang.Array 	runners 	= p_content.p_listRunner;
		UnityScript.Lang.Array 	listSlot 	= p_content.p_listSlot;
		PLSlot 		slot;

		if(scene == PL_SCENE.WORKBENCH){
			p_timeButtonEnabled = 1.0f+(runners.length)*0.1f;
			// - to workbench
			if(p_mainFrm.p_scenePrev != p_mainFrm.p_sceneCollection){
				// move camera
				dstFactor = new PLObjRef(	new Vector3(selectedRunner.@object.transform.position.x, 0, s_depthCamRunner),
											Quaternion.identity,
											new Vector3(s_camOrthoSizeMax, 0, 0)
									);
				camRunner.transform.position = new Vector3(selectedRunner.@object.transform.position.x, 0, s_depthCamRunner);
				camRunner.orthographicSize = s_camOrthoSizeMax;
				
				camBillboard.orthographicSize = s_camOrthoSizeMax;
				
				// change color of runners
				for(int i=0; i<runners.length; i++) {
					runner = runners[i] as PLRunner;
					if(selectedRunner == runner){
						dstColor = PLRunner.COLOR_COMMON;
						srcColor = dstColor;
						srcColor.a = 0;
					}else{
						dstColor = PLRunner.COLOR_UNFOCUSEDRUNNER;
						srcColor = dstColor;
						srcColor.a = 0;
					}
					p_mainFrm.StartAnimationObject(	runner.@object, srcColor, dstColor,
												0.0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
											);

					p_mainFrm.StartAnimationObject(	runner.objectMap,
												new Color(1, 1, 1, 0), Color.white, 
												0.0f, p_timeFadeIn, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.NONE
											);			
				}
				ShowListSlot(true);
				for(int i=0; i<listSlot.length; i++) {
					slot = listSlot[i] as PLSlot;
					p_mainFrm.StartAnimationObject(	slot.shape,
												new Color(1, 1, 1, 0), Color.white,
												0.0f, p_timeFadeIn, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN
											);
				}
		// - from collecton
			}else{
				// background show
				GameObject objBg = p_mainFrm.p_objBackground;
				objBg.guiTexture.texture = p_texWorkbenchBackground;
				objBg.guiTexture.color = new Color(0.3f, 0.3f, 0.3f, 0);
				objBg.layer = LayerMask.NameToLayer("Background");
				p_mainFrm.StartAnimationObject(	objBg, objBg.guiTexture.color, Color.white * 0.3f, 
												0, p_timeFadeIn, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.GUITEXTURE
											);
				
				// move camera
				srcFactor = new PLObjRef(	camRunnerPositionDefault,
											Quaternion.identity,
											new Vector3(10.5f, 0, 0)
										);
				dstFactor = new PLObjRef(	new Vector3(selectedRunner.@object.transform.position.x, 0, s_depthCamRunner),
											Quaternion.identity,
											new Vector3(s_camOrthoSizeMax, 0, 0)
										);
				p_mainFrm.StartAnimationObject(	camRunner, srcFactor, dstFactor, 
												0, p_timeFadeIn, PL_ANICTRLTYPE.SLERP, PL_ANIPARAM.NONE
											);
				p_mainFrm.StartAnimationObject(	camBillboard, camBillboard.orthographicSize, s_camOrthoSizeMax,
												0, p_timeFadeIn, PL_ANICTRLTYPE.SLERP, PL_ANIPARAM.NONE
											);

				// change color of runners
				for(int i=0; i<runners.length; i++) {
					runner = runners[i] as PLRunner;
					if(selectedRunner == runner){
						dstColor = PLRunner.COLOR_COMMON;
						srcColor = dstColor;
						srcColor.a = 0;
						p_mainFrm.SetMaterialColorRecursively(runner.@object, dstColor, PL_COLOR.MAIN, true);
					}else{
						dstColor = PLRunner.COLOR_UNFOCUSEDRUNNER;
						srcColor = dstColor;
						srcColor.a = 0;
						p_mainFrm.StartAnimationObject(	runner.@object, srcColor, dstColor,
													0.4f, 0.6f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
												);
					}
				}

				yield return new WaitForSeconds(p_timeFadeIn);
				ShowListSlot(true);
			}
		}else if(scene == PL_SCENE.INFORMATION){
			p_timeButtonEnabled = 0;
			// move camera
			srcFactor = new PLObjRef(	camRunner.transform.position,
										Quaternion.identity,
										new Vector3(s_camOrthoSizeMax, 0, 0)
									);
			dstFactor = new PLObjRef(	camRunnerPositionDefault,
										Quaternion.identity,
										new Vector3(10.5f, 0, 0)
									);
			p_mainFrm.StartAnimationObject(	camRunner, srcFactor, dstFactor, 
											0, p_timeFadeOut, PL_ANICTRLTYPE.SLERP, PL_ANIPARAM.NONE
										);
			
			// change color of runners
			for(int i=0; i<runners.length; i++) {
				runner = runners[i] as PLRunner;
				if(selectedRunner == runner){
					dstColor = PLRunner.COLOR_COMMON;
					srcColor = dstColor;
					dstColor.a = 0;
				}else{
					srcColor = PLRunner.COLOR_UNFOCUSEDRUNNER;
					dstColor = srcColor;
					dstColor.a = 0;
					p_mainFrm.StartAnimationObject(	runner.@object, srcColor, dstColor,
												0, p_timeFadeOut*0.5f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
											);
				}
			}
			
			ShowListSlot(false);
		}else{
			p_timeButtonEnabled = 0;
			// change color of runners
			for(int i=0; i<runners.length; i++) {
				runner = runners[i] as PLRunner;
				if(selectedRunner == runner){
					dstColor = PLRunner.COLOR_COMMON;
					srcColor = dstColor;
					dstColor.a = 0;
				}else{
					srcColor = PLRunner.COLOR_UNFOCUSEDRUNNER;
					dstColor = srcColor;
					dstColor.a = 0;
				}
				p_mainFrm.StartAnimationObject(	runner.@object, srcColor, dstColor,
											0, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
										);

				p_mainFrm.StartAnimationObject(	runner.objectMap,
											Color.white, new Color(1, 1, 1, 0), 
											0.0f, p_timeFadeOut, PL_ANICTRLTYPE.LINEAR, PL_ANIPARAM.NONE
										);			
			}
			for(int i=0; i<listSlot.length; i++) {
				slot = listSlot[i] as PLSlot;
				p_mainFrm.StartAnimationObject(	slot.shape,
											Color.white, new Color(1, 1, 1, 0),
											0.0f, p_timeFadeOut, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN
										);
			}
		}
	}
	
	public override PL_EVENT UpdateTouchEvent(){
		PL_EVENT ret = base.UpdateTouchEvent();
		
		if(p_mainFrm.p_timeScene >= 0 && (p_status & PL_WORKBENCHSTATUS.ALLINPUT_REJECT) == 0){
			if((p_status & PL_WORKBENCHSTATUS.VIEWENABLE) != 0){
				if((p_status & PL_WORKBENCHSTATUS.VIEWRUNNER) != 0)
					StartCoroutine(UpdateRunnerTouchEvent(ret));
				else
					StartCoroutine(UpdateSlotTouchEvent(ret));
			}
		}		
		return 0;
	}
	
	// function ---------------------------
	public override void GoAssemble(bool goAssemble){
		StartCoroutine(GoAssemble(goAssemble, true));
	}

	public override IEnumerator GoAssemble(bool goAssemble, bool invalidTouch){
		float elapseTime = 0;

		if(invalidTouch == true)
			p_status = (PL_WORKBENCHSTATUS)((int)p_status&~((int)PL_WORKBENCHSTATUS.VIEWENABLE));

		if(goAssemble == true){
			// - donw assembled point
			p_content.p_selectedPart = null;
			p_content.p_selectedLink = null;
		
			// make parts of save parts
			PLParts 	parts 	= p_content.p_selectedSlot.parts;
			UnityScript.Lang.Array 	listPart = parts.listPart;
			PLObjRef 	dstFactor = null;
			UnityScript.Lang.Array 	listRunner = p_content.p_listRunner;
			PLRunner	runner = null;
			PLSlot		selectedSlot = p_content.p_selectedSlot;
			PLRunner	selectedRunner = p_content.p_selectedRunner;

			// backup camera position
			p_camPosSlotDefault = p_mainFrm.p_camRunner.transform.position;

			for(int i=0; i<listRunner.length; i++) {
				runner = listRunner[i] as PLRunner;
				// hide the runner
				Transform tr = runner.@object.transform;
				dstFactor = new PLObjRef(	new Vector3(0, -100, 0),
											tr.rotation,
											tr.localScale * 0.1f,
											new Color(1,1,1,0));
				p_mainFrm.StartAnimationObject(runner.@object, null, dstFactor,
											   0, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN);
			}
			selectedSlot.Spread(true);

			elapseTime = ShowListSlot(false);

			yield return new WaitForSeconds(elapseTime);

			p_content.p_selectedParts = parts;

			elapseTime = 0.2f;
			// backup range to view
			Camera cam = p_mainFrm.p_camRunner;
			Vector3 xy0 = cam.ScreenToWorldPoint
				(p_mainFrm.UI_Vector2OriginToScreen(50, 90));
			Vector3 xy1 = cam.ScreenToWorldPoint
				(p_mainFrm.UI_Vector2OriginToScreen(MainFrm.s_deviceWidth - 50, MainFrm.s_deviceHeight - 90));
			p_camViewRect = new Rect(xy0.x, xy0.y, xy1.x-xy0.x, xy1.y-xy0.y);
			
			p_mainFrm.SetLayerRecursively(p_content.p_objectMaster, 0);

			elapseTime += LoadLinks(parts);
			
			// set camera orthoSize
			p_mainFrm.p_camRunner.orthographicSize = saveCamOrthoSize;
			p_mainFrm.p_camBillboard.orthographicSize = saveCamOrthoSize;
		}else{
			PLParts 	parts 	= p_content.p_selectedParts;
			UnityScript.Lang.Array 	listPart = parts.listPart;
			PLObjRef 	dstFactor = null;
			
			Camera 		camRunner 		= p_mainFrm.p_camRunner;
			Camera 		camBillboard 	= p_mainFrm.p_camBillboard;
			
			UnityScript.Lang.Array 	listRunner = p_content.p_listRunner;
			PLRunner	runner = null;
			
			PLSlot		selectedSlot = p_content.p_selectedSlot;
			PLRunner	selectedRunner = p_content.p_selectedRunner;
			
			UnityScript.Lang.Array 	listSlot = p_content.p_listSlot;

			if(camRunner.orthographicSize != s_camOrthoSizeMax){
				StartCoroutine(ZoomCamera(0.0f));
				yield return new WaitForSeconds(0.4f);
			}

			// line link off
			for(int i=0; i<listPart.length; i++) {
				PLPart part = listPart[i] as PLPart;
				UnityScript.Lang.Array listLink = part.links;
				for(int j=0; j<listLink.length; j++){
					PLLink link = listLink[j] as PLLink;
					GameObject obj = link.shape0;
					LineRenderer lineRenderer = (LineRenderer)obj.GetComponent(typeof(LineRenderer));
					lineRenderer.enabled = false;
					p_mainFrm.StartAnimationObject(	obj, obj.renderer.material.color, s_colorStrongTrans,
												0, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
											);
				}
			}
			
			// return layer of runner
			// and stop several runner
			int layer = LayerMask.NameToLayer("Runner");
			for(int i=0; i<listRunner.length; i++) {
				runner = listRunner[i] as PLRunner;
				p_mainFrm.SetLayerRecursively(runner.@object, layer);
			}
			
			elapseTime = ShowListSlot(true);

			// spread others
			yield return new WaitForSeconds(elapseTime);

			SetLever(false);

			if(selectedSlot != null){
				selectedSlot.Spread(false);
				elapseTime = 0.3f;
			}
			
			PLObjRef currFactor = null;
			currFactor = selectedRunner.reference;
			float x = currFactor.translate.x;
			Vector3 camPos = camRunner.transform.position;
			camPos.x = x;
			camRunner.transform.position = camPos;

			PL_ANIPARAM param = PL_ANIPARAM.EXCEPTCOLORPOINTATTACH;
			for(int i=0; i<listRunner.length; i++) {
				runner = listRunner[i] as PLRunner;
				GameObject obj = runner.@object;

				currFactor = runner.reference;
				PLObjRef srcFactor = new PLObjRef(	new Vector3(0, -100, 0),
													currFactor.rotate,
													obj.transform.localScale);
				p_mainFrm.StartAnimationObject(	obj, 
												srcFactor, new PLObjRef(currFactor.translate, currFactor.rotate, currFactor.scale),
												0.3f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
											);
				//  runner color setting
				p_mainFrm.SetMaterialColorRecursively(obj, PLRunner.COLOR_UNFOCUSEDRUNNER, PL_COLOR.MAIN, true);
				p_mainFrm.SetMaterialColorRecursively(obj, PLRunner.SPECULAR_UNFOCUSEDRUNNER, PL_COLOR.SPECULAR, true);
				if(selectedRunner == runner){
					p_mainFrm.StartAnimationObject(obj, Color.clear, PLRunner.COLOR_COMMON,
						0.3f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, param);
					p_mainFrm.StartAnimationObject(obj, Color.clear, PLRunner.SPECULAR_COMMON,
						0.3f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, param|PL_ANIPARAM.SPECULAR);
				}
			}

			// unpick
			p_content.p_selectedPart = null;
			p_content.p_selectedLink = null;
			if(elapseTime < 0.6f) elapseTime = 0.6f;
		}

		if(invalidTouch == true){
			yield return new WaitForSeconds(elapseTime+0.1f);
			p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
		}
	}

	public override float ShowListSlot(bool show){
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
	
	public override float ShowListMap(bool show){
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
			wait = 0.05f*(i-1)+0.3f;
		}
		return wait;
	}

	public override float LoadLinks(PLParts parts){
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
			Vector3	extentsOfView2D = camBillboard.ScreenToWorldPoint(p_extentsOfPoint2D) - camBillboard.ScreenToWorldPoint(Vector3.zero);
			float	width = extentsOfView2D.x;
			for(int i=0; i<listPart.length; i++) {
				part = listPart[i] as PLPart;
				listLink = part.links;
				for(int j=0; j<listLink.length; j++){
					link = listLink[j] as PLLink;
					if(link.point1 == null || link.complete == true){
						continue;
					}
					LineRenderer	lineBeing1;
					lineBeing1 = link.shape1.GetComponent(typeof(LineRenderer)) as LineRenderer;
					if(lineBeing1.enabled == true){
						continue;
					}
					obj = link.shape0;
					LineRenderer lineRenderer = (LineRenderer)obj.GetComponent(typeof(LineRenderer));
					shown = true;
					lineRenderer.enabled = true;
					lineRenderer.SetWidth(width, width);
					lineRenderer.material.color = new Color(lineRenderer.material.color.r, lineRenderer.material.color.g,
															lineRenderer.material.color.b, 0);
					if(link.weak == false)
						color = s_colorStrong[(int)link.type-1];
					else
						color = s_colorWeak;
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
			PLLink			link, linkCouter;
			
			counter = 0;
			for(int i=0; i<listPart.length; i++) {
				PLPart part = listPart[i] as PLPart;
				counter += MakeLinkAtPart(parts, part);
			}
			// add link about assembled point
			elapse = 0.6f+(0.2f+counter*0.06f+0.34f);
			elapse0 = 0.16f;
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
					PLPart collejob = FindPartByPoint0(link.counter);
					if(factor1 == collejob){
						linked.Push(link);
						link.type = inType;
						if(link.complete == false){
							// visible point
							obj = link.shape0;
							obj.renderer.material.mainTexture = p_texAssemPointNormal[inType-1];
							PLObjRef srcFactor = new PLObjRef(obj.transform.position, Quaternion.identity, new Vector3(1,1,1), s_colorStrong[inType-1]);

							p_mainFrm.StartAnimationObject(	obj,
								null, srcFactor,
								0.06f*counter, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN
							);
							p_mainFrm.StartAnimationObject(	obj,
								s_colorStrong[link.type-1], s_colorStrongTrans,
								elapse+elapse0, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE
							);
							linkCouter = FindLinkByPoint0(link.counter);
							if(linkCouter != null){
								linkCouter.type = inType;
								// visible point
								obj = linkCouter.shape0;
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
				assemble.countOfLink = linked.length;
				assemble.listLink = linked;
				assemble.factor0 = factor0;
				assemble.factor1 = factor1;
				assemble.complete = false;
				assemble.correct = false;
			}
			if(counter > 0) ret = elapse+elapse0+0.6f;
			parts.loadLinks = true;
		}
		SetLever();
		return ret;
	}

	public override int MakeLinkAtPart(PLParts parts, PLPart part){
		PLPart		assembledPart 		= parts.assembledPart;
		bool 		selfIsAssembledPart = IsAssembledPart(part);
		PLPart 		other;
		int 		ret;
		if(selfIsAssembledPart == true){
			ret = 0;
		}else{
			for(int i=0; i<part.pointsAttached.length; i++) {
				GameObject obj = part.counterPointsAttached[i] as GameObject;
				if(obj == null)
					continue;
				other = FindPartBySource(obj);
				if(other == null || part == other)
					continue;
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
				shape.renderer.material.color = new Color(shape.renderer.material.color.r, shape.renderer.material.color.g, shape.renderer.material.color.b, 0);
				shape.transform.localScale = Vector3.one * 0.1f;

				PLLink link = new PLLink(shapeAttached as GameObject, null, shape, null, obj as GameObject);
				part.links.Push(link);
 
				if(selfIsAssembledPart == true){
					if(assembledPart.links == null) assembledPart.links = new UnityScript.Lang.Array();
					assembledPart.links.Push(link);
				}
			}
			ret = part.links.length;
		}
		return ret;
	}
}
