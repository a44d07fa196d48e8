/*
 * Drives one timed tween of a Unity component, stepped once per frame by Update until its duration
 * runs out. PLObjRef carries a begin or end pose (position, rotation, scale, color). The
 * constructors turn a pair of poses, a spin axis, or a pair of components into PL_ANIATTRIB flags
 * that say what to animate, plus PL_ANIPARAM options that say how and where to write it. Each
 * Update maps elapsed time to an eased ratio and applies every flagged channel, using frame time
 * and color helpers from the MainFrm on the main camera. A negative start time acts as a delay,
 * and Destroy runs once the tween ends.
 */
using System;
using UnityEngine;

/// <summary>
/// Endpoint values for a tween. The default color is Color.clear, which the general
/// PLAnimationControl constructor reads as no color change when it is the end color and ALPHAONLY
/// is not set.
/// </summary>
[Serializable]
public class PLObjRef
{
	public 	Vector3			translate;
	public 	Quaternion		rotate;
	public 	Vector3			scale;
	public 	Color			color;
	public	GameObject		parent;

	public PLObjRef()
	{
		translate = Vector3.zero;		
		rotate = Quaternion.identity;		
		scale = Vector3.one;
		color = Color.clear;
	}
	public PLObjRef( Vector3 _translate, Quaternion _rotate )
	{
		translate = _translate;		
		rotate = _rotate;		
		scale = Vector3.one;
		color = Color.clear;		
	}
	public PLObjRef( Vector3 _translate, Quaternion _rotate, Vector3 _scale )
	{
		translate = _translate;		
		rotate = _rotate;		
		scale = _scale;
		color = Color.clear;		
	}
	public PLObjRef( Vector3 _translate, Quaternion _rotate, Vector3 _scale, Color _color, GameObject _parent )
	{
		translate = _translate;		
		rotate = _rotate;		
		scale = _scale;		
		color = _color;	
		parent = _parent;
	}
	public PLObjRef( Vector3 _translate, Quaternion _rotate, Vector3 _scale, Color _color )
	{
		translate = _translate;		
		rotate = _rotate;		
		scale = _scale;		
		color = _color;		
	}
	/// <summary>
	/// Copies field by field, so a tween keeps its own endpoints even if the caller later edits the
	/// PLObjRef it passed. Parent is a GameObject reference and stays shared.
	/// </summary>
	public PLObjRef( PLObjRef factor )
	{
		translate = factor.translate;		
		rotate = factor.rotate;		
		scale = factor.scale;		
		color = factor.color;
		parent = factor.parent;
    }    
}

[Serializable]
public class PLAnimationControl
{
    /// <summary>
    /// Bit flags for the channels a tween writes. Constructors OR them into p_aniFactor and Update
    /// tests each one with &amp;, so several channels can run in one tween.
    /// </summary>
    public 	enum 	PL_ANIATTRIB
	{
		NONE    			= 0,
		
		//Transform related
		TRANSLATE	 		= (1 << 8),
		ROTATE	 			= (1 << 9),
		ROTATESELF 			= (1 << 10),
		SCALE 				= (1 << 11),
		COLOR 				= (1 << 12),
		ALPHA 				= (1 << 13),
		ORTHOCAMERA 		= (1 << 14),
		PERSPECTIVECAMERA 	= (1 << 15),
	};
	
	/// <summary>
	/// Endpoints that Update blends by ratio. Spin and line-renderer tweens leave them at PLObjRef
	/// defaults.
	/// </summary>
	protected	PLObjRef	p_beginFactor;
	protected	PLObjRef	p_endFactor;
	protected	float		p_timeDuration;
	/// <summary>
	/// Elapsed seconds. It starts at -p_timeReserved, so the negative span is a start delay during
	/// which nothing is written.
	/// </summary>
	protected	float		p_time;
	protected	float		p_ratio;
	protected	PL_ANICTRLTYPE		p_type;
	
	public		Component		p_component;
	/// <summary>
	/// Second endpoint of the line-renderer tween; Update reads its world position on every frame.
	/// </summary>
	protected	Component		p_endObject;
	
	protected	float			p_timeReserved;

	protected	LineRenderer	p_lineRenderer;
	protected	GUITexture		p_guiTexture;
	
	/// <summary>
	/// Axis and degrees for ROTATESELF. The rotation is applied again on every Update rather than
	/// spread over the duration.
	/// </summary>
	protected	Vector3			p_axisRotation;
	protected	float			p_degreeRotation;
	
