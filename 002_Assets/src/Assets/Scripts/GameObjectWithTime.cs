/*
 * Serializable pairing of a game object with a float time value.
 */
using System;
using UnityEngine;

[Serializable]
public class GameObjectWithTime
{
    public GameObject gameObject;
    public float time;
}
