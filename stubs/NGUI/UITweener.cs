// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenRotation, TweenColor, TweenAlpha):
// Play moves the value from `from` to `to` over the duration, then raises onFinished.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener a_Tween);

	public OnFinished onFinished;
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	private float m_Factor;
	private float m_Direction = 1f;

	public float tweenFactor { get { return m_Factor; } }

	public void Play(bool a_Forward)
	{
		m_Direction = a_Forward ? 1f : -1f;
		enabled = true;
	}

	public void Reset()
	{
		m_Factor = m_Direction > 0f ? 0f : 1f;
		Sample(m_Factor);
	}

	private void Update()
	{
		float l_Delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		// The factor moves in a straight line and stops at the end. NGUI's tweens can also shape
		// it with an easing method or an animation curve, and can loop or ping-pong, but this stub
		// does none of that.
		m_Factor = duration > 0f ? Mathf.Clamp01(m_Factor + m_Direction * l_Delta / duration) : (m_Direction > 0f ? 1f : 0f);
		Sample(m_Factor);
		if ((m_Direction > 0f && m_Factor >= 1f) || (m_Direction < 0f && m_Factor <= 0f))
		{
			enabled = false;
			if (onFinished != null) onFinished(this);
		}
	}

	protected abstract void Sample(float a_Factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void Sample(float a_Factor) { transform.localPosition = Vector3.Lerp(from, to, a_Factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void Sample(float a_Factor) { transform.localScale = Vector3.Lerp(from, to, a_Factor); }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void Sample(float a_Factor) { transform.localEulerAngles = Vector3.Lerp(from, to, a_Factor); }
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Sample(float a_Factor)
	{
		UIWidget l_Widget = GetComponent<UIWidget>();
		if (l_Widget != null) l_Widget.color = Color.Lerp(from, to, a_Factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float a_Factor)
	{
		float l_Alpha = Mathf.Lerp(from, to, a_Factor);
		UIPanel l_Panel = GetComponent<UIPanel>();
		if (l_Panel != null) l_Panel.alpha = l_Alpha;
		else if (GetComponent<UIWidget>() != null) GetComponent<UIWidget>().alpha = l_Alpha;
	}
}
