/*
 * Keeps named float stats and notifies subscribers on every set or increment. Every static method
 * goes through the instance assigned in Awake, so a StatHandler must have woken before any call. A
 * stat is matched by its name's hash code, and looking up an unknown name creates that stat at 0.
 * Subscribing before a value exists therefore works, and the subscription stays on that StatInfo.
 */
using UnityEngine;

using System.Collections.Generic;

public class StatHandler : MonoBehaviour
{
	public delegate void StatChangedEventHandler(StatInfo stat);

	[System.Serializable]
	public class StatInfo
	{
		public string Name;
		public int HashCode;
		public float Value;

		public event StatChangedEventHandler StatChangedDelegate;
		public void StatChanged()
		{
			if( StatChangedDelegate != null )
			{
				// Passes the StatInfo itself, so handlers read the new Value from it.
				StatChangedDelegate( this );
			}
		}
	}

	private enum StatAdjustType
	{
		None,
		StatSet,
		StatIncrement
	}

	[SerializeField]
	private List<StatInfo> statList;

	
	static StatHandler instance = null;
	private void Awake()
	{
		instance = this;
		statList = new List<StatInfo>();
	}

	static StatInfo GetStat(string name)
	{
		int count = instance.statList.Count;
		int hash = name.GetHashCode();
		for(int i = 0; i < count; i++)
		{
			if(instance.statList[i].HashCode == hash)
			{
				return instance.statList[i];
			}
		}

		// Missing stats are created here, so every lookup of a non-null name yields a StatInfo.
		return CreateStatToTrack(name, 0);
	}

	static StatInfo CreateStatToTrack(string name, int initialValue)
	{
		StatInfo stat = new StatInfo();
		stat.Name = name;
		stat.HashCode = name.GetHashCode();
		stat.Value = initialValue;
		instance.statList.Add(stat);
		return stat;
	}

	public static void SubscribeToChanged(string statName, StatHandler.StatChangedEventHandler statChangedDelegate)
	{
		StatInfo statInfo = GetStat(statName);
		if(statInfo != null)
		{
			statInfo.StatChangedDelegate += statChangedDelegate;
		}
	}

	public static void UnsubscribeFromChanged(string statName,StatHandler.StatChangedEventHandler statChangedDelegate)
	{
		StatInfo statInfo = GetStat(statName);
		if(statInfo != null)
		{
			statInfo.StatChangedDelegate -= statChangedDelegate;
		}
	}

	public static void IncrementStat(string name, int incValue)
	{
		IncrementStat(name, (float)incValue);
	}

	public static void IncrementStat(string name, float incValue)
	{
		AdjustStat(name, incValue, StatAdjustType.StatIncrement);
	}

	public static void SetStat(string name, float setValue)
	{
		AdjustStat(name, setValue, StatAdjustType.StatSet);
	}

	private static void AdjustStat(string name, float adjustValue, StatAdjustType statAdjust)
	{
		StatInfo statInfo = GetStat(name);

		if(statInfo != null)
		{
			if (statAdjust == StatAdjustType.StatIncrement)
			{
				statInfo.Value += adjustValue;
			}
			else
			{
				statInfo.Value = adjustValue;
			}
	
			// Raised after every adjustment, even when the value stays the same, e.g. setting 5 on
			// a stat already at 5.
			statInfo.StatChanged();
		}
	}

	/// <summary>
	/// Unknown names read as 0.
	/// </summary>
	static public float GetStatValue(string name)
	{
		StatInfo statInfo = GetStat(name);

		if(statInfo == null)
		{
			statInfo = CreateStatToTrack(name, 0);
		}

		return statInfo.Value;	
	}
}
