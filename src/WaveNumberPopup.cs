/*
 * Shows a wave number popup and hides it on the next left click or tap, announcing each through
 * static events.
 */
using UnityEngine;

public class WaveNumberPopup : MonoBehaviour
{
    public I18nUILabelPrefixSuffix m_WaveNumberLabel;

    public static event System.Action OnWavePopupShown;
    public static event System.Action OnWavePopupHidden;
    private static void OnWavePopupShownEvent () { if (OnWavePopupShown != null) { OnWavePopupShown(); } }
    private static void OnWavePopupHiddenEvent () { if (OnWavePopupHidden != null) { OnWavePopupHidden(); } }
    
    public void Show (int a_WaveNumber, int a_MaxWaves)
    {
        // Wave numbers arrive zero-based, so wave 0 is shown as 1.
        m_WaveNumberLabel.IntValue = a_WaveNumber + 1;
        
        gameObject.SetActive(true);
        
        OnWavePopupShownEvent();
    }
    
    public void Hide ()
    {
        gameObject.SetActive(false);
        
        OnWavePopupHiddenEvent();
    }
    
    private void Update ()
    {
        // Update only runs while the popup is active, so any press after Show hides it and raises
        // OnWavePopupHidden.
        if (Input.GetMouseButtonDown(0))
        {
            Hide();
        }
    }
}
