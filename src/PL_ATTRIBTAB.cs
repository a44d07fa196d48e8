/*
 * Serializable enum of attribute tabs; MAX equals 4, the count of preceding members.
 */
using System;

[Serializable]
public enum PL_ATTRIBTAB
{
	MATERIAL,
	DIRT,
	SCRATCH,
	STICKER,
	MAX
}
