/*
 * Serializable enum of model event kinds, with NONE as the zero default.
 */
using System;

[Serializable]
public enum PL_MODELEVENT
{
	NONE,
	ONESHOT,
	REPEAT,
	SWITCH,
	HIDE
}