	protected	PL_COLOR		p_colorType;
	/// <summary>
	/// Shader color property written by COLORONLYSELF tweens. The general constructor chooses it
	/// from SUBCOLOR, SPECULAR or the default main color.
	/// </summary>
	protected	string			p_colorName;
	
	/// <summary>
	/// Spin tween: rotates comp about its own position around axis by degree on each frame. With
	/// DECREASE the step shrinks linearly to zero over timeDuration, so degree 10 at ratio 0.5
	/// turns 5 degrees; other types keep a constant step.
	/// </summary>
	public
	PLAnimationControl( Component comp, Vector3 axis, float degree, float timeReserved, float timeDuration, PL_ANICTRLTYPE type  )	
	{
		p_aniFactor = PL_ANIATTRIB.NONE;
		p_aniParam = PL_ANIPARAM.NONE;
		
		// Needs a main camera that carries MainFrm, which supplies the frame time and the color
		// helpers.
		p_mainFrm = (MainFrm)Camera.main.GetComponent( typeof(MainFrm) );
		p_sceneWorkbench = p_mainFrm.p_sceneWorkbench;
    
		p_beginFactor = new PLObjRef();
		p_endFactor = new PLObjRef();

		p_aniFactor = PL_ANIATTRIB.ROTATESELF;
		
		p_axisRotation = axis;
		p_degreeRotation = degree;

		p_timeDuration = timeDuration;
		p_type = type;
		p_aniParam = PL_ANIPARAM.NONE;

		p_component = comp;
		
	    p_timeReserved = timeReserved;
	    
		p_time = - p_timeReserved;
		
		p_ratio = 0;
	}

	/// <summary>
	/// Keeps a two-point LineRenderer on compBegin stretched between compBegin's and compEnd's
	/// current positions for timeDuration seconds. No begin or end pose is used.
	/// </summary>
	public
	PLAnimationControl( Component compBegin, Component compEnd, float timeReserved, float timeDuration )	
	{
		p_aniFactor = PL_ANIATTRIB.NONE;
		p_aniParam = PL_ANIPARAM.NONE;
		
		p_mainFrm = (MainFrm)Camera.main.GetComponent( typeof(MainFrm) );
		p_sceneWorkbench = p_mainFrm.p_sceneWorkbench;
    
		p_beginFactor = new PLObjRef();
		p_endFactor = new PLObjRef();

		p_aniFactor = PL_ANIATTRIB.TRANSLATE;
		
		p_timeDuration = timeDuration;
		p_type = PL_ANICTRLTYPE.LINEAR;
		p_aniParam = PL_ANIPARAM.LINERENDERER;

		p_component = compBegin;
		p_endObject = compEnd;
		
		p_lineRenderer = (LineRenderer)p_component.GetComponent( typeof(LineRenderer));
		
	    p_timeReserved = timeReserved;
	    
		p_time = - p_timeReserved;
		
		p_ratio = 0;
	}

