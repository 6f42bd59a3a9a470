/*
 * On release, slows every UnitCreep inside the sphere at once and again once per tick interval for
 * the duration, then destroys the item.
 */
using UnityEngine;
using System.Collections;

public class DurationAOECreepSlowItem : AreaOfEffectItem 
{
	public float m_Duration = 5;
	public float m_TickInterval = 1;
	public float m_SlowAmount = 0.5f;

	private Slow m_Slow = null;

	protected override void ActivateAbility (Vector3 abilityCenter)
	{
		m_Slow = new Slow();
		// Each slow lasts two tick intervals, so it is still active when the next tick reapplies
		// it.
		m_Slow.duration = m_TickInterval * 2;
		m_Slow.slowFactor = Mathf.Clamp01(m_SlowAmount);
		
		DoSlowTick(m_Slow, abilityCenter, m_AreaOfEffectSize);
		
		StartCoroutine(SlowOverTime(m_Duration, m_TickInterval, m_Slow, abilityCenter, m_AreaOfEffectSize));
	}

	private IEnumerator SlowOverTime(float a_Duration, float a_TickInterval, Slow a_Slow, Vector3 a_SphereCenter, float a_SphereSize)
	{
        float timeElapsed = 0; 
        float lastTickTime = 0;  
		// With a duration of 5 and an interval of 1 the loop runs while elapsed time is below 5.5,
		// ticking once elapsed time passes 1, 2, 3, 4 and 5, six ticks counting the first; the
		// half-interval margin lets the last tick fire despite frame-time drift.
		while(timeElapsed < a_Duration + (m_TickInterval / 2))
        {
            if (timeElapsed - lastTickTime >= a_TickInterval)
            {
                DoSlowTick(a_Slow, a_SphereCenter, a_SphereSize);
                // Advancing by the interval, not to the current time, keeps ticks on a fixed
                // schedule.
                lastTickTime += a_TickInterval;
            }

            timeElapsed += scrTimeKeeper.Instance.f_deltaTime;

			yield return null;
		}
		
		DeleteItemNow();
	}

	private void DoSlowTick(Slow a_Slow, Vector3 a_SphereCenter, float a_SphereSize)
	{
		Collider[] colliders = Physics.OverlapSphere(a_SphereCenter, a_SphereSize);
		
		foreach(Collider collider in colliders)
		{
			UnitCreep creep = collider.GetComponent<UnitCreep>();
			
			if(creep != null)
			{
				creep.ApplySlow(a_Slow);
			}
		}
	}

	/// <summary>
	/// Skips the base destroy, so the GameObject and its coroutine survive the end of the drag;
	/// DeleteItemNow destroys it later.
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
