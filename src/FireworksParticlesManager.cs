using UnityEngine;

/// <summary>
/// The fireworks of a level-up.
/// </summary>
public class FireworksParticlesManager : MonoBehaviour
{
	public ParticleSystem[] m_Fireworks = new ParticleSystem[0];

	public void StartSpawning ()
	{
		foreach (ParticleSystem l_Firework in m_Fireworks)
		{
			l_Firework.Play();
		}
	}
}
