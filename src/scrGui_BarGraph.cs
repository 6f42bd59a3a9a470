using UnityEngine;

/// <summary>
/// A progress bar: the bar's x scale is m_BarLength times how far CurrValue is from rangeMin to rangeMax.
/// </summary>
public class scrGui_BarGraph : MonoBehaviour
{
	public Transform m_Bar;
	public float m_BarLength = 1;
	public float rangeMin = 0;
	public float rangeMax = 1;

	private float m_CurrValue;

	public float CurrValue
	{
		get { return m_CurrValue; }
		set
		{
			m_CurrValue = value;
			float l_Fraction = (rangeMax > rangeMin) ? Mathf.Clamp01((value - rangeMin) / (rangeMax - rangeMin)) : 1;
			Vector3 l_Scale = m_Bar.localScale;
			l_Scale.x = l_Fraction * m_BarLength;
			m_Bar.localScale = l_Scale;
		}
	}
}
