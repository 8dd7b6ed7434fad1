// Stand-in for the Ixdalor SDK: Convert, the native-to-C# value conversions its marshalling uses.
using System;
using System.Runtime.InteropServices;

namespace Ixdalor
{
	public static class Convert
	{
		public static string toCS_String(IntPtr utf8)
		{
			if (utf8 == IntPtr.Zero)
			{
				return null;
			}
			return Marshal.PtrToStringUTF8(utf8);
		}

		public static int toCS_Integer(int value)
		{
			return value;
		}

		public static double toCS_Double(double value)
		{
			return value;
		}

		public static bool toCS_Bool(bool value)
		{
			return value;
		}
	}
}
