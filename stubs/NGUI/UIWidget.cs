// Stand-in for NGUI's widgets (UIWidget, UILabel, UIFont): plain components holding what the game sets,
// drawing nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	[SerializeField] private string mText = "";
	public UIFont font;
	public bool shrinkToFit;
	public float maxFontSize;
	public float characterSpacing;
	public float lineSpacing;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}
