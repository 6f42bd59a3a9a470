using UnityEngine;

/* SECTION NPC picks a dialogue tree for the current section of gameplay, falling back to the base NPC dialogue. */
[AddComponentMenu("Adventure Framework/World Objects/NPC")]
public class adv_NonPlayerCharacter_Section : adv_NonPlayerCharacter
{
	public adv_DialogueTree[]				m_DialogueTrees;

	/* STARTUP */
	protected override void Start()
	{
		base.Start();
	}

	public override void Talk ()
	{
		// get correct part of tree
		int index = 0; /* THIS IS THE CURRENT SECTION OF GAMEPLAY */

		// use the correct
		if(index < m_DialogueTrees.Length && m_DialogueTrees[index] != null)
		{
			// This path does not null-check the manager, unlike base.Talk.
			if (!adv_DialogueManager.m_DialogueManager.m_InDialogue)
			{
				adv_DialogueManager.m_DialogueManager.StartDialogue(m_DialogueTrees[index]);
			}
			else
			{
				adv_DialogueManager.m_DialogueManager.Continue();
			}			
		}			
		// if we don't have multiple dialog trees, default to the base one.
		else
		{
			base.Talk();
		}
	}
}
