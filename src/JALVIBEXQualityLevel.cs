/// <summary>
/// Graphics tiers, lowest first.
/// </summary>
public enum JALVIBEXQualityLevel
{
	Low,
	Medium,
	High,
	Ultra
}
