/*
 * Exposes the cutscene manager to the dialogue node system. It publishes name lists for variables,
 * methods and actions, with type tags matched to them by index. At play time it binds each name to
 * an adv_CutsceneManager method through the base class's delegate tables.
 */
using UnityEngine;

public class adv_CutsceneDialogueInterface : adv_DialogueNodeInterface 
{
    public static adv_CutsceneDialogueInterface m_CutsceneInterface;

    string[] _AvailableVariables = {"Is Playing", "Cutscene Count"};
    string[] _VariableTypes = {"BOOL", "INT"};
    string[] _AvailableMethods = {"CanPlayCutscene"};
    string[] _MethodReturnTypes = {"BOOL"};
    string[] _Actions = {"StartCutscene"};

    public adv_CutsceneDialogueInterface()
    {
        m_AvailableVariables = _AvailableVariables;
        m_VariableTypes = _VariableTypes;
        m_AvailableMethods = _AvailableMethods;
        m_MethodReturnTypes = _MethodReturnTypes;
        m_ActionList = _Actions;

        m_CutsceneInterface = this;

        // Outside play mode only the name lists are set and nothing is bound.
        if(Application.isPlaying)
        {
            m_InterfaceObject = adv_CutsceneManager.m_CutsceneManager;

            PopulateFunctions();
        }
    }

    protected override void PopulateFunctions()
    {
        base.PopulateFunctions();

        if(m_CutsceneInterface != null)
        {
            adv_CutsceneManager manager = (adv_CutsceneManager)m_InterfaceObject;
            
            // The lookup keys are the same strings as in the name arrays, so renaming an entry
            // there also renames the key nodes use.
            m_Actions.Add(_Actions[0], manager.StartCutscene);

            m_BoolFunctions.Add(_AvailableVariables[0], manager.IsPlaying);
            m_IntFunctions.Add(_AvailableVariables[1], manager.GetCutsceneNumber);

            m_BoolFunctions.Add(_AvailableMethods[0], manager.CanPlayCutscene);

            m_Populated = true;
        }
        else
        {
            jalvibexDebug.LogError("Population failed! InterfaceObject is null!");

            m_Populated = false;
        }
    }
}
