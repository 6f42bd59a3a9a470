/*
 * While in use for m_Duration seconds, sets the static resource gain multiplier to
 * m_ResourceGainMultiplier, then sets it back to 1 and destroys the item.
 */
using UnityEngine;

public class PotOfGoldItem : BaseItem 
{
	public float m_Duration = 30;

	public int m_ResourceGainMultiplier = 2;

	private float m_TimeElapsed = 0;

	public override void UseItem ()
	{
		base.UseItem ();

		m_TimeElapsed = 0;
		
		GameControl.m_ResourceGainMultiplier = m_ResourceGainMultiplier;
	}

	void Update()
	{
		// Nothing counts down until UseItem marks the item in use.
		if(m_ItemInUse)
		{
			m_TimeElapsed += scrTimeKeeper.Instance.f_realDeltaTimeWithPause;

			if(m_TimeElapsed >= m_Duration)
			{
				DestroyItem();
			}
		}
	}
	
	protected override void DestroyItem ()
	{
		GameControl.m_ResourceGainMultiplier = 1;

		base.DestroyItem();
	}
}
