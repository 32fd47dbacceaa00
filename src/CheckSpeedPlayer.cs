using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Speed option button. On click it stores its speed on the rooms view, reapplies the filter,
/// refreshes the speed button controller, and then closes the parent menu if the parent has a
/// CloseCurrentMenu.
/// </summary>
public class CheckSpeedPlayer : MonoBehaviour
{
    public Speed speed;


    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnClick ()
    {
        SingletonCustom<RoomsViewManager>.Instance.speed = speed;
        SingletonCustom<RoomsViewManager>.Instance.SetFilter();
        SingletonCustom<RoomsViewManager>.Instance.speedbuttonController.InitButton();
        if (transform.parent != null)
        {
            if (transform.parent.gameObject.GetComponent<CloseCurrentMenu>() != null)
            {

                transform.parent.gameObject.GetComponent<CloseCurrentMenu>().OnClick();
            }
        }
    }
}
