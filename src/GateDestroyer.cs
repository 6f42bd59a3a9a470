/*
 * Switches a gate between an intact object and a broken one in response to the player's life,
 * through GameControl events subscribed while enabled. Losing the first life of a round explodes
 * the gate with a sound and debris. Reloading a save in which life is already below the round's
 * starting value shows the broken gate without debris.
 */
using UnityEngine;

public class GateDestroyer : MonoBehaviour
{
    public GameObject m_DoorFull;
    public GameObject m_DoorBroken;

    public GameObject[] m_DoorBrokenBits;
    public AudioClip m_DoorBreakSound;
    
    /// <summary>
    /// The gate starts intact with all debris hidden, whatever active states the assigned objects
    /// were saved with.
    /// </summary>
    private void Start ()
    {
        m_DoorFull.SetActive(true);
        m_DoorBroken.SetActive(false);
        foreach (GameObject l_Object in m_DoorBrokenBits)
        {
            l_Object.SetActive(false);
        }
    }

    void OnEnable ()
    {
        GameControl.onLifeE += LifeHandler;
        GameControl.onSaveGameLoadedE += SetupHandler;
    }
 
    void OnDisable ()
    {
        GameControl.onLifeE -= LifeHandler;
        GameControl.onSaveGameLoadedE -= SetupHandler;
    }
    
    public void SetupHandler ()
    {
        if (GameControl.GetPlayerLife() < GameControl.GetRoundStartPlayerLife())
        {
            m_DoorFull.SetActive(false);
            m_DoorBroken.SetActive(true);
            foreach (GameObject l_Object in m_DoorBrokenBits)
            {
                l_Object.SetActive(false);
            }
        }
    }
    
    public void Explode ()
    {
        if (m_DoorBreakSound != null)
        {
            AudioManager.PlaySound(m_DoorBreakSound, transform.position, 1.0f);
        }
    
        m_DoorFull.SetActive(false);
        m_DoorBroken.SetActive(true);
        
        foreach (GameObject l_Object in m_DoorBrokenBits)
        {
            l_Object.SetActive(true);
        }
    }
    
    /// <summary>
    /// Shows the broken gate without sound, and leaves the debris pieces as they were.
    /// </summary>
    public void Open ()
    {
        m_DoorFull.SetActive(false);
        m_DoorBroken.SetActive(true);
    }

    public void LifeHandler ()
    {
        // Fires only on the first life lost in the round: with 20 at round start it explodes at
        // 19, not at 18 or later, and a drop straight from 20 to 18 never triggers it.
        if (GameControl.GetPlayerLife() == (GameControl.GetRoundStartPlayerLife() - 1))
        {
            Explode();
        }
    }
}
