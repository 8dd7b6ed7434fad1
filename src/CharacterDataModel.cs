/// <summary>
/// Character row: level-up target and cost, score multiplier, and five skill type/value pairs.
/// </summary>
public class CharacterDataModel : LocalizedDataModel
{
	public int assetBundleId, baseType, level, lvlUpCharaId, lvlUpCost, scoreMultiplier;
	public int skill1Type, skill1Value, skill2Type, skill2Value, skill3Type, skill3Value;
	public int skill4Type, skill4Value, skill5Type, skill5Value;
}
