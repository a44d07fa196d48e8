/*
 * Serializable enum of six animation control types, numbered 0 (LINEAR) to 5.
 */
using System;

[Serializable]
public enum PL_ANICTRLTYPE
{
	LINEAR,
	SLERP,
	TRIGONAL,
	TRIGONALHALF,
	CONSTANT,
	DECREASE
}
