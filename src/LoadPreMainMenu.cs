using UnityEngine;

/// <summary>
/// 	Helper class to load the pre main menu screen on iOS
/// </summary>
public class LoadPreMainMenu : MonoBehaviour
{
	/// <summary>
	/// 	Start this instance.
	/// </summary>
	private void Start()
	{
		// In scPrePreMainMenu this loads scPreMainMenu; in any other scene the object destroys
		// itself.
		if (JALVIBEXApplication.loadedLevelName == "scPrePreMainMenu") {
			TimingLogger.StartClock("Loading Pre Main Menu");
			JALVIBEXApplication.LoadLevel("scPreMainMenu");
		} else {
			GameObject.Destroy(this.gameObject);
		}
	}
}
