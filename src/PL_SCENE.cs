/*
 * Serializable enum of scenes; TOTAL equals 5, the count of members before it.
 */
using System;

[Serializable]
public enum PL_SCENE
{
	NONE,
	COLLECTION,
	INFORMATION,
	WORKBENCH,
	SHOWROOM,
	TOTAL
}
