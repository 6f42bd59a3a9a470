/*
 * Plays random taunt animations on two characters in a loop for as long as the object lives. After
 * a random wait, one character taunts, then after a shorter random gap the other does, each
 * crossfading into a taunt and then queuing its idle clip; the order swaps every round. A missing
 * character is skipped, and the dragon takes the shaman's turn if the shaman is absent.
 */
using UnityEngine;
using System.Collections;

public class MainMenuTauntAnimator : MonoBehaviour
{
    public GameObject m_Shaman;
    public AnimationClip m_ShamanIdle;
    public AnimationClip[] m_ShamanTaunts;

    public GameObject m_Dragon;
    public AnimationClip m_DragonIdle;
    public AnimationClip[] m_DragonTaunts;

    public float m_TauntDelayMin;
    public float m_TauntDelayRange;
    public float m_TauntSeparation;

    /// <summary>
    /// Starts false, so the dragon taunts first in the first round.
    /// </summary>
    bool m_ShamanFirst;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(DoTaunts());
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator DoTaunts()
    {
        while (true)
        {
            // The wait is between m_TauntDelayMin and m_TauntDelayMin plus m_TauntDelayRange
            // seconds.
            yield return new WaitForSeconds(m_TauntDelayMin + Random.value * m_TauntDelayRange);

            if (m_ShamanFirst && m_Shaman != null)
            {
                // Random.value can be exactly 1, giving an index of Length, so it is clamped: with
                // 3 clips, 1.0 gives 3, clamped to 2.
                m_Shaman.GetComponent<Animation>().CrossFade(m_ShamanTaunts[Mathf.Clamp((int)(Random.value * m_ShamanTaunts.Length), 0, m_ShamanTaunts.Length-1)].name);
                m_Shaman.GetComponent<Animation>().CrossFadeQueued(m_ShamanIdle.name);
            }
            else if(m_Dragon != null)
            {
                m_Dragon.GetComponent<Animation>().CrossFade(m_DragonTaunts[Mathf.Clamp((int)(Random.value * m_DragonTaunts.Length), 0, m_DragonTaunts.Length - 1)].name);
                m_Dragon.GetComponent<Animation>().CrossFadeQueued(m_DragonIdle.name);
            }

            // At least one second passes before the second character answers.
            yield return new WaitForSeconds(1.0f + (Random.value * m_TauntSeparation));

            if (!m_ShamanFirst && m_Shaman != null)
            {
                m_Shaman.GetComponent<Animation>().CrossFade(m_ShamanTaunts[Mathf.Clamp((int)(Random.value * m_ShamanTaunts.Length), 0, m_ShamanTaunts.Length - 1)].name);
                m_Shaman.GetComponent<Animation>().CrossFadeQueued(m_ShamanIdle.name);
            }
            else if (m_Dragon != null)
            {
                m_Dragon.GetComponent<Animation>().CrossFade(m_DragonTaunts[Mathf.Clamp((int)(Random.value * m_DragonTaunts.Length), 0, m_DragonTaunts.Length - 1)].name);
                m_Dragon.GetComponent<Animation>().CrossFadeQueued(m_DragonIdle.name);
            }

            // Swapping the flag alternates which character opens the next round.
            m_ShamanFirst = !m_ShamanFirst;
        }
    }
}
