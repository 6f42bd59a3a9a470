/*
 * Tracks whether a realm zone's gold and knight rewards have been collected: Awake hands each
 * attached display a reference back to this zone, and that display's finish callback then sets the
 * matching flag.
 */
using UnityEngine;

/// <summary>
/// A zone on the realm overview, with its gold cart and trained knights prompts.
/// </summary>
public class MultiplayerZone : MonoBehaviour
{
	public GoldCollectionDisplay m_GoldCollectionDisplay;
	public KnightTrainedCollectionDisplay m_KnightTrainedCollectionDisplay;

	public bool m_GoldCollected = false;
	public bool m_KnightsCollected = false;

	/// <summary>
	/// Either display may be left unassigned; only the ones present get the back-reference.
	/// </summary>
	private void Awake ()
	{
		if (m_GoldCollectionDisplay != null)
		{
			m_GoldCollectionDisplay.m_MultiplayerZone = this;
		}
		if (m_KnightTrainedCollectionDisplay != null)
		{
			m_KnightTrainedCollectionDisplay.m_MultiplayerZone = this;
		}
	}

	public void OnGoldBurstFinished (GoldCollectionDisplay a_Display)
	{
		Debug.Log("Gold collected in zone [" + name + "].");
		m_GoldCollected = true;
	}

	public void OnKnightEffectFinished (KnightTrainedCollectionDisplay a_Display)
	{
		Debug.Log("Knights collected in zone [" + name + "].");
		m_KnightsCollected = true;
	}
}
