using System;
using UnityEngine;

/// <summary>
/// Two transforms, e.g. waypoints that must not be walked between.
/// </summary>
[Serializable]
public class TransformPair
{
	public Transform m_Transform1;
	public Transform m_Transform2;
}
