/// <summary>
/// Creature row: ability, faction and rarity key, with coin bonus and score multiplier as floats.
/// </summary>
public class CreatureDataModel : LocalizedDataModel
{
	public int abilityId, abilityPoints, abilityValue, assetBundleId, baseType, displayOrder, faction;
	public int initialAbilityPoints, level;
	public float flyingCoinBonus, scoreMultiplier;
	public string keyRarity;
}
