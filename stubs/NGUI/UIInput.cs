// Stand-in for NGUI's text input (UIInput): while selected, the characters typed this frame
// (Input.inputString) are added, each through the validator, up to maxChars.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate char Validator(string a_CurrentText, char a_NextChar);

	public string text = "";
	public int maxChars;
	public bool selected;
	public Validator validator;

	private void Update()
	{
		if (!selected) return;
		foreach (char l_Char in Input.inputString)
		{
			if (maxChars > 0 && text.Length >= maxChars) break;
			char l_Next = validator != null ? validator(text, l_Char) : l_Char;
			if (l_Next != '\0') text += l_Next;
		}
	}
}
