/*
 * Builds and owns one showroom asset icon: the constructor loads the icon texture for the current
 * content, places it in a row by index and parents it under a given object; Drop removes it.
 */
using UnityEngine;

[System.Serializable]
public class PLAsset  {
	public string name;
	public GameObject objIcon;
	public PLSceneShowroom showroom;
	public MainFrm mainFrm;
		
	public PLAsset (int index, string _name, string iconName, GameObject baseObject, PLSceneShowroom _showroom)
    {
		showroom = _showroom;
		mainFrm = showroom.p_mainFrm;
		name = _name;
		
		// Icons sit 48 units apart with 47-unit width, leaving a one-unit gap; index 2 gives x =
		// -1016 + 96 = -920.
		Rect rc = new Rect (-1016 + index*48, 712, 47, 47);
		Texture2D icon = Resources.Load ("Contents/" + mainFrm.p_content.p_name + "/" + iconName, typeof(Texture2D)) as Texture2D;
		objIcon = mainFrm.CreatePlaneByRatioX (_name, rc, icon, mainFrm.p_camModelUI, "Default", 100, false);
		objIcon.transform.parent = baseObject.transform;
	}
	
	public virtual void Drop () {
	    // Destroys immediately rather than at frame end, so the icon is gone before the caller
	    // continues.
	    UnityEngine.Object.DestroyImmediate(objIcon);
	}
}
