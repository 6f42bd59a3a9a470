using UnityEngine;

/// <summary>
/// The in-game tutorial; m_IsShowingTutorial is set while a tutorial overlay is up.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	public static bool m_IsShowingTutorial = false;
}
