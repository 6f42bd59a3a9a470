/*
 * One row in a friend-challenge list. It stores a Game Center player and score, shows the name and
 * formatted score, reports whether its checkbox is ticked, and appends a score-based suffix to its
 * GameObject name.
 */
using Prime31;
using UnityEngine;

public class SingleFriendChallenge : MonoBehaviour 
{

    public UILabel m_PlayerName;
    public UILabel m_PlayerScore;
    public UICheckbox m_Checkbox;

    private GameCenterPlayer m_Player;
    private GameCenterScore m_Score;
    private bool m_DontChangeName;
    
    public GameCenterPlayer Player { get { return m_Player; } }
    
    public void Initialise(GameCenterPlayer a_Player, GameCenterScore a_Score, bool a_HideCheckbox = false)
    {
        m_Player = a_Player;
        m_Score = a_Score;

        if(a_HideCheckbox)
        {
            // A hidden checkbox is also unchecked, so IsChecked reports false for this row.
            m_Checkbox.isChecked = false;
            m_Checkbox.gameObject.SetActive(false);
        }

        UpdateDisplay();
        
        long val = 0;
        if(m_Score != null)
        {
            val = m_Score.value;
        }
        
        // The suffix is long.MaxValue minus the score, so higher scores give smaller numbers. A
        // score of 100 gives 9223372036854775707, and a null score leaves val at 0, giving
        // long.MaxValue.
        gameObject.name = gameObject.name + "_" + (long.MaxValue - val);
    }

    void UpdateDisplay()
    {
        if(m_Player != null)
        {
            m_PlayerName.text = m_Player.displayName;
        }
        m_PlayerScore.text = (m_Score != null) ? m_Score.formattedValue : string.Empty;
    }

    public bool IsChecked { get { return m_Checkbox.isChecked; } }
}
