/*
 * Builds and animates one content tile on a collection screen: a box plane textured from the
 * content's resources, a short reflection strip under it and an optional status ribbon, both
 * parented to the box. Tiles sit on a three-column grid computed from their index. Arrange
 * recomputes that slot as posDefault, and the other methods start MainFrm tweens for fading,
 * selecting and sliding back. The box starts fully transparent, so Fade(true) is needed to show
 * it, and Select(false) restores materials saved by a preceding Select(true).
 */
using System;
using UnityEngine;

[Serializable]
public class PLContentbox
{
	public	GameObject		box;
	public	GameObject		ribbon;
	public	GameObject		reflect;
	
	public	Material		matBox;	
	public	Material		matRibbon;
	
	/// <summary>
	/// World position of the tile's grid slot; Arrange and Select(false) slide the box back here.
	/// </summary>
	public	Vector3			posDefault;
	
	public	PLSceneCollection		collection;
	public	MainFrm					mainFrm;
	
	public 	PLContentbox( int index, PLContent content, PLSceneCollection _collection )
	{
		collection = _collection;
		mainFrm = collection.p_mainFrm;
		
		Camera	cam = mainFrm.p_camMain;
		
		// All planes are placed 5 units past the camera's z so they share one depth.
		float	zPlane = cam.transform.position.z + 5.0f;

		// Needs a texture at Contents/<name>/box. Resources.Load returns null when it is missing,
		// and reading tex.width below then throws.
		Texture2D	tex = (Texture2D)Resources.Load( "Contents/" + content.p_name + "/box", typeof(Texture2D) );
		// Grid slot in screen pixels: x = 113 + (index % 3) * 300 and y = 109 + (index / 3) * 200,
		// so index 4 lands at (413, 309).
		Rect		rect = new Rect( 113 + ( index % 3 * 300 ), 109 + ( index / 3 * 200), tex.width, tex.height );
		box = mainFrm.CreatePlane( "Box_" + content.p_name, rect, tex, cam, "UI", 102 );
	
		Transform	tr = box.transform;
		Vector3		pos = tr.position;
		pos.z = zPlane;
		tr.position = pos;
		posDefault = tr.position;
		
		float	ratio = 11.0f;
		Rect	rectRef = new Rect( rect.x, rect.y + rect.height, tex.width, ratio );
		reflect = mainFrm.CreatePlane( "Reflect_" + content.p_name, rectRef, tex, cam, "UI", 102 );
		
		MeshFilter	mf = (MeshFilter)reflect.GetComponent( typeof(MeshFilter) );
		Mesh	mesh = mf.mesh;
		// The reflection plane is 11 pixels tall and samples only the v range 0 to 11/height of
		// the texture, for example 0.05 for a 220-pixel box.
		float	or = ratio / rect.height;
		mesh.uv = new Vector2[]{
			new Vector2( 0, or ),
			new Vector2( 1, or ),
			new Vector2( 0, 0 ),
			new Vector2( 1, 0 ) };
			
		Transform	refTr = reflect.transform;
		Vector3		refPos = refTr.position;
		refPos.z = zPlane;
		refTr.position = refPos;
		// Parenting to the box makes the reflection follow every box move and scale.
		refTr.parent = tr;
		
		Texture2D	texRibon = null;
		// Completed contents get the complete ribbon, contents with no progress get the new
		// ribbon, and partly done ones get none, which leaves ribbon null.
		if( content.p_completeAssemble == true )
			texRibon = (Texture2D)collection.p_texCollectionComplete;
		else if( content.p_progress == false )
			texRibon = (Texture2D)collection.p_texCollectionNew;
		
		if( texRibon != null )
		{
			Rect	ribbonRect = new Rect( rect.x + tex.width - 63 + 3, rect.y - 2, texRibon.width, texRibon.height );
			ribbon = mainFrm.CreatePlane( "Ribbon_" + content.p_name, ribbonRect, texRibon, cam, "UI", 103 );
		
			Transform	ribTr = ribbon.transform;
			Vector3		ribPos = ribTr.position;
			ribPos.z = zPlane;
			ribTr.position = ribPos;
			ribTr.parent = tr;
		}
		else
			ribbon = null;

		// The box starts invisible; Fade(true) tweens it from clear to white.
		mainFrm.SetMaterialColorRecursively( box, Color.clear );
	}
	
	public virtual	void	Destroy()
	{
		GameObject.DestroyImmediate( box );
		GameObject.DestroyImmediate( ribbon );
		GameObject.DestroyImmediate( reflect );
			
		box = null;
		ribbon = null;
		reflect = null;
	}
	
