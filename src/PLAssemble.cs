/*
 * Plain serializable record pairing two parts, by name and by reference, with their link list and
 * completion and correctness flags.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class PLAssemble
{
	public int order;
	public int type;
	public string nameFactor0;
	public string nameFactor1;
    public PLPart factor0;
    public PLPart factor1;
	public Array listLink;
	public int countOfLink;
	public bool complete;
	public bool correct;
}
