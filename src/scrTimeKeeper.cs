using UnityEngine;

/// <summary>
/// Frame times for the game's scripts: f_deltaTime follows the game's time scale, the real ones do not
/// (and so run on while the game is paused).
/// </summary>
public class scrTimeKeeper
{
	private static scrTimeKeeper m_Instance;

	public static scrTimeKeeper Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new scrTimeKeeper();
			}
			return m_Instance;
		}
	}

	public float f_deltaTime { get { return Time.deltaTime; } }
	public float f_realDeltaTime { get { return Time.unscaledDeltaTime; } }
	public float f_realDeltaTimeWithPause { get { return Time.unscaledDeltaTime; } }
}
