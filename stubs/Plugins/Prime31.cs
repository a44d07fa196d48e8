// Stands in for Prime31's Utils (logging helper of the Prime31 plug-ins).
using System;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj) { Console.WriteLine("Prime31.Utils logObject " + obj); }
	}
}
