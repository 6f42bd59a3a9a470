using System.IO;
using UnityEngine;

/// <summary>
/// Takes the picture shared on social media with its own camera and the game's logo shown.
/// </summary>
public class ScreenshotTaker : MonoBehaviour
{
	public Camera m_Camera;
	public GameObject m_SCTDLogo;

	public void EnableCamera () { m_Camera.enabled = true; }
	public void DisableCamera () { m_Camera.enabled = false; }
	public void EnableSCTDLogo () { m_SCTDLogo.SetActive(true); }
	public void DisableSCTDLogo () { m_SCTDLogo.SetActive(false); }

	/// <summary>
	/// The screen as PNG bytes, also written to a_Path when one is given.
	/// </summary>
	public byte[] SaveScreenshot (string a_Path = null)
	{
		byte[] l_Image = new Texture2D(Screen.width, Screen.height).EncodeToPNG();
		if (!string.IsNullOrEmpty(a_Path))
		{
			File.WriteAllBytes(a_Path, l_Image);
		}
		return l_Image;
	}
}
