using UnityEngine;

// SKELETON: the CLUBS helper writes the real class.
public class CreateClub : MonoBehaviour
{
    public string clubPic { get; set; }
}
