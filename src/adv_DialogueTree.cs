using UnityEngine;

/* DIALOGUE TREE holds one conversation of its owner: an ordered list of nodes, the root first. */
[AddComponentMenu("Adventure Framework/Dialogue/Dialogue Tree")]
public class adv_DialogueTree : MonoBehaviour
{
	public adv_NonPlayerCharacter m_Owner;
	public string m_Identifier;
	public adv_DialogueNode[] m_Nodes = new adv_DialogueNode[0];

	void Awake()
	{
		foreach(adv_DialogueNode t_Node in m_Nodes)
		{
			t_Node.m_Tree = this;
		}
	}

	/* GET ROOT gives the first node. A talk starts there, so each node shows its line again. */
	public adv_DialogueNode GetRoot()
	{
		foreach(adv_DialogueNode t_Node in m_Nodes)
		{
			t_Node.Reset();
		}
		return GetNode(0);
	}

	/* GET NODE gives the node at an index, or null past either end. */
	public adv_DialogueNode GetNode(int a_Index)
	{
		if(a_Index < 0 || a_Index >= m_Nodes.Length)
		{
			return null;
		}
		return m_Nodes[a_Index];
	}
}
