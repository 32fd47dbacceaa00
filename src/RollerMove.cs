using UnityEngine;

/// <summary>
/// Slides the object down in local space at speedMove units per second until y reaches -45. It then
/// clamps there, stops moving, and tells both wheel controllers to stop rotating.
/// </summary>
public class RollerMove : MonoBehaviour
{
    MoveDirection move;

    public float speedMove = 10.0f;

	void Start ()
    {
        move = MoveDirection.Down;
	}

	void Update ()
    {
        if (move == MoveDirection.Down)
        {
            Vector3 pos = transform.localPosition;
            pos.y -= speedMove * Time.deltaTime;
            // For example, at y -44.9 with speed 10 and deltaTime 0.02, the next y is -45.1, which
            // is clamped to -45. The stop calls run only once because move becomes None.
            if (pos.y < -45.0f)
            {
                pos.y = -45.0f;
                move = MoveDirection.None;
                Singleton<MovedWeelBlocksController>.Instance.SendRotate(false);
                Singleton<LobbyWeelController>.Instance.SendRotate(false);
            }
            transform.localPosition = pos;
        }
	}
}