    /// <summary>
    /// General tween: a channel is flagged only when its begin and end values differ, so unchanged
    /// fields are never written in Update.
    /// </summary>
    public
    PLAnimationControl( Component comp, PLObjRef beginFactor, PLObjRef endFactor, float timeReserved, float timeDuration, PL_ANICTRLTYPE type, PL_ANIPARAM param )
    {
		p_aniFactor = PL_ANIATTRIB.NONE;
		p_aniParam = PL_ANIPARAM.NONE;
		
    	p_mainFrm = (MainFrm)Camera.main.GetComponent( typeof(MainFrm) );
    	p_sceneWorkbench = p_mainFrm.p_sceneWorkbench;
    	
		p_aniFactor = PL_ANIATTRIB.NONE;
		
		
		p_beginFactor = new PLObjRef( beginFactor );
		p_endFactor = new PLObjRef( endFactor );

		if( p_beginFactor.translate != p_endFactor.translate )
			p_aniFactor |= PL_ANIATTRIB.TRANSLATE;
		
		if( p_beginFactor.rotate != p_endFactor.rotate )
			p_aniFactor |= PL_ANIATTRIB.ROTATE;

		if( p_beginFactor.scale != p_endFactor.scale )
			p_aniFactor |= PL_ANIATTRIB.SCALE;

		// With ALPHAONLY only the alpha components are compared, and the ALPHA flag is set instead
		// of COLOR.
		if( ( param & PL_ANIPARAM.ALPHAONLY ) != 0 )
		{
			if( p_beginFactor.color.a != p_endFactor.color.a )
				p_aniFactor |= PL_ANIATTRIB.ALPHA;
		}
		else
		{
			// An end color of Color.clear disables color animation even when the begin color
			// differs.
			if( p_beginFactor.color != p_endFactor.color
		  	  && p_endFactor.color != Color.clear )
				p_aniFactor |= PL_ANIATTRIB.COLOR;
		}

		p_timeDuration = timeDuration;
		
		p_type = type;

		p_component = comp;

		// Camera targets get an extra flag, so that SCALE drives orthographicSize or fieldOfView
		// from scale.x instead of localScale.
		if( IsOrthoCamera( p_component ) )
			p_aniFactor |= PL_ANIATTRIB.ORTHOCAMERA;
		if( IsPerspectiveCamera( p_component ) )
			p_aniFactor |= PL_ANIATTRIB.PERSPECTIVECAMERA;
		
		p_aniParam = param;
		
		// LINERENDERER and GUITEXTURE are kept only if the component actually has that component.
		// When it is found, COLORONLYSELF is forced, so color goes to that single renderer or
		// GUITexture and not through the recursive helper.
		if( ( p_aniParam & PL_ANIPARAM.LINERENDERER ) != 0 )
		{
			LineRenderer line = (LineRenderer)p_component.GetComponent( typeof(LineRenderer));
			if( line )
				{p_lineRenderer = line; p_aniParam |= PL_ANIPARAM.COLORONLYSELF;}
			else
				{p_lineRenderer = null; p_aniParam &= ~PL_ANIPARAM.LINERENDERER;}
		}

		if( ( p_aniParam & PL_ANIPARAM.GUITEXTURE ) != 0 )
		{
			GUITexture gui = (GUITexture)p_component.GetComponent( typeof(GUITexture));
			if( gui )
				{p_guiTexture = gui; p_aniParam |= PL_ANIPARAM.COLORONLYSELF;}
			else
				p_aniParam &= ~PL_ANIPARAM.GUITEXTURE;
		}
		
		// SUBCOLOR takes precedence over SPECULAR when both are set.
		if( ( p_aniParam & PL_ANIPARAM.SUBCOLOR ) != 0 )
		{
			p_colorName = "_BlendColor";
			p_colorType = PL_COLOR.BLEND;
		}
		else if( ( p_aniParam & PL_ANIPARAM.SPECULAR ) != 0 )
		{
			p_colorName = "_SpecColor";
			p_colorType = PL_COLOR.SPECULAR;
		}
		else
		{
			p_colorName = "_Color";	
			p_colorType = PL_COLOR.MAIN;
		}

        p_timeReserved = timeReserved;
        
		p_time = - p_timeReserved;
       
		p_ratio = 0;
    }
	
	protected	PL_ANIATTRIB			p_aniFactor;
	protected	PL_ANIPARAM			p_aniParam;
	
	protected	MainFrm			p_mainFrm;
	protected	PLSceneWorkbench	p_sceneWorkbench;
	
