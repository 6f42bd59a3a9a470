using UnityEngine;

//This script should be bound to the scene prefab, NOT any of the GUI in the scene
public class LoadMainMenu3DBit : MonoBehaviour
{
    //A dirty static method of changing whether or not we will load the main menu when we awake
    //(this is important for preventing reloading when we want to load finalize credits and whatnot...)
    public static bool m_DontLoad = false;

    // Use this for initialization
    void Awake ()
    {
        TimingLogger.StopClock("Main Menu Loaded");
        // The additive 3D scene load is skipped once per awake when m_DontLoad is set, and the
        // flag resets so the next awake loads again.
        if (!m_DontLoad)
        {
            JALVIBEXApplication.LoadLevelAdditive("scMainMenu3DBitLow");
        }
        m_DontLoad = false;
    }
}
