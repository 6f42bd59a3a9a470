// Stand-in for the standard assets' grayscale image effect: a component switched on or off; nothing is drawn.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
