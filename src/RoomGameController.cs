/*
 * Serializable holders: PlaceGame wraps a root GameObject, and PlaceMask holds an int array of
 * nine entries, all zero by default.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class PlaceGame
{
    public GameObject rootObject;
}

[Serializable]
public class PlaceMask
{
    public int[] mask = new int[9];
}
