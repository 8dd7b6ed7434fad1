using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;


namespace Ixdalor {
    //
    //  MonoPInvokeCallback
    //
    //  Called by NDK plugin for Json -> CS value types
    //
    // NOTE: For GCC to mangle callback functions to match this Mono implementation, AOT *must* be used!
    // See: http://answers.unity3d.com/questions/290995/android-problem-with-ibuplugin-when-release-androi-1.html
    public class MonoPInvokeCallbackAttribute : System.Attribute
    {
        /// <summary>
        /// The type is stored but never read here; the attribute acts only as a marker.
        /// </summary>
        private Type type;
        public MonoPInvokeCallbackAttribute( Type t ) { type = t; }
    }

    //
    //  IxdalorLogger
    //
    //  Called by NDK plugin for platform/NDK interop logging
    //
    public class IxdalorLogger : MonoBehaviour
    {
        /// <summary>
        /// Static and shared, so switching it off silences every caller at once.
        /// </summary>
        public static bool LoggingEnabled = true;

        /// <summary>
        /// The prefix tells game exceptions apart from plain log lines in the device log.
        /// </summary>
        public static void exceptionLog(System.Object obj)
        {
            if (!LoggingEnabled) {
                return;
            }
            MonoBehaviour.print("MBUnityLogger[GameException]: "+obj);
        }


        public static void log(System.Object obj)
        {
            if (!LoggingEnabled) {
                return;
            }
            MonoBehaviour.print("MBUnityLogger[Log]: " + obj);
        }
    }

	#region Container Marshalling types
	
	//
	//  Array marshalling
	//	
	//  Receiving variable number of elements from native code
	//

	[StructLayout(LayoutKind.Sequential)]
	public struct String_Array 
	{
		/// <summary>
		/// Sequential layout maps fields by position, so these four fields must keep the native
		/// struct's order and sizes.
		/// </summary>
		private UInt32 __CAPI_REFCOUNT;
		private IntPtr __CAPI_NATIVEREF;


		public Int32 length;
		public IntPtr elements;

		
		/// <summary>
		/// Reads the native header at cobj into a managed copy, then builds a new list from the
		/// elements it points to.
		/// </summary>
		public static List<String> Factory (IntPtr cobj)
		{
			String_Array obj = (String_Array)Marshal.PtrToStructure(cobj, typeof(String_Array));
			return obj.toList();
		}


		//
		// Since we're dealing with arrays of strings, we'll never be called from NDK side.
		// So StringFactory() is only ever called on C# side.
		//
		public static String StringFactory (System.IntPtr cobj)
		{
			CString obj = (CString)Marshal.PtrToStructure(cobj, typeof(CString));
			// The marshalled copy does not carry its own address, so it is set here before
			// conversion.
			obj.thisObj = cobj;
			return StringFactory(obj);
		}
		

