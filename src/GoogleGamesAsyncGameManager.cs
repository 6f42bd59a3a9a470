/*
 * Removes its own GameObject on Awake; Start only waits one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoogleGamesAsyncGameManager  : MonoBehaviour
{
    private static GoogleGamesAsyncGameManager m_Instance = null;   
	
    void Awake() {

        // Unity defers this removal until the current frame ends.
        Destroy (gameObject);
    }
	
    IEnumerator Start () {
        yield return new WaitForSeconds (1);      
	}
}
