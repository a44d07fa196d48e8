// Stands in for UnityScript.Lang.UnityBuiltins: UnityScript's parseInt/parseFloat. They read numbers in the current
// culture, the one float.ToString("f4") writes them in; bad text throws.
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string value) { return int.Parse(value, CultureInfo.CurrentCulture); }

		public static float parseFloat(string value) { return float.Parse(value, CultureInfo.CurrentCulture); }
	}
}
