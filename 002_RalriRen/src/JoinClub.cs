using System;
using UnityEngine;

// SKELETON: the CLUBS helper writes the real class.
public class JoinClub : MonoBehaviour
{
    public static float step;
    public event EventHandler<SetClub> OnSetFrameClub;
    public event EventHandler<FrameMove> OnMove;
}
