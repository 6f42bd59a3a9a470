/*
 * Pauses and resumes the game around dialogue through static UInGUI calls, and keeps the static
 * m_IsShowingDialogue flag true while a dialogue pause is active.
 */
using UnityEngine;

public class AdventureFrameworkHelper : MonoBehaviour
{
    public static bool m_IsShowingDialogue = false;

    private void PauseGame()
    {
        UInGUI.PauseGameStatic();
        UInGUI.DoHideInGameMenu();
        UInGUI.ShowGUIBlocker();
        UInGUI.HideBottomItemsAndTowers();

        // Pause buttons are faded only outside a tutorial, and unpause checks the same flag, so
        // fade and unfade stay paired.
        if (!TutorialManager.m_IsShowingTutorial)
        {
            UInGUI.FadePauseButtons();
        }

        m_IsShowingDialogue = true;
    }

    private void UnpauseGame()
    {
        UInGUI.UnpauseGameStatic();
        UInGUI.HideGUIBlocker();
        UInGUI.ShowBottomItemsAndTowers();

        if (!TutorialManager.m_IsShowingTutorial)
        {
            UInGUI.UnFadePauseButtons();
        }

        m_IsShowingDialogue = false;
    }

    private void StartSpawning()
    {
        UInGUI.StartSpawningEnemies();
    }
}
