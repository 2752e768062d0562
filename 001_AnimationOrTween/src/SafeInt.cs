/*
 * Stores an int plus a random offset, redrawn on each set, and subtracts that offset on read.
 */
using UnityEngine;

public struct SafeInt {
	
	int safeValue;
	int safeOffset;
	
	public int SafeValue
	{
		get { return safeValue-safeOffset; }
		set 
		{
			safeOffset = Random.Range(1, 10000);
			safeValue = value + safeOffset;
		}
	}
}
