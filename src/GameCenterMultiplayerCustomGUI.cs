using UnityEngine;

/// <summary>
/// The multiplayer overlay on the level map; the map does not scroll while m_GUIParent is shown.
/// </summary>
public class GameCenterMultiplayerCustomGUI : MonoBehaviour
{
	public GameObject m_GUIParent;
}
