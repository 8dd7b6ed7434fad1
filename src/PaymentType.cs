/// <summary>
/// How a shop or gacha row is paid (its payment_type column): real money, diamonds, gold.
/// </summary>
public enum PaymentType
{
	PT_REAL_MONEY,
	PT_GOLD_DIA,
	PT_GOLD
}
