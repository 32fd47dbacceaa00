/*
 * Passes the toggle state to the room's sit-out setting once LeftUIController reports that sit-out
 * is initialised.
 */
using UnityEngine;
using UnityEngine.UI;

public class SitOutButton : MonoBehaviour
{

    public void OnToggle(Toggle toggle)
    {
        if(SingletonCustom<LeftUIController>.Instance.sitOutIsInit)
        SingletonCustom<RoomGameManager>.Instance.SetSitOut(toggle.isOn);
    }

}
