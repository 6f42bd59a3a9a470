/*
 * Shows a pulsing mine cart that waits to be tapped, then plays a gold burst and reports back to
 * its zone. Show resets the flags and the scale, then activates the object, and until a press
 * comes Update grows and shrinks the cart. A press or FinishImmediately hides the tap prompt and
 * starts the burst. Once the particle system stops, Update calls JustFinishedGoldBurst, which
 * tells the zone and deactivates the object.
 */
using UnityEngine;

public class GoldCollectionDisplay : MonoBehaviour
{
	public bool HasBeenPressed
	{
		get
		{
			// True when the display is inactive, bursting or finished, so only an active display
			// still waiting for a tap gives false.
			return !gameObject.activeSelf || m_IsPlayingGoldBurst || m_FinishedGoldBurst;
		}
	}

	public ParticleSystem m_GoldBurstParticleSystem;

	public GameObject m_MineCartParent;
	public GameObject m_RequiresTappingParent;

	public Collider m_Collider;

	public float m_PulseSize = 2.0f;
	public float m_PulseDuration = 1.0f;
	private float m_PulseTimeElapsed;

	[HideInInspector]
	public MultiplayerZone m_MultiplayerZone;

	private bool m_IsPlayingGoldBurst = false;
	private bool m_FinishedGoldBurst = false;

	public void Show()
	{
		m_IsPlayingGoldBurst = false;
		m_FinishedGoldBurst = false;

		m_RequiresTappingParent.SetActive(true);

		m_PulseTimeElapsed = 0.0f;

		SetScale(1.0f);

		gameObject.SetActive(true);
	}

	// apply uniform scale
	void SetScale(float a_Scale)
	{
		m_MineCartParent.transform.localScale = new Vector3(a_Scale, a_Scale, a_Scale);
	}

	void OnPress(bool a_IsPressed)
	{
		if (a_IsPressed)
		{
			FireOffParticleEffect();
		}
	}

	public void FireOffParticleEffect()
	{
		// This guard makes repeat presses during a burst do nothing.
		if (!m_IsPlayingGoldBurst)
		{
			// turn off the interaction particle parent
			m_RequiresTappingParent.SetActive(false);

			// scale back to 1
			SetScale(1.0f);

			m_IsPlayingGoldBurst = true;
			m_GoldBurstParticleSystem.Play();
		}
	}

	void Update()
	{
		if (!m_FinishedGoldBurst)
		{
			if (m_IsPlayingGoldBurst)
			{
				if (!m_GoldBurstParticleSystem.isPlaying)
				{
					JustFinishedGoldBurst();
				}
			}
			else
			{
				// PingPong of twice the elapsed fraction over 1 means scale runs 1 to the pulse size
				// and back once per pulse duration; with size 2 and duration 1, at 0.25s the scale is
				// 1.5.
				m_PulseTimeElapsed += scrTimeKeeper.Instance.f_deltaTime;

				float normalizedTimeElapsed = m_PulseTimeElapsed / m_PulseDuration;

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
			FireOffParticleEffect();
			// Starts the burst if needed and then ends it in the same call, so the zone is told at
			// once instead of on a later Update.
			JustFinishedGoldBurst();
		}
	}

	void JustFinishedGoldBurst()
	{
		m_GoldBurstParticleSystem.Stop();

		m_FinishedGoldBurst = true;

		m_MultiplayerZone.OnGoldBurstFinished(this);

		gameObject.SetActive(false);
	}
}
