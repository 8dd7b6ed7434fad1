/*
 * When the player collides with a special item, plays the pickup sound and adds one to the run
 * statistic tied to that item's id. The id comes from the SpecialItemBehaviour on the same object,
 * which is cached in Awake. It is mapped case by case to a RunnerStats type, and that type's stat
 * name is then looked up.
 */
using UnityEngine;

public class SpecialItemCollisionEffect : CollisionEffect
{
	private SpecialItemBehaviour itemBehaviour;

	private void Awake()
	{
		itemBehaviour = base.gameObject.GetComponent<SpecialItemBehaviour>();
	}

	public override void DoEffect(PlayerComponent player)
	{
		Jukebox.PlaySFX("sfx_special_mission_icon");
		IncrementStats();
	}

	private void IncrementStats()
	{
		string statName = GetStatName();
		// Receives null when the id has no mapped stat.
		StatHandler.IncrementStat(statName, 1);
	}

	private string GetStatName()
	{
		RunnerStats.RunnerStatType statType;
		// The purple ids 303, 313, 323 and 333, and any other id not listed, fall to the default
		// case.
		switch (itemBehaviour.GetId())
		{
		case "300":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemEggBlue;
			break;
		case "301":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemEggRed;
			break;
		case "302":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemEggGreen;
			break;
		case "310":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemMushroomBlue;
			break;
		case "311":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemMushroomRed;
			break;
		case "312":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemMushroomGreen;
			break;
		case "320":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemCrystalBlue;
			break;
		case "321":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemCrystalRed;
			break;
		case "322":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemCrystalGreen;
			break;
		case "330":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemCauldronBlue;
			break;
		case "331":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemCauldronRed;
			break;
		case "332":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemCauldronGreen;
			break;
		case "342":
			statType = RunnerStats.RunnerStatType.RunnerStatSpecialItemTrapIcon;
			break;
		default:
			Debug.LogWarning("UNKNOWN STAT TYPE: " + itemBehaviour.GetId());
			return null;
		}
		return RunnerStats.GetStatName(statType);
	}
}
