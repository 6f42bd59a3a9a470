// Stand-in for the social graph plug-in's picture loader (UPGraph, TextureLoader): a plain stand-in of the
// social service. LoadProfilePicture gives a blank placeholder picture, ready a frame later; `complete`
// can be yielded in a coroutine until then.
using System.Collections;
using UnityEngine;

public class TextureLoader
{
	public Texture2D texture { get; private set; }
	public bool isDone { get; private set; }

	internal TextureLoader(string a_UserId)
	{
		texture = new Texture2D(50, 50) { name = "Picture of " + a_UserId };
	}

	public IEnumerator complete
	{
		get
		{
			yield return null;
			isDone = true;
		}
	}
}

public class UPGraph
{
	public static readonly UPGraph instance = new UPGraph();

	public TextureLoader LoadProfilePicture(string a_UserId)
	{
		Debug.Log("UPGraph: loading the picture of " + a_UserId);
		return new TextureLoader(a_UserId);
	}
}
