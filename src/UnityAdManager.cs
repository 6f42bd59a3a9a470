using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdManager : MonoBehaviour {
    void Start () {
        // Second argument false leaves test mode off, requesting live ads.
        Advertisement.Initialize ("YOUR_GAME_ID", false);
    }

    // Update is called once per frame
    void Update () {

    }
}
