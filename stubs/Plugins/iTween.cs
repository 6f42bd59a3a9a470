// Stand-in for the iTween animation library: PunchScale only, as the game calls it. The object's scale
// shakes by the amount, dying away over the time, and ends at its starting scale.
using UnityEngine;

public class iTween : MonoBehaviour
{
	private Vector3 m_StartScale;
	private Vector3 m_Amount;
	private float m_Time;
	private float m_Elapsed;
	private bool m_IgnoreTimeScale;

	public static void PunchScale(GameObject a_Target, Vector3 a_Amount, float a_Time, bool a_IgnoreTimeScale)
	{
		iTween l_Tween = a_Target.GetComponent<iTween>();
		if (l_Tween == null)
		{
			l_Tween = a_Target.AddComponent<iTween>();
			l_Tween.m_StartScale = a_Target.transform.localScale;
		}
		l_Tween.m_Amount = a_Amount;
		l_Tween.m_Time = a_Time;
		l_Tween.m_Elapsed = 0f;
		l_Tween.m_IgnoreTimeScale = a_IgnoreTimeScale;
	}

	private void Update()
	{
		m_Elapsed += m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float l_T = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
		transform.localScale = m_StartScale + m_Amount * (Mathf.Sin(l_T * Mathf.PI * 4f) * (1f - l_T));
		if (l_T >= 1f)
		{
			transform.localScale = m_StartScale;
			Destroy(this);
		}
	}
}
