using UnityEngine;

/// <summary>
/// Holds no behaviour; it only exists as a component type.
/// </summary>
public class HotSeatMatch : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
