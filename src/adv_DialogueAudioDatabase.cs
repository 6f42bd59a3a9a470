using UnityEngine;

/* DIALOGUE AUDIO DATABASE holds the voice clips of the trees on its object, found by name. */
[AddComponentMenu("Adventure Framework/Dialogue/Dialogue Audio Database")]
public class adv_DialogueAudioDatabase : MonoBehaviour
{
	public AudioClip[] m_Sounds = new AudioClip[0];

	public AudioClip GetSound(string a_Name)
	{
		foreach(AudioClip t_Sound in m_Sounds)
		{
			if(t_Sound != null && t_Sound.name == a_Name)
			{
				return t_Sound;
			}
		}
		return null;
	}
}
