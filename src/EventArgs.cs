/*
 * Data carriers for frame movement and frame events. MoveSettings bundles a target position and
 * direction for the move coroutine. The EventArgs subclasses carry either a direction or an array
 * of paths, clubs or generic items, tagged with the FramePosition slot they are meant for. Each
 * constructor stores its arguments in public fields unchanged.
 */
using System;
using UnityEngine;

#region Movement

public class MoveSettings
{
    public Vector3 position;
    public bool moveLeft;

    public MoveSettings(Vector3 endPosition, bool IsLeftMove)
    {
        position = endPosition;
        moveLeft = IsLeftMove;
    }
}

#endregion

#region Events

public class FrameMove : EventArgs
{
    public bool moveLeft;

    public FrameMove(bool leftMove)
    {
        moveLeft = leftMove;
    }
}

public class SetImages : EventArgs
{
    public string[] path;
    public FramePosition position;

    public SetImages(string[] loadPath, FramePosition new_position)
    {
        path = loadPath;
        position = new_position;
    }
}

public class SetClub : EventArgs
{
    public Club[] club;
    public FramePosition position;

    public SetClub(Club[] clubSet, FramePosition new_position)
    {
        club = clubSet;
        position = new_position;
    }
}

public class SetPage<T> : EventArgs
{
    public T[] frame;
    public FramePosition position;

    public SetPage(T[] frameSet, FramePosition new_position)
    {
        frame = frameSet;
        position = new_position;
    }
}
#endregion
