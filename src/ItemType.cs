/// <summary>
/// Saves hold these as ints, so the order stays fixed.
/// </summary>
public enum ItemType
{
	HoneyPot,
	FireWall,
	HailStorm,
	SuperBless,
	SuperHaste,
	PotOfGold
}
