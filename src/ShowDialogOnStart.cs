using UnityEngine;
using System.Collections;

public class ShowDialogOnStart : MonoBehaviour {
	
	public adv_NonPlayerCharacter m_NonPlayerCharacter;

	// Coroutine Start function, returns IEnumerator
	IEnumerator Start () {
	
		// first yield to an empty "null", telling to wait a frame
		// This is essential so that the dialogue manager can gain a reference to the character
		yield return null;

		// Talk to Character
		if(m_NonPlayerCharacter != null)
		{
			// Does nothing when no character is assigned.
			m_NonPlayerCharacter.Talk();
		}
	}
}
