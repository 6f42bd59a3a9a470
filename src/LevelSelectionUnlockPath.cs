using System.Collections;
using UnityEngine;

/// <summary>
/// The path leading to a level node: hidden, shown at once, or shown piece by piece when it unlocks.
/// </summary>
public class LevelSelectionUnlockPath : MonoBehaviour
{
	public GameObject[] m_PathPieces = new GameObject[0];
	public float m_TimeBetweenPieces = 0.2f;

	public void HidePathImmediately()
	{
		StopAllCoroutines();
		SetPiecesActive(m_PathPieces.Length, false);
	}

	public void ShowPathImmediately()
	{
		StopAllCoroutines();
		SetPiecesActive(m_PathPieces.Length, true);
	}

	public void ShowPathAnimation()
	{
		HidePathImmediately();
		StartCoroutine(ShowPiecesInTurn());
	}

	private IEnumerator ShowPiecesInTurn()
	{
		for (int i = 0; i < m_PathPieces.Length; i++)
		{
			yield return new WaitForSeconds(m_TimeBetweenPieces);
			m_PathPieces[i].SetActive(true);
		}
	}

	private void SetPiecesActive(int a_Count, bool a_Active)
	{
		for (int i = 0; i < a_Count; i++)
		{
			m_PathPieces[i].SetActive(a_Active);
		}
	}
}
