using UnityEngine;

/* WORLD OBJECT is the base class for interactable things in a level. */
public abstract class adv_WorldObject : MonoBehaviour
{

}
