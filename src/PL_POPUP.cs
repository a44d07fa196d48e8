/*
 * Serializable enum whose first three members take 0–2 and answer members use the second byte.
 */
using System;

[Serializable]
public enum PL_POPUP
{
	NONE,
	CANCELSLOT,
	RESTARTCONTENT,
	OK = 0x100,
	NO = 0x200,
	/// <summary>
	/// 0x300 is numerically OK | NO.
	/// </summary>
	CANCEL = 0x300,
	/// <summary>
	/// ANSWER covers bits 8–15, so ANDing with it keeps only an OK, NO or CANCEL part.
	/// </summary>
	ANSWER = 0xFF00
}