		//
		//  StringFactory invokes this StringFactory.
		//
		static private String StringFactory (CString cobj)
		{				
			return Convert.toCS_String(cobj.c_str);
		}
		
		
		/// <summary>
		/// Element i is a pointer read at byte offset i*IntPtr.Size, so element 3 is read at offset
		/// 12 on a 32-bit device and 24 on a 64-bit one.
		/// </summary>
		List<String> toList()
		{
			uint offsetMultiplier = (uint)IntPtr.Size; // 4 bytes per pointer on i386/ARMv7, 8 on 64-bit
		
			// A zero or negative length, or a null elements pointer, gives an empty list rather
			// than an error.
			if (0 >= this.length || System.IntPtr.Zero == this.elements)
				return new List<String>();
				
			List<String> managedList = new List<String>(this.length); 
			
			for (Int32 i=0; i<this.length; i++) 
			{ 
				uint eOffset         = (uint)(i)*offsetMultiplier;
				System.IntPtr ePtr   = Marshal.ReadIntPtr(this.elements, (int)eOffset);
				String eString       = StringFactory(ePtr);
				
				// Null strings are skipped, so the list can be shorter than length.
				if (null != eString)
					managedList.Add(eString);
			}
			return managedList;
		}
	};
	
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Integer_Array 
	{
		private UInt32 __CAPI_REFCOUNT;
		private IntPtr __CAPI_NATIVEREF;
		
		public Int32 length;
		public IntPtr elements;
		
		public static List<Int32> Factory (System.IntPtr cobj)
		{
			Integer_Array obj = (Integer_Array)Marshal.PtrToStructure(cobj, typeof(Integer_Array));
			return obj.toList();
		}
		
		//
		//  toList
		//
		//  The logic for transforming an Array structure into a managed generic list
		//  containing the same values as the original array
		//
		List<Int32> toList()
		{
			// Element i sits at byte offset i*4, so element 5 is read at offset 20.
			uint offsetMultiplier = 4; // 4 bytes per int on i386/ARMv7
		
			if (0 >= this.length || System.IntPtr.Zero == this.elements)
				return new List<Int32>();
		
			List<Int32> managedList = new List<Int32>(this.length); 
			
			for (Int32 i=0; i<this.length; i++) 
			{ 
				uint eOffset     = (uint)(i)*offsetMultiplier;
				Int32 eValueNet  = Marshal.ReadInt32(this.elements, (int)eOffset);
				// Converting to bytes and back with BitConverter gives the same value that was
				// read.
				Int32 eValue     = System.BitConverter.ToInt32(BitConverter.GetBytes(eValueNet),0);
				
				managedList.Add(Convert.toCS_Integer(eValue));
			}
			return managedList;
		}
	};
	
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Double_Array 
	{
		private UInt32 __CAPI_REFCOUNT;
		private IntPtr __CAPI_NATIVEREF;
		
		public Int32 length;
		public IntPtr elements;
		
		public static List<double> Factory (System.IntPtr cobj)
		{
			Double_Array obj = (Double_Array)Marshal.PtrToStructure(cobj, typeof(Double_Array));
			return obj.toList();
		}
		
		//
		//  toList
		//
		//  The logic for transforming an Array structure into a managed generic list
		//  containing the same values as the original array
		//
		List<double> toList()
		{
			// Element i sits at byte offset i*8, so element 2 is read at offset 16.
			uint offsetMultiplier = 8; // 8 bytes per double on i386/ARMv7
		
			if (0 >= this.length || System.IntPtr.Zero == this.elements)
				return new List<double>();
		
			List<double> managedList = new List<double>(this.length); 
			
			for (Int32 i=0; i<this.length; i++) 
			{ 
				uint eOffset     = (uint)(i)*offsetMultiplier;
				Int64 eValueNet  = Marshal.ReadInt64(this.elements, (int)eOffset);
				// The 64 raw bits are reinterpreted as a double; no numeric conversion takes
				// place.
				double eValue    = System.BitConverter.ToDouble(BitConverter.GetBytes(eValueNet),0);
				managedList.Add(Convert.toCS_Double(eValue));
			}
			return managedList;
		}
	};
	

	[StructLayout(LayoutKind.Sequential)]
	public struct Bool_Array
	{
		private UInt32 __CAPI_REFCOUNT;
		private IntPtr __CAPI_NATIVEREF;
		
		public Int32 length;
		public IntPtr elements;
		
		public static List<bool> Factory (System.IntPtr cobj)
		{
			Bool_Array obj = (Bool_Array)Marshal.PtrToStructure(cobj, typeof(Bool_Array));
			return obj.toList();
		}
		
		//
		//  toList
		//
		//  The logic for transforming an Array structure into a managed generic list
		//  containing the same values as the original array
		//
		List<bool> toList()
		{		
			// One byte per element, so element i is read at offset i.
			uint offsetMultiplier = 1; // 1 byte per bool on i386/ARMv7
		
			if (0 >= this.length || System.IntPtr.Zero == this.elements)
				return new List<bool>();
		
			List<bool> managedList = new List<bool>(this.length); 
			
			for (Int32 i=0; i<this.length; i++) 
			{ 
				uint eOffset       = (uint)(i)*offsetMultiplier;
				// The byte is widened to two bytes. On a little-endian device byte 0 holds the
				// value read, so any nonzero byte becomes true.
				bool eValue        = System.BitConverter.ToBoolean(BitConverter.GetBytes((Int16)Marshal.ReadByte(this.elements, (int)eOffset)),0);
				managedList.Add(Convert.toCS_Bool(eValue));
			}
			return managedList;
		}
	};

	#endregion Container types


} // namespace Ixdalor
