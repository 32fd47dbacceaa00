/*
 * Declares only a three-value Direction enum, nested in a component that has no other members.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right,
        To,
    }
}
