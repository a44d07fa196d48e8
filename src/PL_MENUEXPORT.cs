/*
 * Serializable enum of five export menu entries, numbered 0 to 4 in order.
 */
using System;

[Serializable]
public enum PL_MENUEXPORT
{
	FACEBOOK,
	TWITTER,
	SAVEPHOTO,
	ICON,
	INFORMATION
}
