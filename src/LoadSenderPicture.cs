using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadSenderPicture : MonoBehaviour
{

    /// <summary>
    /// Coroutine that loads the profile picture named by the "from" entry and puts it on each
    /// material of this object's renderer.
    /// </summary>
    public IEnumerator GiftReceived(IDictionary<string, object> details)
    {
        TextureLoader pic = UPGraph.instance.LoadProfilePicture(details["from"] as string);
        yield return pic.complete;
        for (int m = 0; m < gameObject.GetComponent<Renderer>().materials.Length; m++)
            gameObject.GetComponent<Renderer>().materials[m].mainTexture = pic.texture;
    }

    void Update()
    {
        // Rotation is per frame, not per second, so spin speed follows frame rate.
        transform.Rotate(Vector3.forward, 1);
        transform.Rotate(Vector3.right, 2);
    }
}
