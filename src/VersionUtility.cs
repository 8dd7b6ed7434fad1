/*
 * Compares dotted numeric versions part by part, returning 1, -1 or 0. Missing trailing parts
 * count as zero, so 1.2 equals 1.2.0; a non-integer part makes int.Parse throw.
 */
using System;
using UnityEngine;

public static class VersionUtility
{
	public static int CompareVersions(string versionA, string versionB)
	{
		string[] versionADigits = versionA.Split('.');
		string[] versionBDigits = versionB.Split('.');

		for (int i = 0; i < Mathf.Max(versionADigits.Length, versionBDigits.Length); i++)
		{
			if(i < versionADigits.Length)
			{
				if(i < versionBDigits.Length)
				{
					int digitA = int.Parse(versionADigits[i]);
					int digitB = int.Parse(versionBDigits[i]);
					// Parts are compared as numbers, not text, so 1.10 is newer than 1.9.
					if(digitA > digitB)
					{
						return 1;
					}
					else if(digitA < digitB)
					{
						return -1;
					}
				}
				else if(int.Parse(versionADigits[i]) != 0)
				{
					return 1;
				}
			}
			else
			{
				if(int.Parse(versionBDigits[i]) != 0)
				{
					return -1;
				}
			}
		}

		return 0;
	}
}
