/*
 * On release, damages every UnitCreep in the sphere at once and again every tick interval until
 * the duration ends, then destroys the item.
 */
using UnityEngine;
using System.Collections;

public class DurationAOEDamageItem : AreaOfEffectItem 
{
	public int m_DamageType;
	public float m_Duration = 5;
	public float m_TickInterval = 1;
	public float m_TickDamage = 1;

	protected override void ActivateAbility (Vector3 abilityCenter)
	{
		DoDamageTick(m_TickDamage, m_DamageType, abilityCenter, m_AreaOfEffectSize);

		StartCoroutine(DamageOverTime(m_Duration, m_DamageType, m_TickInterval, m_TickDamage, abilityCenter, m_AreaOfEffectSize));
	}

	private IEnumerator DamageOverTime(float a_Duration, int a_DamageType, float a_TickInterval, float a_TickDamage, Vector3 a_SphereCenter, float a_SphereSize)
	{
        float timeElapsed = 0;
        float lastTickTime = 0;
		// For duration 5 and interval 1, ticks fire once elapsed time passes 1, 2, 3, 4 and 5, six
		// ticks counting the one at activation; the half-interval margin keeps the last tick from
		// being lost to frame timing.
		while(timeElapsed < a_Duration + (m_TickInterval / 2))
		{
            if (timeElapsed - lastTickTime >= a_TickInterval)
            {
                DoDamageTick(a_TickDamage, a_DamageType, a_SphereCenter, a_SphereSize);
                // Only one tick fires per frame; a long frame that spans several intervals is
                // caught up over the following frames.
                lastTickTime += a_TickInterval;
            }

            timeElapsed += scrTimeKeeper.Instance.f_deltaTime;

			yield return null;
		}

		DeleteItemNow();
	}

	private void DoDamageTick(float a_Damage, int a_DamageType, Vector3 a_SphereCenter, float a_SphereSize)
	{
		Collider[] colliders = Physics.OverlapSphere(a_SphereCenter, a_SphereSize);
		
		foreach(Collider collider in colliders)
		{
			UnitCreep creep = collider.GetComponent<UnitCreep>();
			
			if(creep != null)
			{
				creep.ApplyDamage(a_Damage, a_DamageType);
			}
		}
	}

	/// <summary>
	/// Leaves the GameObject alive when the drag ends so the damage coroutine keeps running until
	/// DeleteItemNow.
	/// </summary>
	protected override void DestroyItem ()
	{
		GameControl.gameControl.SetDragNDrop(false);
	}

	private void DeleteItemNow()
	{
		m_ItemInUse = false;
		Destroy(this.gameObject);
	}
}
