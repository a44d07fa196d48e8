/*
 * Represents one numbered user slot in the showroom, with optional sticker, dirt and scratch
 * assets and a factor list. Either constructor stores its inputs and then calls SetIcon. SetIcon
 * creates a render-texture icon in a vertical column with a number badge on it, and Drop removes
 * the icon and empties the factor list.
 */
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class PLUserdata {
	public int index;
	public PLAsset sticker;
	public PLAsset dirt;
	public PLAsset scratch;
	public GameObject objIcon;
	public Array listFactor;
	public PLSceneShowroom showroom;
	public MainFrm mainFrm;

	public PLUserdata (int idx, PLSceneShowroom _showroom) {
		showroom = _showroom;
		mainFrm = showroom.p_mainFrm;
		index = idx;
		sticker = null;
		dirt = null;
		scratch = null;
		listFactor = new Array ();
		SetIcon ();
	}

	/// <summary>
	/// The given factor list is stored by reference, so Drop's Clear also empties the caller's
	/// Array.
	/// </summary>
	public PLUserdata (int idx, PLAsset _sticker, PLAsset _dirt, PLAsset _scratch, Array _listFactor, PLSceneShowroom _showroom)	{
		showroom = _showroom;
		mainFrm = showroom.p_mainFrm;
		index = idx;
		sticker = _sticker;
		dirt = _dirt;
		scratch = _scratch;
		listFactor = _listFactor;
		SetIcon ();
	}
	
	public virtual void SetIcon () {
		// The icon shows a 128x128 render texture with a 24-bit depth buffer, for other code to
		// render into.
		RenderTexture renderSource = new RenderTexture (128, 128, 24, RenderTextureFormat.ARGB32);
		// Slots are stacked 64 units apart; index 0 sits at y = 120 and index 3 at y = 312.
		Rect rc = new Rect (-100, 120 + index * 64, 54, 54);
		objIcon = mainFrm.CreatePlane ("Userdata" + index, rc, renderSource, mainFrm.p_camModelUI, "Default", 90); 
		
		// The badge number is one-based and zero-padded to two digits, so index 0 loads "number01"
		// and index 9 loads "number10".
		Texture2D subIcon = Resources.Load ("UI/Showroom/number" + (index + 1).ToString ("d2"), typeof(Texture2D)) as Texture2D;
		// The badge reuses the icon's position at 16x16 and is drawn one layer above the icon, at
		// 91 against 90.
		rc.width = 16;
		rc.height = 16;
		GameObject sub = mainFrm.CreatePlane ("no" + index, rc, subIcon, mainFrm.p_camModelUI, "Default", 91);
		sub.transform.parent = objIcon.transform;
	}
		
	public virtual void Drop () {
	    // The destroy is delayed by 0.1 seconds; the badge goes with it because it is parented to
	    // the icon.
	    UnityEngine.Object.Destroy(objIcon, 0.1f);
	    objIcon = null;
	    listFactor.Clear();
	}
}
