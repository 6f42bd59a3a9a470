using UnityEngine;

/// <summary>
/// The in-game camera; the player may pan it only while s_ControlActive is set.
/// </summary>
public class CameraControl : MonoBehaviour
{
	public static bool s_ControlActive = true;
}
