// Stand-in for NGUI's buttons and checkboxes (UIButton, UIImageButton, UICheckbox): plain state the game
// reads and sets; a disabled button's collider is off, so it takes no taps.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public UIWidget tweenTarget;
	public Color defaultColor = Color.white;
	public Color disabledColor = Color.grey;

	public bool isEnabled
	{
		get { Collider l_Collider = GetComponent<Collider>(); return l_Collider != null && l_Collider.enabled; }
		set
		{
			Collider l_Collider = GetComponent<Collider>();
			if (l_Collider != null) l_Collider.enabled = value;
			UpdateColor(value, false);
		}
	}

	public void UpdateColor(bool a_ShouldBeEnabled, bool a_Immediate)
	{
		if (tweenTarget != null) tweenTarget.color = a_ShouldBeEnabled ? defaultColor : disabledColor;
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string pressedSprite;
}

public class UICheckbox : MonoBehaviour
{
	public bool isChecked;
}
