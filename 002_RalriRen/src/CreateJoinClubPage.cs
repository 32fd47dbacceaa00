using UnityEngine;

// SKELETON: the CLUBS helper writes the real class.
public class CreateJoinClubPage : MonoBehaviour
{
}
