/*
 * Handles touch gestures on the workbench: sliding the row of slots, scrolling the runner camera,
 * selecting a parts group, twisting a part off its runner and dropping it into the selected slot.
 * UpdateRunnerTouchEvent dispatches each event: TOUCH sets mode bits in p_status, MOVE routes to
 * MoveSlot, MoveRunner, PartDetach or MovePart by those bits, and RELEASE finishes the gesture
 * through MoveRunnerAutoSet, MoveSlotAutoSet, DetachFactorEnd or SelectParts. State is shared
 * through the p_status flags and the selected slot, parts, runner and detached part held in
 * p_content. Longer steps run as coroutines with fixed waits, usually clearing VIEWENABLE first
 * and setting it again afterwards.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using UnityScript.Lang;

public partial class PLSceneWorkbench : PLScene
{
	public virtual IEnumerator UpdateRunnerTouchEvent( PL_EVENT @event )
	{
		Array listSlot = p_content.p_listSlot;
		PLParts selectedParts = p_content.p_selectedParts;
		PLPart detachedPart = p_content.p_detachedPart;
		PLRunner selectedRunner = p_content.p_selectedRunner;
		PLSlot selectedSlot = p_content.p_selectedSlot;
		
		PLSlot slot = null;
		PLParts slotParts = null;
		PLPart part = null;
		PLParts parts = null;
		Rect rcObj = new Rect();
		int i = 0;
		// While more than one finger is down, only RELEASE is handled, so an extra finger cannot
		// start a new mode but can still end the current one.
		if(p_touchCount > 1 && @event != PL_EVENT.RELEASE)
			yield break;
		switch( @event )
		{
			case PLScene.PL_EVENT.TOUCH :
			{
				// Slot strip: a 1024 by 140 rectangle at the origin of the UI coordinates,
				// converted to a screen rectangle.
				Rect rcSlot = p_mainFrm.UI_RectOriginToScreen( 0f, 0f, 1024f, 140f );
				
				// Slot hits are ignored while a part is being detached.
				if( (p_status & PL_WORKBENCHSTATUS.DETACHFACTOR) == 0 && rcSlot.Contains(p_touchPoint) )
				{
					for( i = 0; i < listSlot.length; i++ )
					{
						slot = (PLSlot)listSlot[i];
						slotParts = slot.parts;
						if( p_mainFrm.PLButton( slot.shape, p_touchPoint ) )
						{
							// A slot hit switches to slot sliding with a pending slot tap;
							// clearing the runner bits keeps MOVE from also scrolling the runners.
							p_status &= ~PL_WORKBENCHSTATUS.MOVERUNNERS;
							p_status &= ~ PL_WORKBENCHSTATUS.SELECTPARTS;
							p_status |= PL_WORKBENCHSTATUS.MOVESLOTS;
							p_status |= PL_WORKBENCHSTATUS.SELECTSLOT;
							yield break;
						}
					}
				}
				// Runner area below the slot strip; touches here apply only when a runner is
				// selected.
				rcObj = p_mainFrm.UI_RectOriginToScreen( 0f, MainFrm.s_deviceHeight-655f, MainFrm.s_deviceWidth, 582 );
				if( selectedRunner != null && rcObj.Contains(p_touchPoint) )
				{
					if( selectedParts != null )
					{
						// Only a part of the currently selected group starts a detach; any other
						// touch in this area starts a scroll that may end as a tap.
						part = FindPartByScreenPoint( selectedRunner.@object, p_touchPoint );
						if( part != null )
						{
							parts = FindPartsByPart( part );
							if( selectedParts == parts )
							{
								// DETACHFACTOR makes MOVE twist this part instead of scrolling,
								// and zeroing p_spinRunner stops any coasting scroll.
								p_content.p_detachedPart = part;
								p_status |= PL_WORKBENCHSTATUS.DETACHFACTOR;
								p_spinRunner = 0;
								yield break;
							}
						}
					}
					// Both bits are set: a drag clears SELECTPARTS in MOVE and stays a scroll,
					// while a release without movement keeps SELECTPARTS and becomes a part
					// selection.
					p_status |= PL_WORKBENCHSTATUS.MOVERUNNERS | PL_WORKBENCHSTATUS.SELECTPARTS;
					p_spinRunner = 0;
				}
			}
			break;
			
			case PLScene.PL_EVENT.MOVE :
			{
				// Any movement cancels a pending tap on a slot or on parts.
				p_status &= ~ PL_WORKBENCHSTATUS.SELECTSLOT;
				p_status &= ~ PL_WORKBENCHSTATUS.SELECTPARTS;
				if( (p_status & PL_WORKBENCHSTATUS.DETACHFACTOR) != 0 )
				{
					// PartDetach twists the part until it breaks free and returns true; from then
					// on DETACHEDMOVING makes each move drag the part with MovePart.
					if( (p_status & PL_WORKBENCHSTATUS.DETACHEDMOVING) != 0 )
						MovePart( detachedPart, true );
					else if( detachedPart != null && PartDetach(detachedPart) )
						p_status |= PL_WORKBENCHSTATUS.DETACHEDMOVING;
				}
				else if( (p_status & PL_WORKBENCHSTATUS.MOVERUNNERS) != 0 )
					MoveRunner();
				else if( (p_status & PL_WORKBENCHSTATUS.MOVESLOTS) != 0 )
					MoveSlot();
			}
			break;
		
			case PLScene.PL_EVENT.RELEASE :
			{
				// A tap without movement drops the scroll bit, so the release is handled by the
				// selection branch below.
				if( (p_status & PL_WORKBENCHSTATUS.SELECTPARTS) != 0 )
					p_status &= ~ PL_WORKBENCHSTATUS.MOVERUNNERS;
					
				if( detachedPart != null )
				{
					p_status &= ~ PL_WORKBENCHSTATUS.VIEWENABLE;
					StartCoroutine( DetachFactorEnd( detachedPart ) );
				
					p_status &= ~ PL_WORKBENCHSTATUS.DETACHEDMOVING;
					
					// When the slot's factor count equals the count its parts group needs, the
					// slot type is changed.
					if( selectedSlot.countOfFactor == selectedSlot.parts.countOfFactor )
						StartCoroutine( ChangeSlotType( selectedSlot ) );

					p_status &= ~ PL_WORKBENCHSTATUS.SELECTPARTS;
					p_content.p_detachedPart = null;

					// The 0.65 second wait lets the drop animations finish before saving and
					// before DETACHFACTOR is cleared and input is enabled again.
					yield return new WaitForSeconds( 0.65f );

					p_mainFrm.SaveDataByContent();

					p_status &= ~ PL_WORKBENCHSTATUS.DETACHFACTOR;
					p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
				}
				else if( (p_status & PL_WORKBENCHSTATUS.MOVERUNNERS) != 0 )
				{
					// Turns the last drag step into coasting speed for MoveRunnerAutoUpdate.
					MoveRunnerAutoSet();
					p_status &= ~ PL_WORKBENCHSTATUS.MOVERUNNERS;
				}
				else if( (p_status & PL_WORKBENCHSTATUS.SELECTPARTS) != 0 )
				{
					// Tap on a runner: if the part under the finger belongs to a group other than
					// the selected one, the old group's parts are hidden and the new group is
					// selected.
					if( selectedRunner != null && selectedRunner.@object != null )
					{
						part = FindPartByScreenPoint( selectedRunner.@object, p_touchPoint );
						if( part != null && part.@object != null )
						{
							parts = FindPartsByPart( part );
							if( selectedParts != parts )
							{
								p_status &= ~ PL_WORKBENCHSTATUS.VIEWENABLE;
								if( selectedParts != null && selectedParts.id != string.Empty && selectedParts!= null && selectedSlot != null )
									ShowParts( selectedSlot.parts, false );
								SelectParts( part );
								
								// SelectParts sets p_content's slot and parts before its first
								// yield, so reading them again here picks up the new selection.
								selectedSlot = p_content.p_selectedSlot;
								selectedParts = p_content.p_selectedParts;
								yield return new WaitForSeconds( 0.4f );
								p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
							}
						}
						else
							p_status &= ~ PL_WORKBENCHSTATUS.SELECTPARTS;
					}
				}
				else
				{
					// Tap on the slot strip. If the finger had moved, MOVE has already cleared
					// SELECTSLOT and only the snap below runs.
					if( (p_status & PL_WORKBENCHSTATUS.SELECTSLOT) != 0 )
					{
						slot = FindSlotByScreenPoint( p_touchPoint );
						p_status &= ~PL_WORKBENCHSTATUS.SELECTSLOT;
						p_status &= ~PL_WORKBENCHSTATUS.MOVESLOTS;
						// For a non-interim slot, a previously selected interim slot is dismissed
						// if it holds no factors or has its parts hidden otherwise. The tapped
						// slot is then selected and GoAssemble(true) switches the view from
						// runners to the slot.
						if( slot != null && slot.interim == false )
						{
							p_status &= ~ PL_WORKBENCHSTATUS.VIEWENABLE;
							if( selectedSlot != null && selectedSlot.interim && selectedSlot.parts != null && selectedSlot.parts.listPart!=null )
							{
								if( selectedSlot.countOfFactor == 0 )
									DismissedSlot( selectedSlot );
								else
									ShowParts( selectedSlot.parts, false );
								
								p_content.p_selectedSlot = null;
								p_content.p_selectedParts = null;
								yield return new WaitForSeconds( 0.2f );
							}
							p_content.p_selectedSlot = slot;
							p_content.p_selectedParts = slot.parts;
							selectedSlot = slot;
							GoAssemble( true );
							p_status &= ~ PL_WORKBENCHSTATUS.VIEWRUNNER;
							p_status |= PL_WORKBENCHSTATUS.VIEWSLOT;
						}
						else
						{
							if( slot != null && selectedSlot != slot )
							{
								if( selectedSlot != null && selectedSlot.listPart != null )
								{
									if( selectedSlot.countOfFactor == 0 )
										DismissedSlot( selectedSlot );
									else
										ShowParts( selectedSlot.parts, false );
								}
								StartCoroutine( SelectParts( slot.parts ) );
							}
							else
								yield break;
						}
					}
					// Reached after a slot drag, because MOVE cleared SELECTSLOT; snaps the row
					// back into place.
					if( (p_status & PL_WORKBENCHSTATUS.MOVESLOTS) != 0 )
					{
						MoveSlotAutoSet();
						p_status &= ~ PL_WORKBENCHSTATUS.MOVESLOTS;
					}
				}
				break;
			}
		}
	}
	
	public virtual IEnumerator AssembleToSlotByDirect( PLParts assembledParts )
	{
		p_status = PL_WORKBENCHSTATUS.ALLINPUT_REJECT;
		p_status &= ~ PL_WORKBENCHSTATUS.VIEWENABLE;
		
		// AddSubpartsByDirect runs up to its first yield here, removing the group's old slot and
		// clearing p_selectedSlot before the lookup below.
		StartCoroutine( AddSubpartsByDirect( assembledParts ) );
		
		PLParts newParts = FindPartsByPart( assembledParts.assembledPart );
		yield return new WaitForSeconds( 1f );
		int i = 0;
		Array listSlot = p_content.p_listSlot;
		// If no slot holds newParts, i ends equal to the list length and an interim slot is opened
		// for the group.
		for( i = 0; i < listSlot.length; i++ )
		{
			PLSlot slot = (PLSlot)listSlot[i];
			if( slot.parts == newParts )
			{
				p_content.p_selectedSlot = slot;
				p_content.p_selectedParts = newParts;
				break;
			}
		}
		
		if( i == listSlot.length )
			StartCoroutine( OpenInterimSlot( newParts, true ) );

		yield return new WaitForSeconds( 0.3f );
		
		// Relies on p_selectedSlot having been set by the loop or by OpenInterimSlot during the
		// 0.3 second wait.
		p_content.p_selectedSlot.Add( assembledParts.assembledPart, true );
		p_mainFrm.Play( (AudioClip)p_listSoundclip[1] );
		
		if( p_content.p_selectedSlot.countOfFactor == p_content.p_selectedSlot.parts.countOfFactor )
			StartCoroutine( ChangeSlotType( p_content.p_selectedSlot ) );
		ShowParts( newParts, true );
		
		yield return new WaitForSeconds( 0.5f );
		p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
		p_status &= ~ PL_WORKBENCHSTATUS.ALLINPUT_REJECT;
		p_mainFrm.SaveDataByContent();
	}
	
	public virtual IEnumerator SelectParts( PLParts selectedParts )
	{
		int i = 0;
		Array listSlot = p_content.p_listSlot;
		// Same lookup as in AssembleToSlotByDirect: the slot already holding the group is
		// selected, or an interim slot is opened when i reaches the list length.
		for( i = 0; i < listSlot.length; i++ )
		{
			PLSlot slot = (PLSlot)listSlot[i];
			if( slot.parts == selectedParts )
			{
				p_content.p_selectedSlot = slot;
				p_content.p_selectedParts = selectedParts;
				break;
			}
		}
		
		if( i == listSlot.length )
			StartCoroutine( OpenInterimSlot( selectedParts, true ) );
		
		ShowParts( selectedParts, true );
		yield return new WaitForSeconds( 0.3f );
	}
	
	/// <summary>
	/// Does nothing when the part belongs to no group.
	/// </summary>
	public virtual void SelectParts( PLPart selectedPart )
	{
		PLParts newParts = FindPartsByPart( selectedPart );
		if( newParts == null )
			return;
		StartCoroutine( SelectParts( newParts ) );
	}
	
	public virtual void MoveSlot()
	{
		Array slots = p_content.p_listSlot;
		Camera cam = p_mainFrm.p_camRunner;
		
		Vector3 tp0 = cam.ScreenToWorldPoint( p_touchPoint );
		Vector3 tp1 = cam.ScreenToWorldPoint( p_touchPrev );
		
		int numSlots = slots.length;
		// The horizontal world-space drag is doubled and added to every slot's local x, so the row
		// slides as one; for example, a 0.5 unit drag moves each slot 1.0.
		float delta = ( tp0.x - tp1.x ) * 2;
		for( int i = 0; i < numSlots; i++ )
		{
			PLSlot slot = (PLSlot)slots[i];
			Transform shape = slot.shape.transform;
			
			float tx = shape.localPosition.x + delta;
			Vector3 tempPosition = shape.localPosition;
			shape.localPosition = tempPosition = new Vector3( tx, tempPosition.y, tempPosition.z );
		}
	}
	
	public virtual void MoveSlotAutoSet()
	{
		StartCoroutine( MoveSlotAutoSet( -1 , true, false ) );
	}
	
	/// <summary>
	/// moveToSlotIndex at or beyond the last index aligns the last slot to the right anchor, a
	/// negative value snaps to the nearer edge, and any other index scrolls that slot into view.
	/// invalidTouch blocks the view for 0.3 seconds, and immediately places slots without the 0.2
	/// second animation.
	/// </summary>
	public virtual IEnumerator MoveSlotAutoSet( int moveToSlotIndex, bool invalidTouch, bool immediately )
	{
		Array listSlot = p_content.p_listSlot;
		if( listSlot.length == 0)
			yield break;
		
		if( invalidTouch )
			p_status &= ~ PL_WORKBENCHSTATUS.VIEWENABLE;
		
		int listLength = listSlot.length;
		PLSlot firstSlot = (PLSlot)listSlot[ 0 ];
		PLSlot lastSlot = (PLSlot)listSlot[ listLength - 1 ];

		// Left anchor: the first slot's default position.
		Vector3 zeroPosition = firstSlot.posDefault;
		
		float delta = 0;
		if( listLength > MAXSLOT_INSCREEN )
		{
			PLSlot sevenSlot = (PLSlot)listSlot[ MAXSLOT_INSCREEN ];
			PLSlot sixSlot = (PLSlot)listSlot[ MAXSLOT_INSCREEN -1 ];
			Vector3 topPosition = sevenSlot.posDefault;
			// Right anchor x is midway between the default x of the slots at MAXSLOT_INSCREEN and
			// MAXSLOT_INSCREEN - 1; for example, 600 and 500 give 550.
			topPosition.x = ( topPosition.x + sixSlot.posDefault.x ) / 2;
			
			if( moveToSlotIndex >= listSlot.length - 1 )
			{
				delta = topPosition.x - lastSlot.shape.transform.localPosition.x;
			}
			else if( moveToSlotIndex < 0 )
			{
				// Finds the slots nearest each anchor. The ends of the list are aligned directly;
				// otherwise the offset with the smaller magnitude is used.
				int topSlotIndex = FindNearestSlot( topPosition );
				PLSlot topSlot = (PLSlot)listSlot[topSlotIndex];
				
				int btmSlotIndex = FindNearestSlot( zeroPosition );
				PLSlot btmSlot = (PLSlot)listSlot[btmSlotIndex];

				if( topSlotIndex == listLength - 1 )
					delta = topPosition.x - topSlot.shape.transform.localPosition.x;
				else if( btmSlotIndex == 0 )
					delta = zeroPosition.x - btmSlot.shape.transform.localPosition.x;
				else
				{
					float delta_top = topSlot.shape.transform.localPosition.x - topPosition.x;
					float delta_btm = btmSlot.shape.transform.localPosition.x - zeroPosition.x;
					if( Mathf.Abs( delta_top ) < Mathf.Abs( delta_btm ) )
						delta = delta_top;
					else
						delta = delta_btm;
				}
			}
			else
			{
				PLSlot moveSlot = (PLSlot)listSlot[moveToSlotIndex];
				Vector3 movePosition = moveSlot.shape.transform.localPosition;
				// The slot is moved only when it lies outside the anchors. If it is already
				// inside, an invalidTouch call re-enables the view and stops, and any other call
				// continues with a zero shift.
				if( zeroPosition.x > movePosition.x )
					delta = zeroPosition.x - movePosition.x;
				else if( topPosition.x < movePosition.x )
					delta = topPosition.x - movePosition.x;
				else if( invalidTouch )
				{	p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;	yield break;	}
			}
		}
		else
		{
			Transform t = firstSlot.shape.transform;
			delta = zeroPosition.x - t.localPosition.x;
		}
		
		// One shared delta for every slot keeps their spacing unchanged.
		for( int i = 0; i < listLength; i++ )
		{
			PLSlot slot = (PLSlot)listSlot[i];
			GameObject shape = slot.shape;
			Vector3 pos = shape.transform.localPosition;
			pos.x += delta;
			if( immediately )
				shape.transform.localPosition = pos;
			else
				p_mainFrm.StartAnimationObject( shape, pos, pos, 0, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.LOCALPOS );
		}
		
		if( invalidTouch )
		{
			yield return new WaitForSeconds( 0.3f );
			p_status |= PL_WORKBENCHSTATUS.VIEWENABLE;
		}
	}
	
	public virtual void MoveRunner()
	{
		Camera cam = p_mainFrm.p_camRunner;
		
		Vector3 campos = cam.transform.position;
		// Projecting both touch points at the depth of the object master keeps the world drag on
		// the runners' plane.
		float dz = p_content.p_objectMaster.transform.position.z - cam.transform.position.z;
		Vector3 tp = cam.ScreenToWorldPoint( new Vector3( p_touchPoint.x, p_touchPoint.y, dz ) );
		Vector3 tppre = cam.ScreenToWorldPoint( new Vector3( p_touchPrev.x, p_touchPrev.y, dz ) );
		Vector3 delta = tp - tppre;
		
		// Outside the runner bounds the camera moves at half the rate (2x instead of 4x),
		// resisting overscroll; it moves opposite to the finger.
		if( campos.x < p_content.p_boundRunnerBegin || campos.x > p_content.p_boundRunnerEnd )
			campos.x -= delta.x *2;
		else
			campos.x -= delta.x *4;
		cam.transform.position = campos;
		
		PLParts parts = p_content.p_selectedParts;
		
		Array listRunner = p_content.p_listRunner;
		PLRunner runner = null;
		
		Color colorResult = new Color();
		Color specularResult = new Color();
		
		GameObject o = null;
		float ratio = 0;
		for( int i = 0; i < listRunner.length; i++ )
		{
			runner = (PLRunner)listRunner[i];
			o = runner.@object;
			// ratio is 1 when the camera is over the runner and falls linearly to 0 one
			// p_intervalRunner away; for example, an interval of 10 and an offset of 2.5 give
			// 0.75, that is 75% common color and 25% unfocused.
			ratio = 1 - Mathf.Abs( ( cam.transform.position.x - o.transform.position.x )/ p_content.p_intervalRunner );
			if( ratio < 0 )
				ratio = 0;
			else if( ratio > 1 )
				ratio = 1;
			
			colorResult = PLRunner.COLOR_COMMON * ratio + PLRunner.COLOR_UNFOCUSEDRUNNER * (1 - ratio);
			specularResult = PLRunner.SPECULAR_COMMON * ratio + PLRunner.SPECULAR_UNFOCUSEDRUNNER * (1 - ratio);
			
			p_mainFrm.SetMaterialColorRecursively( o, colorResult, PL_COLOR.MAIN, true );
			p_mainFrm.SetMaterialColorRecursively( o, specularResult, PL_COLOR.SPECULAR, true );

			// Saved so the second pass can tint this runner's parts with the same focus ratio.
			runner.ratioColor0 = ratio;
		}
		
		// Second pass: attached parts of the selected group get the highlight colors blended by
		// their runner's ratio, overriding the first pass.
		if( parts == null || parts.listPart == null )
			return;
		
		Array listPart = parts.listPart;
		
		for( int i = 0; i < listPart.length; i++ )
		{
			PLPart part = (PLPart)listPart[i];
			if( part.detached )
			{
				continue;
			}
			
			runner = part.runner;
			if( runner == null )
			{
				continue;
			}
			
			ratio = runner.ratioColor0;
			colorResult = PLRunner.COLOR_SELECTFACTOR * ratio + PLRunner.COLOR_UNFOCUSEDRUNNER * (1 - ratio);
			specularResult = PLRunner.SPECULAR_SELECTFACTOR * ratio + PLRunner.SPECULAR_UNFOCUSEDRUNNER * (1 - ratio);
			
			p_mainFrm.SetMaterialColorRecursively( part.@object, colorResult, PL_COLOR.MAIN, true );
			p_mainFrm.SetMaterialColorRecursively( part.@object, specularResult, PL_COLOR.SPECULAR, true );
		}
	}
	
	public virtual void MoveRunnerAutoUpdate()
	{
		Camera cam = p_mainFrm.p_camRunner;
		// Decay per call scaled to frame time: 0.3 per 0.02 seconds, so a 0.04 second frame decays
		// by 0.6.
		float speed = 0.3f * p_mainFrm.p_timeDelta /0.02f;
		Vector3 campos = cam.transform.position;
		// The camera moves by the current spin, then the spin decays toward zero without crossing
		// it.
		campos.x = campos.x - p_spinRunner;
		cam.transform.position = campos;
		
		if( p_spinRunner > 0 )
		{
			p_spinRunner -= speed;
			if( p_spinRunner < 0 )
				p_spinRunner = 0;
		}
		else
		{
			p_spinRunner += speed;
			if( p_spinRunner > 0 )
				p_spinRunner = 0;
		}
		
		// Runs whenever the spin is zero after the decay, including calls where it was already
		// zero.
		if( p_spinRunner == 0 )
			StartNavigationRunner( FindNearestRunner( cam.transform.position ), false );
	}
	
	public virtual void MoveRunnerAutoSet()
	{
		Camera cam = p_mainFrm.p_camRunner;
		Vector3 campos = cam.transform.position;
		
		// Outside the bounds, a tiny positive spin reaches zero on the next update and triggers
		// navigation back to the nearest runner.
		if( campos.x < p_content.p_boundRunnerBegin || campos.x > p_content.p_boundRunnerEnd )
			p_spinRunner = 0.001f;
		else
		{
			float dz = p_content.p_objectMaster.transform.position.z - cam.transform.position.z;
			Vector3 tp = cam.ScreenToWorldPoint( new Vector3( p_touchPoint.x, p_touchPoint.y, dz ) );
			Vector3 tppre = cam.ScreenToWorldPoint( new Vector3( p_touchPrev.x, p_touchPrev.y, dz ) );
			Vector3 delta = tp - tppre;
			// Coasting speed is twice the last drag step, clamped to ±2; for example, a step of
			// 1.5 gives 3, clamped to 2.
			p_spinRunner = delta.x*2;
			if( p_spinRunner > 2 )
				p_spinRunner = 2;
			else if( p_spinRunner < -2 )
				p_spinRunner = -2;
		}
		
		// A zero spin navigates at once.
		if( p_spinRunner == 0 )
			StartNavigationRunner( FindNearestRunner( cam.transform.position ), false );
	}
	
	public virtual bool PartDetach( PLPart part )
	{
		Transform t = part.@object.transform;
		PLRunner runner = p_content.p_selectedRunner;
		GameObject o = null;
		if( runner != null )
			o = runner.@object;
		
		// Rotates about the axis perpendicular to the drag in the screen plane, by 0.3 degrees per
		// unit of drag.
		Vector3 axis = Vector3.Cross( new Vector3(0,0,-1), p_touchDelta );
		t.RotateAround ( t.position, axis, p_touchDelta.magnitude * 0.3f );
		
		// The absolute quaternion dot is 1 while the part matches its reference rotation and drops
		// as it twists; the runner shrinks slightly in step (d = 0.996 gives scale 0.9996).
		float d = Mathf.Abs( Quaternion.Dot( part.reference.rotate, t.rotation ) );
		float result = 0;
		if( o != null )
		{
			result = 1 - ( 1- d ) * 0.1f;
			o.transform.localScale = new Vector3( result, result, result );
		}
		
		// Past the threshold the part breaks free: it is unparented, moved to the detached depth
		// and put on the Slot layer, and the runner bounces to 1.005 and back to 1.
		if( d <= 0.996f )
		{
			p_mainFrm.Play( (AudioClip)p_listSoundclip[0] );
			t.parent = null;
			float dz = PLScene.s_depthDetachedPart;
			Vector3 dp = t.position;
			dp.z = dz;
			t.position = dp;
			
			if( o != null )
			{
				p_mainFrm.StartAnimationObject( o, result, 1.005f, 0, 0.05f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE );
				p_mainFrm.StartAnimationObject( o , 1.005f, 1, 0.05f, 0.05f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE );
			}
			
			p_mainFrm.SetLayerRecursively( part.@object, LayerMask.NameToLayer("Slot") );
			return true;
		}
		else 
			return false;
	}
	
	public virtual void MovePart( PLPart part, bool inRunnerMode )
	{
		Camera cam = p_mainFrm.p_camRunner;
		GameObject o = part.@object;
		Vector3 op = o.transform.position;
		
		Vector3 tp;
		// In runner mode the part follows the absolute touch point; otherwise it moves by the
		// touch delta, or by p_touchMove with two fingers. Only x and y change.
		if( inRunnerMode )
		{	tp = cam.ScreenToWorldPoint( new Vector3( p_touchPoint.x, p_touchPoint.y, 0 ) );	}
		else
		{
			if( p_touchCount == 2 )
				tp = op + cam.ScreenToWorldPoint( new Vector3( p_touchMove.x, p_touchMove.y, 0 ) ) - cam.ScreenToWorldPoint( Vector3.zero );
			else
				tp = op + cam.ScreenToWorldPoint( p_touchPoint ) - cam.ScreenToWorldPoint( p_touchPrev );
		}
		
		Vector3 objOffset;
		o.transform.position = new Vector3( tp.x, o.transform.position.y, o.transform.position.z );
		o.transform.position = new Vector3( o.transform.position.x, tp.y, o.transform.position.z );
		// Rotation pivot: the renderer's bounds center, or bounds computed for the part when there
		// is no renderer.
		if( o.renderer )
			objOffset = o.renderer.bounds.center;
		else
		{
			UpdatePartBounds( part );
			objOffset = part.bounds.center;
		}
		
		// One finger tumbles the part along the drag; two fingers twist it about the view axis by
		// p_touchTwist.
		if( p_touchCount == 1 )
		o.transform.RotateAround ( objOffset, Vector3.Cross( new Vector3(0,0,-1), p_touchDelta ), p_touchDelta.magnitude );
		else
		o.transform.RotateAround ( objOffset, new Vector3(0,0,-1), p_touchTwist );
		
		if( inRunnerMode == true )
			return;
		
		UpdateLink();
	}
	
	public virtual IEnumerator DetachFactorEnd( PLPart part )
	{
		PLSlot slot = p_content.p_selectedSlot;
		GameObject o = part.@object;
		// A part that was torn off goes into the selected slot. If its id also names a parts
		// group, the runner's subparts for it are deleted first, and the sound plays after 0.15
		// seconds.
		if( ( p_status & PL_WORKBENCHSTATUS.DETACHEDMOVING ) != 0 )
		{
			if( FindPartsByName( part.id ) != null )
				p_content.p_selectedRunner.DeleteSubparts( part );
			
			slot.Add( part, false );
			yield return new WaitForSeconds( 0.15f );
			
			p_mainFrm.Play( (AudioClip)p_listSoundclip[1] );
		}
		else
		{
			// A part that never broke free: the runner's scale is animated back to 1 and the part
			// is rotated back to its reference rotation.
			PLRunner runner = p_content.p_selectedRunner;
			if( runner != null )
			{
				GameObject ro = runner.@object;
				p_mainFrm.StartAnimationObject( ro, ro.transform.localScale.x, 1, 0, 0.05f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE );
			}
			p_mainFrm.StartAnimationObject( o, o.transform.rotation, part.reference.rotate, 0, 0.05f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE );
		}
	}

	public virtual void DismissedSlot( PLSlot slot )
	{
		StartCoroutine( DismissedSlot( slot, true ) );
	}
	
	public virtual IEnumerator DismissedSlot( PLSlot slot, bool arrange )
	{
		
		Array listSlot = p_content.p_listSlot;
		
		bool changeListSlot = false;
		if( slot.countOfFactor > 0 )
			changeListSlot = true;
		// Matches the slot by reference, destroys it and removes it from the list.
		for( int i = 0; i < listSlot.length; i++ )
			if( listSlot[i] == slot )
			{
				slot.Destroy( false );
				listSlot.RemoveAt( i );
				break;
			}
		p_content.p_detachedPart = null;
		
		yield return new WaitForSeconds( 0.2f );
		
		// ArrangeListSlot returns the time its rearrangement needs, which is waited out before the
		// optional scroll to the last slot.
		float elapse = ArrangeListSlot();
		yield return new WaitForSeconds( elapse );
		
		if( arrange )
		{
			StartCoroutine( MoveSlotAutoSet( listSlot.length - 1, false, false ) );
			yield return new WaitForSeconds( 0.5f );
		}
	}
	
	public virtual IEnumerator AddSubpartsByDirect( PLParts parts )
	{
		Array listSlot = p_content.p_listSlot;
		// Removes the group's slot and unlinks it, so no slot or selection refers to it any more.
		PLSlot slot = parts.slot;
		for( int i = 0; i < listSlot.length; i++ )
			if( listSlot[i] == slot )
			{
				slot.Destroy( false );
				listSlot.RemoveAt( i );
				break;
			}
		parts.slot = null;
		
		p_content.p_selectedSlot = null;
		
		PLPart part = parts.assembledPart;
		
		// Moves the assembled part 5 units lower in z.
		float dz = part.@object.transform.position.z - 5.0f;
		
		Vector3 dp = part.@object.transform.position;
		dp.z = dz;
		
		part.@object.transform.position = dp;
		
		// Zooms the camera back to its maximum orthographic size when needed, giving it 0.4
		// seconds; otherwise waits 0.1 seconds.
		if( p_mainFrm.p_camRunner.orthographicSize != s_camOrthoSizeMax )
		{
			StartCoroutine( ZoomCamera( 0) );
			yield return new WaitForSeconds( 0.4f );
		}
		else
			yield return new WaitForSeconds( 0.1f );
			
		ArrangeListSlotDirect();
		
		StartCoroutine( MoveSlotAutoSet( listSlot.length - 1, true, true ) );
		StartCoroutine( GoAssemble( false, false ) );
		
		const float limitWaitTime = 0.9f;
		const float interval = 0.08f;
		const float timeApperingSlot = 0.2f;
		const float space = 0.1f;
		
		float waitTime = limitWaitTime;
		// Waits at least 0.9 seconds, or longer for long lists; for example, 10 slots give 10 ×
		// 0.08 + 0.2 + 0.1 = 1.1 seconds.
		float timeSlotArrange = p_content.p_listSlot.length * interval+ timeApperingSlot + space;
		if( waitTime < timeSlotArrange )
			waitTime = timeSlotArrange;
		yield return new WaitForSeconds( waitTime );
		
		// After the wait the view switches back from the slot to the runners.
		p_status |= PL_WORKBENCHSTATUS.VIEWRUNNER;
		p_status &= ~ PL_WORKBENCHSTATUS.VIEWSLOT;
	}
}
