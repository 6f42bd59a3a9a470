// Stand-in for NGUI's panels, sprites, textures, sliders and layout (UIPanel, UISprite, UITexture, UISlider,
// UIGrid, UIDraggablePanel, UIDragObject, SpringPosition, NGUIMath, NGUITools.PlaySound): plain state,
// nothing drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Imitates NGUI's panel, sprite, texture, slider and layout components as plain fields that draw
/// nothing; only UIGrid, UIDraggablePanel and SpringPosition move transforms, from their own Update
/// or calls.
/// </summary>
public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange;
	public void Refresh() { }
}

public static class NGUITools
{
	/// <summary>
	/// Unlike NGUI's PlaySound, which returns the AudioSource it plays on, this stub plays the clip
	/// at the world origin at full volume and always returns null.
	/// </summary>
	public static AudioSource PlaySound(AudioClip a_Clip)
	{
		if (a_Clip == null) return null;
		AudioSource.PlayClipAtPoint(a_Clip, Vector3.zero, 1f);
		return null;
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISlider : MonoBehaviour
{
	public float sliderValue = 1f;
}

// Lays out its children in a row or column, cellWidth/cellHeight apart.
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Vertical;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = true;
	public bool hideInactive = true;
	public bool repositionNow;

	public void Reposition()
	{
		List<Transform> l_Children = new List<Transform>();
		foreach (Transform l_Child in transform)
		{
			if (!hideInactive || l_Child.gameObject.activeSelf) l_Children.Add(l_Child);
		}
		if (sorted) l_Children = l_Children.OrderBy(c => c.name, System.StringComparer.Ordinal).ToList();
		for (int i = 0; i < l_Children.Count; i++)
		{
			l_Children[i].localPosition = arrangement == Arrangement.Horizontal ? new Vector3(i * cellWidth, 0f, 0f) : new Vector3(0f, -i * cellHeight, 0f);
		}
		repositionNow = false;
	}

	private void Update()
	{
		if (repositionNow) Reposition();
	}
}

// A scrolled list; ResetPosition scrolls back to where it started.
public class UIDraggablePanel : MonoBehaviour
{
	private Vector3 m_StartPosition;
	private void Awake() { m_StartPosition = transform.localPosition; }
	public void ResetPosition() { transform.localPosition = m_StartPosition; }
}

public class UIDragObject : MonoBehaviour
{
	public enum DragEffect { None, Momentum, MomentumAndSpring }
}

// Springs its object towards target, then switches itself off.
public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;
	public bool worldSpace;
	public bool ignoreTimeScale;

	public static SpringPosition Begin(GameObject a_Object, Vector3 a_Target, float a_Strength)
	{
		SpringPosition l_Spring = a_Object.GetComponent<SpringPosition>() ?? a_Object.AddComponent<SpringPosition>();
		l_Spring.target = a_Target;
		l_Spring.strength = a_Strength;
		l_Spring.enabled = true;
		return l_Spring;
	}

	private void Update()
	{
		float l_Delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float l_Step = 1f - Mathf.Exp(-strength * l_Delta);
		Vector3 l_Position = Vector3.Lerp(worldSpace ? transform.position : transform.localPosition, target, l_Step);
		if ((l_Position - target).magnitude < 0.001f)
		{
			l_Position = target;
			enabled = false;
		}
		if (worldSpace) transform.position = l_Position;
		else transform.localPosition = l_Position;
	}
}

public static class NGUIMath
{
	// Decays a_Velocity over a_DeltaTime and returns the distance it covered meanwhile.
	public static Vector2 SpringDampen(ref Vector2 a_Velocity, float a_Strength, float a_DeltaTime)
	{
		float l_Decay = Mathf.Exp(-a_Strength * a_DeltaTime);
		Vector2 l_Distance = a_Velocity * ((1f - l_Decay) / a_Strength);
		a_Velocity = a_Velocity * l_Decay;
		return l_Distance;
	}
}
