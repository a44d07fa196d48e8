/*
 * Describes one event on a model mesh, holding action names, up to two sound clips and a type. The
 * constructor loads the sounds and prepares the main content model for the event. A HIDE event
 * resolves its target object by name; any other type sets the named animation clips to loop or to
 * play once.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PLModelevent {
	public GameObject mesh;
	public PL_MODELEVENT type;
	public string strParam0;
	public string strParam1;
	public AudioClip soundClip0;
	public AudioClip soundClip1;
	public GameObject objParam0;
	public bool switchOn;

	/// <summary>
	/// The first two name parameters are action names, used as an object name for HIDE and as
	/// animation clip names otherwise.
	/// </summary>
	public PLModelevent (GameObject _mesh, PL_MODELEVENT _type, string nameAction0, string nameAction1, string nameSound0,
	                     string nameSound1, MainFrm mainFrm) {
		mesh = _mesh;
		type = _type;
		strParam0 = nameAction0;
		strParam1 = nameAction1;
				
		// An empty or null sound name leaves that clip null instead of loading from "Sounds/".
		if (!String.IsNullOrEmpty (nameSound0))
			soundClip0 = Resources.Load ("Sounds/" + nameSound0, typeof(AudioClip)) as AudioClip;
		       else
			soundClip0 = null;
		if (!String.IsNullOrEmpty (nameSound1))
			soundClip1 = Resources.Load ("Sounds/" + nameSound1, typeof(AudioClip)) as AudioClip;
		       else
			soundClip1 = null;
	
		GameObject meshMainModel = mainFrm.p_content.p_objectModel;
		// For HIDE, strParam0 names an object under the main model and switchOn starts true; every
		// other type starts with switchOn false.
		if (type == PL_MODELEVENT.HIDE) {
			objParam0 = mainFrm.FindObjectByName (meshMainModel, strParam0);
			switchOn = true;	
		} else {
			// REPEAT events loop their clips; every other non-HIDE type plays them once. The main
			// model's Animation must hold clips with these names.
			WrapMode wrapMode = WrapMode.Once;
			if (type == PL_MODELEVENT.REPEAT)
				wrapMode = WrapMode.Loop;			
			if (!String.IsNullOrEmpty (strParam0)) 
				meshMainModel.animation [strParam0].wrapMode = wrapMode;
			if (!String.IsNullOrEmpty (strParam1)) 
				meshMainModel.animation [strParam1].wrapMode = wrapMode;					
			switchOn = false;	
		}					
	}		

	public virtual void print (object message)
	{
		Debug.Log (message);
	}
}
