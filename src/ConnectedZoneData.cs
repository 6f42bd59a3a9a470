/*
 * Links a zone to another zone and to the arrow drawn for it. It can tint every material on the
 * arrow and gives the arrow's centre and two ends.
 */
using UnityEngine;

[System.Serializable]
public class ConnectedZoneData
{
	public MultiplayerZone m_OtherZone;
	public GameObject m_AttackArrow;
	public MeshRenderer m_AttackArrowMeshRenderer;

	public void SetArrowColor(Color c)
	{
		foreach (var mat in m_AttackArrowMeshRenderer.materials)
		{
			mat.color = c;
		}
	}

	const float ARROW_LENGTH = 1.5f;
	
	/// <summary>
	/// The ends lie 1.5 units either side of the centre along the arrow's local right axis. For
	/// example, centre (0,0,0) with right (1,0,0) gives start (1.5,0,0) and end (-1.5,0,0).
	/// </summary>
	public Vector3 ArrowStartPosition { get { return m_AttackArrow.transform.position + m_AttackArrow.transform.right * ARROW_LENGTH; } }
	public Vector3 ArrowEndPosition { get { return GetArrowEndPosition(m_AttackArrow.transform); } }
	public static Vector3 GetArrowEndPosition(Transform a_ArrowTransform) { return a_ArrowTransform.position - a_ArrowTransform.right * ARROW_LENGTH; }
	public Vector3 ArrowMiddlePosition { get { return m_AttackArrow.transform.position; } }
}
