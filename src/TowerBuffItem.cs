/*
 * Applies m_BuffStat to every built tower for m_Duration seconds, including towers finished while
 * it runs, then removes it from all towers and destroys the item.
 */
using UnityEngine;

public class TowerBuffItem : BaseItem 
{
	public BuffStat m_BuffStat;
	public float m_Duration = 30;
	public int m_BuffIDOffset = 1;

	/// <summary>
	/// E.g. an offset of 1 gives ID 2147483646; items whose buffs must not clash need different
	/// offsets.
	/// </summary>
	private int BuffID { get { return int.MaxValue - m_BuffIDOffset; } }

	private float m_TimeElapsed = 0;

	public override void UseItem ()
	{
		base.UseItem();

		m_TimeElapsed = 0;

		m_BuffStat.buffID = BuffID;

		UnitTower.onBuildCompleteE += OnTowerBuilt;

		UnitTower[] builtTowers = GetAllBuiltTowers();

        foreach (UnitTower tower in builtTowers)
        {
            tower.Buff(m_BuffStat);
        }
	}

	private void OnTowerBuilt(UnitTower tower, bool isUpgrade)
	{
        // Clearing any earlier copy under the same ID first means a tower built or upgraded during
        // the effect ends up with this buff applied once.
        tower.UnBuff(BuffID);
		tower.Buff(m_BuffStat);
	}

	void Update()
	{
        if (m_ItemInUse)
        {
            m_TimeElapsed += scrTimeKeeper.Instance.f_realDeltaTimeWithPause;

            if (m_TimeElapsed >= m_Duration)
            {
                DestroyItem();
            }
        }
	}
	
	protected override void DestroyItem ()
	{
		// The static event must be unsubscribed before the object is destroyed, or later builds
		// would still call OnTowerBuilt.
		UnitTower.onBuildCompleteE -= OnTowerBuilt;

        UnitTower[] builtTowers = GetAllBuiltTowers();

        foreach (UnitTower tower in builtTowers)
		{
            tower.UnBuff(BuffID);
		}

		base.DestroyItem();
	}

    public UnitTower[] GetAllBuiltTowers()
    {
        return FindObjectsOfType(typeof(UnitTower)) as UnitTower[];
    }
}
