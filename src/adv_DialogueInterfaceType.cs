using UnityEngine;

/* DIALOGUE INTERFACE TYPE marks the components whose functions dialogue nodes can call. */
public abstract class adv_DialogueInterfaceType : MonoBehaviour
{
}