	public virtual	void	Arrange( int index, bool immediate )
	{
		Texture		tex = box.renderer.material.mainTexture;
		Rect		rect = new Rect( 113 + ( index % 3 * 300 ), 109 + ( index / 3 * 200 ), tex.width, tex.height );

		// UI rects measure y from the top, so y is flipped against s_deviceHeight before
		// conversion. posDefault takes the center of the resulting world rect.
		Rect	worldRect = mainFrm.UI_RectOriginToWorld( mainFrm.p_camMain, new Rect( rect.x, MainFrm.s_deviceHeight - (rect.y + rect.height), rect.width, rect.height ) );
		
		posDefault.x = worldRect.x + worldRect.width / 2;
		posDefault.y = worldRect.y + worldRect.height / 2;
		
		// With immediate false only posDefault is updated and nothing moves.
		if( immediate == false )
			return;
			
		// The reflection is hidden at once and fades back to 0.3 alpha after the 0.3 s slide ends.
		Color	refColor = reflect.renderer.material.color;
		refColor.a = 0;
		reflect.renderer.material.color = refColor;
		
		mainFrm.StartAnimationObject( box, box.transform.position, posDefault, 0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONALHALF, PL_ANIPARAM.NONE );
		mainFrm.StartAnimationObject( reflect, new Color( 1.0f, 1.0f, 1.0f, 0.0f ), new Color( 1.0f, 1.0f, 1.0f, 0.3f ), 0.3f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
	}	
	
	public virtual	void	Fade( bool fadeIn, float start, float duration )
	{		
		// Both directions share start and duration; the reflection peaks at 0.3 alpha while the
		// box and ribbon go to full white.
		if( fadeIn == true )
		{
			mainFrm.StartAnimationObject( box, Color.clear, Color.white, start, duration, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
			mainFrm.StartAnimationObject( reflect, Color.clear, new Color( 1.0f, 1.0f, 1.0f, 0.3f ), start, duration, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
			if( ribbon )
				mainFrm.StartAnimationObject( ribbon, Color.clear, Color.white, start, duration, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
		}
		else
		{
			mainFrm.StartAnimationObject( box, Color.white, new Color( 1.0f, 1.0f, 1.0f, 0.0f ), start, duration, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
			mainFrm.StartAnimationObject( reflect, new Color( 1.0f, 1.0f, 1.0f, 0.3f ), new Color( 1.0f, 1.0f, 1.0f, 0.0f ), start, duration, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
			if( ribbon )
				mainFrm.StartAnimationObject( ribbon, Color.white, new Color( 1.0f, 1.0f, 1.0f, 0.0f ), start, duration, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
		}
	}
	
	public virtual	void	Select( bool select )
	{	
		if( select == true )
		{
			// These saved materials are what Select(false) puts back, so calling it without a
			// prior Select(true) assigns null materials.
			matBox = box.renderer.material;
			if( ribbon )
				matRibbon = ribbon.renderer.material;
			
			box.renderer.material = mainFrm.GenerateUIMaterial( 110, box.renderer.material.mainTexture, null, false );
		
			if( ribbon )
				ribbon.renderer.material = mainFrm.GenerateUIMaterial( 111, ribbon.renderer.material.mainTexture, null, false );
			
			// Scale pops from 1.0 to 1.3 over 0.2 s and then settles to 1.15 in the next 0.1 s,
			// while the tile dims to 0.7 alpha and its reflection is hidden.
			mainFrm.StartAnimationObject( box, 1.0f, 1.3f, 0.0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE );
			mainFrm.StartAnimationObject( box, 1.3f, 1.15f, 0.2f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE );

			mainFrm.StartAnimationObject( box, Color.white, new Color( 1.0f, 1.0f, 1.0f, 0.7f ), 0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
			mainFrm.StartAnimationObject( ribbon, Color.white, new Color( 1.0f, 1.0f, 1.0f, 0.7f ), 0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
			Color	refColor = reflect.renderer.material.color;
			refColor.a = 0;
			reflect.renderer.material.color = refColor;
		}
		else
		{
			box.renderer.material = matBox;
			if( ribbon )
				ribbon.renderer.material = matRibbon;
			
			// Reverses the selection: shrinks from 1.15 to 0.8 and back to 1.0, restores full
			// color, brings the reflection back after 0.3 s and slides the box to posDefault.
			mainFrm.StartAnimationObject( box, 1.15f, 0.8f, 0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE );
			mainFrm.StartAnimationObject( box, 0.8f, 1.0f, 0.3f, 0.1f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE );

			mainFrm.StartAnimationObject( box, new Color( 1.0f, 1.0f, 1.0f, 0.7f ), Color.white, 0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
			mainFrm.StartAnimationObject( ribbon, new Color( 1.0f, 1.0f, 1.0f, 0.7f ), Color.white, 0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
			mainFrm.StartAnimationObject( reflect, new Color( 1.0f, 1.0f, 1.0f, 0.0f ), new Color( 1.0f, 1.0f, 1.0f, 0.3f ), 0.3f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.COLORONLYSELF );
			mainFrm.StartAnimationObject( box, box.transform.position, posDefault, 0.0f, 0.3f, PL_ANICTRLTYPE.TRIGONALHALF, PL_ANIPARAM.NONE );
		}
	}
	
	public virtual	void	Move( Vector3 point )
	{	
		// The point's z is the depth that ScreenToWorldPoint uses. Only x and y are copied, so the
		// box stays on its own z plane.
		Vector3	vec = mainFrm.p_camMain.ScreenToWorldPoint( point );
		
		Vector3	temp;
		temp = box.transform.position;
		temp.x = vec.x;
		box.transform.position = temp;
		temp = box.transform.position;
		temp.y = vec.y;
		box.transform.position = temp;
	}

}
