/*
 * Declares a three-state result type: success, cancellation or error.
 */
using UnityEngine;

public class IAPManager{
	
	public enum Result {
			Success,
			Cancelled,
			Error
	}
}
