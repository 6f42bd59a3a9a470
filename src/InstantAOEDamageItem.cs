/*
 * On release, applies m_DamageToDeal of m_DamageType once to every UnitCreep whose collider
 * touches the effect sphere.
 */
using UnityEngine;

public class InstantAOEDamageItem : AreaOfEffectItem 
{
	public int m_DamageType;

	public float m_DamageToDeal = 1;

	protected override void ActivateAbility (Vector3 abilityCenter)
	{
		Collider[] colliders = Physics.OverlapSphere(abilityCenter, m_AreaOfEffectSize);

		foreach(Collider collider in colliders)
		{
			UnitCreep creep = collider.GetComponent<UnitCreep>();
			
			if(creep != null)
			{
				creep.ApplyDamage(m_DamageToDeal, m_DamageType);
			}
		}
	}
}
