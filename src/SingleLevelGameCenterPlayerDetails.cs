/*
 * Fills one leaderboard row with a player's name, score and avatar sprite. The data comes from
 * either a Game Center player and score or a Google leaderboard score. Both Initialise overloads
 * store their inputs and then call DoInitialise, which refreshes the display and appends a
 * score-based suffix to the GameObject name. SetNameTextColor lets a caller recolor the name label
 * afterwards.
 */
using Prime31;
using UnityEngine;

public class SingleLevelGameCenterPlayerDetails : MonoBehaviour 
{
    public UISprite m_PlayerImage;
    public UILabel m_PlayerName;
    public UILabel m_PlayerScore;

    private GameCenterPlayer m_Player;
    private GameCenterScore m_Score;
    private GoogleLeaderboardScore m_GoogleScore;

    private bool m_DontChangeName;
    private string m_ForceNameTo;

    public string m_KnightSpriteName = "knight_small";
    public string m_ShamanSpriteName = "shaman_small";
    public float m_ImageSize = 50;

    public void Initialise(GoogleLeaderboardScore a_Score, bool a_DontChangeName = false, string a_ForceNameTo = null)
    {
        m_GoogleScore = a_Score;
        m_DontChangeName = a_DontChangeName;
        m_ForceNameTo = a_ForceNameTo;

        DoInitialise();
    }

    public void Initialise(GameCenterPlayer a_Player, GameCenterScore a_Score, bool a_DontChangeName = false)
    {
        m_Player = a_Player;
        m_Score = a_Score;
        m_DontChangeName = a_DontChangeName;

        DoInitialise();
    }
    
    void DoInitialise()
    {
        UpdateDisplay();
        
        if(m_Score != null)
        {
            // The suffix is long.MaxValue minus the score, so higher scores give smaller numbers.
            // No suffix is added without a Game Center score.
            gameObject.name = gameObject.name + "_" + (long.MaxValue - m_Score.value);
        }
    }

    public void SetNameTextColor(Color c)
    {
        m_PlayerName.color = c;
    }

    void UpdateDisplay()
    {
        if(m_Player != null && m_Score != null)
        {
            // The local player's row shows "Me" and the knight sprite; anyone else's shows their
            // name and the shaman sprite.
            bool isCurrentPlayer = (m_Player.playerId == GameCenterBinding.playerIdentifier());

            // Name precedence: a forced name wins; then "Me" for the local player, unless renaming
            // is turned off; otherwise the display name.
            if(!string.IsNullOrEmpty(m_ForceNameTo))
            {
                m_PlayerName.text = m_ForceNameTo;
            }
            else if(!m_DontChangeName && isCurrentPlayer)
            {
                m_PlayerName.text = I18nManager.GetTranslatedString("Me");
            }
            else
            {
                m_PlayerName.text = m_Player.displayName;
            }

            m_PlayerScore.text = m_Score.formattedValue;

            if(isCurrentPlayer)
            {
                m_PlayerImage.spriteName = m_KnightSpriteName;
            }
            else
            {
                m_PlayerImage.spriteName = m_ShamanSpriteName;
            }

            // Scale is set every time, so the sprite is drawn m_ImageSize units square (50 by
            // default) whichever sprite was chosen.
            m_PlayerImage.transform.localScale = new Vector3(m_ImageSize, m_ImageSize, 1.0f);
        }
    }
}
