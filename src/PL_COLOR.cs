/*
 * Serializable enum of three color slots: MAIN is 0, BLEND 1, SPECULAR 2.
 */
using System;

[Serializable]
public enum PL_COLOR
{
	MAIN,
	BLEND,
	SPECULAR
}