	/// <summary>
	/// Advances one frame. Returns false once the tween has finished, after writing the final value
	/// and calling Destroy.
	/// </summary>
	public	virtual	bool	Update()
	{
		
		// Delay phase: only time moves.
		if( p_component != null && p_time < 0 )
		{
			p_time += p_mainFrm.p_timeDelta;
			return	true;
		}

		bool	animationContinue = true;

		float	ratio;

		// LOOP goes out and back within timeDuration. With duration 2, time 0.5 and time 1.5 both
		// give ratio 0.5, and the last frame writes ratio 0 so the begin pose is restored.
		if( ( p_aniParam & PL_ANIPARAM.LOOP ) != 0 )
		{
			float timeDriven = p_timeDuration / 2;
			if( p_time < timeDriven )
				 ratio = p_time / timeDriven;	
			else if( p_time < p_timeDuration )
				 ratio = 1.0f - ( p_time - timeDriven ) / timeDriven;	
			else
			{
				ratio = 0;
				animationContinue = false;
			}
		}
		else
		{
			// One-way tween: the final frame clamps ratio to 1, so the end pose is reached exactly
			// even if time overshoots.
			if( p_time < p_timeDuration )
				 ratio = p_time / p_timeDuration;	
			else
			{
				ratio = 1;
				animationContinue = false;
			}
		}
		
		// TRIGONAL eases in and out: 0.25 becomes about 0.146 and 0.5 stays 0.5. TRIGONALHALF
		// eases in only: 0.5 becomes about 0.293. Every other type keeps the linear ratio.
		if( p_type == PL_ANICTRLTYPE.TRIGONAL )
			ratio = 1 - ( Mathf.Cos( Mathf.PI * ratio ) + 1 ) / 2;
		else if( p_type == PL_ANICTRLTYPE.TRIGONALHALF )
			ratio = 1 - Mathf.Cos( Mathf.PI / 2 * ratio );
		
		Vector3	vec = new Vector3();
		bool	transformAffect = false;

		if( ( p_aniFactor & PL_ANIATTRIB.TRANSLATE ) != 0 )
		{
			transformAffect = true;

			if( ( p_aniParam & PL_ANIPARAM.LINERENDERER ) != 0 )
			{
				// Line mode ignores ratio and tracks both components' current positions.
				p_lineRenderer.SetPosition( 0, p_component.transform.position );
				p_lineRenderer.SetPosition( 1, p_endObject.transform.position );
			}
			else
			{
				// The previous position is kept so that ROLLING can rotate by the distance moved
				// this frame.
				Vector3 	backup = new Vector3();
				backup = p_component.transform.position;
				switch( p_type )
				{
				case	PL_ANICTRLTYPE.LINEAR:
				case	PL_ANICTRLTYPE.TRIGONAL:
				case	PL_ANICTRLTYPE.TRIGONALHALF:
					vec = p_beginFactor.translate * ( 1.0f - ratio ) + p_endFactor.translate * ratio;
					break;
				case	PL_ANICTRLTYPE.SLERP:
					vec = Vector3.Slerp( p_beginFactor.translate, p_endFactor.translate, ratio );
					break;
			    }
			    	
				if( ( p_aniParam & PL_ANIPARAM.LOCALPOS ) != 0 )
					p_component.transform.localPosition = vec;
				else
					p_component.transform.position = vec;
				
				if( ( p_aniParam & PL_ANIPARAM.ROLLING ) != 0 )
				{
					vec = p_component.transform.position;
					Vector3	move = vec - backup;
					// Rolls around the axis perpendicular to the move and to -Z. The angle is
					// move.magnitude*180/(0.1*π*50), about 11.46 degrees per world unit moved.
					Vector3 axis = Vector3.Cross( new Vector3( 0.0f, 0.0f, -1.0f), move );
					p_component.gameObject.transform.RotateAround( vec, axis, move.magnitude * 360 / 2 / ( 0.1f * 3.1415926f * 50 ) );
				}
			}
		}
		
		// ROLLING owns the rotation, so the interpolated ROTATE channel is skipped while ROLLING
		// is set.
		if( ( p_aniFactor & PL_ANIATTRIB.ROTATE ) != 0 
		  &&( p_aniParam & PL_ANIPARAM.ROLLING ) == 0 )
		{
			transformAffect = true;
			
			Quaternion	quat = new Quaternion();
			// TRIGONALHALF blends rotation with Lerp; every other type uses Slerp.
			if( p_type == PL_ANICTRLTYPE.TRIGONALHALF )
				quat = Quaternion.Lerp( p_beginFactor.rotate, p_endFactor.rotate, ratio );
			else
				quat = Quaternion.Slerp( p_beginFactor.rotate, p_endFactor.rotate, ratio );
				
			if( ( p_aniParam & PL_ANIPARAM.LOCALROT ) != 0 )
				p_component.transform.localRotation = quat;
			else
				p_component.transform.rotation = quat;
		}
		
		if( ( p_aniFactor & PL_ANIATTRIB.ROTATESELF ) != 0 )
		{
			transformAffect = true;
			
			float degreeRotation = p_degreeRotation;
			if( p_type == PL_ANICTRLTYPE.DECREASE )
				degreeRotation *= ( 1.0f - ratio );
				
			p_component.transform.RotateAround( p_component.transform.position, p_axisRotation, degreeRotation );
		}
		
		if( ( p_aniFactor & PL_ANIATTRIB.SCALE ) != 0 )
		{
			if( ( p_aniFactor & PL_ANIATTRIB.ORTHOCAMERA ) != 0 )
				p_component.camera.orthographicSize = p_beginFactor.scale.x * ( 1.0f - ratio ) + p_endFactor.scale.x * ratio;
			else if( ( p_aniFactor & PL_ANIATTRIB.PERSPECTIVECAMERA ) != 0 )
				p_component.camera.fieldOfView = p_beginFactor.scale.x * ( 1.0f - ratio ) + p_endFactor.scale.x * ratio;
			else
			{
			// Only scale.x is used, so scaling stays uniform and the y and z of both endpoints are
			// ignored.
			float	scale = 0.0f;
			switch( p_type )
			{
			case	PL_ANICTRLTYPE.LINEAR:
			case	PL_ANICTRLTYPE.TRIGONAL:
			case	PL_ANICTRLTYPE.TRIGONALHALF:
				scale = ( p_beginFactor.scale * ( 1.0f - ratio ) + p_endFactor.scale * ratio ).x;
				break;
			case	PL_ANICTRLTYPE.SLERP:
				scale = Vector3.Slerp( p_beginFactor.scale, p_endFactor.scale, ratio ).x;
				break;
		    }
			
			if( ( p_aniParam & PL_ANIPARAM.LINERENDERER ) != 0 )
				p_lineRenderer.SetWidth( scale, scale );
			else
				p_component.transform.localScale = Vector3.one * scale;
			}
		}

		// EXCEPTCOLORPOINTATTACH is passed to the color helpers and also, together with a
		// transform change, triggers the link refresh below.
		bool		metaballsRefreshable = false;
		if( ( p_aniParam & PL_ANIPARAM.EXCEPTCOLORPOINTATTACH ) != 0 )
			metaballsRefreshable = true;
			
		if( ( p_aniFactor & PL_ANIATTRIB.COLOR ) != 0 )
		{
			Color	col = p_beginFactor.color * ( 1.0f - ratio ) + p_endFactor.color * ratio;
			
			Renderer	ren = null;
			if( ( p_aniParam & PL_ANIPARAM.LINERENDERER ) != 0 )
				ren = p_lineRenderer;
			else
				ren = p_component.renderer;
			
			if( ( p_aniParam & PL_ANIPARAM.COLORONLYSELF ) != 0 )
			{
				if( ( p_aniParam & PL_ANIPARAM.GUITEXTURE ) != 0 )
					p_guiTexture.color = col;
				else if( ren )
				{
					Material 	mat = ren.material;
					if( mat.HasProperty( p_colorName) )
						mat.SetColor( p_colorName, col );
				}
			}
			else
			{
				// SRCBEGIN hands the end color and ratio to MainFrm instead of the blend computed
				// here.
				if( ( p_aniParam & PL_ANIPARAM.SRCBEGIN ) != 0 )
					p_mainFrm.SetMaterialColorRecursively
						( p_component.gameObject, p_endFactor.color, ratio, p_colorType, metaballsRefreshable );
				else
					p_mainFrm.SetMaterialColorRecursively
						( p_component.gameObject, col, p_colorType, metaballsRefreshable );
			}
		}

		if( metaballsRefreshable == true && transformAffect == true )
		{
			// Links are refreshed only while the workbench status includes VIEWSLOT or VIEWPOINT.
			if( ( p_sceneWorkbench.p_status 
				& ( PL_WORKBENCHSTATUS.VIEWSLOT | PL_WORKBENCHSTATUS.VIEWPOINT ) ) != 0 )
			{
				p_sceneWorkbench.UpdateLink();
			}
	    }
	    
		if( ( p_aniFactor & PL_ANIATTRIB.ALPHA ) != 0 )
		{
			float	alpha = p_beginFactor.color.a * ( 1.0f - ratio ) + p_endFactor.color.a * ratio;

			p_mainFrm.SetMaterialAlphaRecursively
				( p_component.gameObject, alpha );
		}
		
		// Time advances after the values are written, so the first frame after the delay uses the
		// time left over from the last delay step.
		p_time += p_mainFrm.p_timeDelta;
		
		if( animationContinue == false )
			Destroy();
		
		return	animationContinue;
	}
	
	/// <summary>
	/// Restarts the tween, including its delay; the flags and endpoints are kept.
	/// </summary>
	public 	virtual	void	Reset()
	{
		p_time = - p_timeReserved;
	}
	
	public	virtual	void	Destroy()
	{
		// Only tweens created with DESTROY remove their object, and after that p_component is
		// null.
		if( ( p_aniParam & PL_ANIPARAM.DESTROY ) != 0 )
		{
			GameObject.DestroyImmediate( p_component.gameObject );
		    p_component = null;
		}
	}
	
	public 	virtual	bool	IsOrthoCamera( Component com )
	{
		// True only when com is the Camera component itself, not some other component on a
		// camera's GameObject.
		return	( com.camera && com.camera == com && com.camera.orthographic == true ) ?
					true: false;
	}
		
	public 	virtual	bool	IsPerspectiveCamera( Component com )
	{
		return	( com.camera && com.camera == com && com.camera.orthographic == false ) ?
					true: false;
	}

	public virtual	void	print( object message )
	{
		Debug.Log( message );
	}


}
