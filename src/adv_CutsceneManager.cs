/*
 * Cutscene backend for the dialogue interface; every query takes a string argument so it matches
 * the delegate tables it is bound into.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Adventure Framework/Managers/Cutscene Manager")]
public class adv_CutsceneManager : adv_DialogueInterfaceType
{
	public static adv_CutsceneManager m_CutsceneManager;
	Dictionary<string, GameObject> m_Cutscenes;
    bool m_IsPlaying;

	#region Functions
	public void StartCutscene(string a_CutsceneID)
	{
		
	}

    public bool IsPlaying(string a_Str)
    {
        return m_IsPlaying;
    }
	
	public int GetCutsceneNumber(string a_Str)
	{
		return 0;
	}

    public bool CanPlayCutscene(string a_CutsceneID)
    {
        return true;
    }
	#endregion
}
