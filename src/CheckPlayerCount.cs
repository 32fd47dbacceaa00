using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// On click, reapplies the room filter and then closes the parent's menu through the parent's
/// CloseCurrentMenu, if it has one.
/// </summary>
public class CheckPlayerCount : MonoBehaviour
{
    public int playerInRoom = 0;
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnClick ()
    {
        SingletonCustom<RoomsViewManager>.Instance.SetFilter();
        // Both null checks let the button work with no parent, or with a parent that lacks
        // CloseCurrentMenu; the filter has already been applied in either case.
        if (transform.parent != null)
        {
            if (transform.parent.gameObject.GetComponent<CloseCurrentMenu>() != null)
            {
                transform.parent.gameObject.GetComponent<CloseCurrentMenu>().OnClick();
            }
        }
    }
}
