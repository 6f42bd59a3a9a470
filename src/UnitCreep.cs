using UnityEngine;

/// <summary>
/// An enemy: it walks its path, takes damage and slows, and when its health runs out it dies and pays
/// its reward. One that reaches the path's end costs a life instead.
/// </summary>
public class UnitCreep : Unit
{
	public float m_FullHealth = 10;
	public float m_MoveSpeed = 3;
	public int[] m_Reward = new int[] { 1 };
	public string m_GooglePlayGamesAchievementID;
	// Handed on by the spawn manager.
	[HideInInspector]
	public Transform[] m_Path;

	private float m_Health;
	private bool m_Dead = false;
	private Slow m_Slow;
	private float m_SlowEndTime;
	private int m_NextWaypoint = 1;

	private void Awake ()
	{
		m_Health = m_FullHealth;
	}

	private void Update ()
	{
		if (m_Dead || m_Path == null)
		{
			return;
		}
		if (m_NextWaypoint >= m_Path.Length)
		{
			m_Dead = true;
			GameControl.PlayerLoseLife(1);
			Destroy(gameObject);
			return;
		}
		Vector3 l_Waypoint = m_Path[m_NextWaypoint].position;
		transform.position = Vector3.MoveTowards(transform.position, l_Waypoint, MoveSpeed * Time.deltaTime);
		if (transform.position == l_Waypoint)
		{
			m_NextWaypoint++;
		}
	}

	public float Health
	{
		get { return m_Health; }
	}

	/// <summary>
	/// The move speed with the slow on it taken away.
	/// </summary>
	public float MoveSpeed
	{
		get
		{
			if (m_Slow != null && Time.time < m_SlowEndTime)
			{
				return m_MoveSpeed * (1 - m_Slow.slowFactor);
			}
			return m_MoveSpeed;
		}
	}

	public void ApplyDamage (float a_Damage, int a_DamageType)
	{
		if (m_Dead)
		{
			return;
		}
		m_Health -= a_Damage;
		if (m_Health <= 0)
		{
			m_Dead = true;
			GameControl.GainResource(m_Reward);
			OnDeadEvent(this);
			Destroy(gameObject);
		}
	}

	public void ApplySlow (Slow a_Slow)
	{
		m_Slow = a_Slow;
		m_SlowEndTime = Time.time + a_Slow.duration;
	}
}
