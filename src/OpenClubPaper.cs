using UnityEngine;

/// <summary>
/// At start it sets its direction to down and tells MovedWeelBlocksController to start rotating.
/// Update checks the direction, but the down branch is empty, so nothing moves.
/// </summary>
public class OpenClubPaper : MonoBehaviour
{
    MoveDirection move;

    public float speedMove = 10.0f;

    void Start()
    {
        move = MoveDirection.Down;
        Singleton<MovedWeelBlocksController>.Instance.SendRotate(true);
    }

    void Update()
    {
        if (move == MoveDirection.Down)
        {
        }
    }
}
