// Stand-in for the Ixdalor SDK: the plain data types its calls hand over (statuses, error, user, bank item, transaction, native string).
using System;
using System.Runtime.InteropServices;

namespace Ixdalor
{
	public enum SimpleAPIStatus
	{
		SimpleAPIStatusSuccess,
		SimpleAPIStatusError
	}

	public enum CancelableAPIStatus
	{
		CancelableAPIStatusSuccess,
		CancelableAPIStatusError,
		CancelableAPIStatusCancel
	}

	public class Error
	{
		public int code;
		public string description;

		public Error()
		{
		}

		public Error(int code, string description)
		{
			this.code = code;
			this.description = description;
		}
	}

	// grade: 1 guest, 2 registered (platform or Facebook account).
	public class User
	{
		public string id;
		public string nickname;
		public int grade;
	}

	// A bank (ASC) item: price is the premium currency it gives, originPrice what it costs.
	public class ItemData
	{
		public string itemId;
		public string name;
		public double price;
		public double originPrice;
		public string originPriceLabel;
	}

	public class Transaction
	{
		public string transactionId;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CString
	{
		private UInt32 __CAPI_REFCOUNT;
		private IntPtr __CAPI_NATIVEREF;

		public IntPtr c_str;
		public IntPtr thisObj;
	}
}
