/// <summary>
/// Saves hold these as ints, so the values stay fixed; COUNT is last and stands for no tower.
/// </summary>
public enum SiegecraftTowerType
{
	Wall,
	Catapult,
	COUNT
}
