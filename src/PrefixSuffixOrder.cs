/// <summary>
/// Each of the six orders of a centre, a prefix and a suffix.
/// </summary>
public enum PrefixSuffixOrder
{
	CentrePrefixSuffix,
	CentreSuffixPrefix,
	PrefixCentreSuffix,
	PrefixSuffixCentre,
	SuffixCentrePrefix,
	SuffixPrefixCentre
}
