/*
 * Shows a pulsing knight that waits to be tapped, then floats a "+N" count label upward while
 * fading it, and finally reports back to its zone. Show resets both timers, the scale and the
 * label's text, position and alpha, then activates the object. Until a press comes, Update pulses
 * the knight. After a press, Update drives the label float and finishes once its duration has
 * passed, telling the zone and deactivating the object.
 */
using UnityEngine;

public class KnightTrainedCollectionDisplay : MonoBehaviour
{
	public bool HasBeenPressed
	{
		get
		{
			return !gameObject.activeSelf || m_IsPlayingKnightEffect || m_FinishedKnightEffect;
		}
	}

	public UILabel m_KnightCountLabel;

	public GameObject m_KnightParent;
	public GameObject m_RequiresTappingParent;

	public float m_PulseSize = 2.0f;
	public float m_PulseDuration = 1.0f;
	private float m_PulseTimeElapsed;

	public float m_TextFloatHeight = 150.0f;
	public float m_TextFloatDuration = 1.0f;
	private float m_TextFloatTimeElapsed;
	private Vector3 m_CountLabelStartPosition;

	[HideInInspector]
	public MultiplayerZone m_MultiplayerZone;

	bool m_IsPlayingKnightEffect = false;
	bool m_FinishedKnightEffect = false;

	void Awake()
	{
		// The label's start position is recorded once here so that every Show can put the label
		// back after a float.
		m_CountLabelStartPosition = m_KnightCountLabel.transform.localPosition;
		m_KnightCountLabel.alpha = 0.0f;
	}

	public void Show(int a_NumKnightsToAdd)
	{
		m_IsPlayingKnightEffect = false;
		m_FinishedKnightEffect = false;

		m_RequiresTappingParent.SetActive(true);

		m_PulseTimeElapsed = 0.0f;
		m_TextFloatTimeElapsed = 0.0f;

		SetScale(1.0f);

		// For example, Show(3) gives the label "+3".
		m_KnightCountLabel.text = "+" + a_NumKnightsToAdd.ToString();
		m_KnightCountLabel.transform.localPosition = m_CountLabelStartPosition;
		m_KnightCountLabel.alpha = 0.0f;

		gameObject.SetActive(true);
	}

	// apply uniform scale
	void SetScale(float a_Scale)
	{
		m_KnightParent.transform.localScale = new Vector3(a_Scale, a_Scale, a_Scale);
	}

	void OnPress(bool a_IsPressed)
	{
		if (a_IsPressed)
		{
			FireOffKnightEffect();
		}
	}

	public void FireOffKnightEffect()
	{
		if (!m_IsPlayingKnightEffect)
		{
			// turn off the interaction particle parent
			m_RequiresTappingParent.SetActive(false);

			m_IsPlayingKnightEffect = true;
			// The label becomes fully visible on press, and Update then fades it out.
			m_KnightCountLabel.alpha = 1.0f;
		}
	}

	void Update()
	{
		if (!m_FinishedKnightEffect)
		{
			if (m_IsPlayingKnightEffect)
			{
				// knight in the sky effect

				m_TextFloatTimeElapsed += scrTimeKeeper.Instance.f_deltaTime;

				// With height 150 and duration 1, at 0.5 s the label sits 75 units above its start
				// with alpha 0.5.
				float normalizedTimeElapsed = m_TextFloatTimeElapsed / m_TextFloatDuration;

				Vector3 endFloatPosition = new Vector3(m_CountLabelStartPosition.x, m_CountLabelStartPosition.y + m_TextFloatHeight, m_CountLabelStartPosition.z);

				Vector3 newFloatPosition = Vector3.Lerp(m_CountLabelStartPosition, endFloatPosition, normalizedTimeElapsed);

				m_KnightCountLabel.transform.localPosition = newFloatPosition;

				m_KnightCountLabel.alpha = 1.0f - normalizedTimeElapsed;

				if (m_TextFloatTimeElapsed > m_TextFloatDuration)
				{
					// Alpha is forced to 0 because on this last frame the ratio is above 1, so 1
					// minus it has already gone below 0.
					m_KnightCountLabel.alpha = 0.0f;
					JustFinishedKnightEffect();
				}
			}
			else
			{
				// knight button pulse effect

				m_PulseTimeElapsed += scrTimeKeeper.Instance.f_deltaTime;

				float normalizedTimeElapsed = m_PulseTimeElapsed / m_PulseDuration;

				// This is the same pulse as the gold display: the scale runs from 1 to m_PulseSize
				// and back once every m_PulseDuration.
				float lerpValue = Mathf.PingPong(normalizedTimeElapsed * 2.0f, 1.0f);

				float newPulseScale = Mathf.Lerp(1.0f, m_PulseSize, lerpValue);

				SetScale(newPulseScale);
			}
		}
	}

	public void FinishImmediately()
	{
		if (gameObject.activeSelf)
		{
			FireOffKnightEffect();
			JustFinishedKnightEffect();
		}
	}

	void JustFinishedKnightEffect()
	{
		m_FinishedKnightEffect = true;

		m_MultiplayerZone.OnKnightEffectFinished(this);

		gameObject.SetActive(false);
	}
}
