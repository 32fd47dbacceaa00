/*
 * Slides LeftBlock up or down along local y and keeps the listed wheels rotating while it moves:
 * Move sets the direction and starts rotation, and Update moves the block each frame until it
 * reaches a limit, then stops both.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovedWeelBlocksController : Singleton<MovedWeelBlocksController> 
{
	MoveDirection move;

	float upPosition = 170f;
	float downPosition = 0f;

	public GameObject LeftBlock;

	public List<ItemRotate> weels = new List<ItemRotate>();

	public float speedMove = 10f;

	void Start () 
	{
		move = MoveDirection.None;
	}

	public void Move(MoveDirection direction)
	{
		move = direction;
		SendRotate(true);
	}

	public void SendRotate (bool rotate)
	{
		if (weels.Count > 0) 
		{
			foreach (var item in weels) 
			{
				if (item != null) {
					item.SendRotate (rotate);
				}
			}
		}
	}

	void Update () 
	{
		if (move == MoveDirection.Up) 
		{
			if (LeftBlock != null) {
				Vector3 vectorLeft = LeftBlock.transform.localPosition;
				// Moves speedMove units per second; at the default 10, going from 0 to 170 takes
				// 17 seconds, and any overshoot is clamped to the limit.
				vectorLeft.y += speedMove * Time.deltaTime;

				if (vectorLeft.y > upPosition) {
					vectorLeft.y = upPosition;
					move = MoveDirection.None;
					SendRotate (false);
				}

				LeftBlock.transform.localPosition = vectorLeft;
			}
		} else if (move == MoveDirection.Down) {
			if (LeftBlock != null) {
				Vector3 vectorLeft = LeftBlock.transform.localPosition;
				vectorLeft.y -= speedMove * Time.deltaTime;

				if (vectorLeft.y < downPosition) {
					vectorLeft.y = downPosition;
					move = MoveDirection.None;
					SendRotate (false);
				}

				LeftBlock.transform.localPosition = vectorLeft;
			}
		}
	}
}
