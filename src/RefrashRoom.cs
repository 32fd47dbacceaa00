/*
 * Button handler that forwards to RoomsViewManager.RefrashRoom.
 */
using UnityEngine;

public class RefrashRoom : MonoBehaviour
{
    public void Click()
    {
        SingletonCustom<RoomsViewManager>.Instance.RefrashRoom();
    }
}
