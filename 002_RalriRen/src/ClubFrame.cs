using UnityEngine;

// SKELETON: the CLUBS helper writes the real class.
public class ClubFrame : MonoBehaviour
{
    public void Setup(Club club) { }
}
