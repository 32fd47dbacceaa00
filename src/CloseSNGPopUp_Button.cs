using UnityEngine;
using UnityEngine.UI;

public class CloseSNGPopUp_Button : MonoBehaviour
{
    void OnEnable()
    {
    }


    void OnDisable()
    {
    }


    private void OnClick()
    {
        Singleton<PopupViewManager>.Instance.OpenNextWinner();

        Transform root = transform.root;
        if (root != null)
        {
            SNG_Winner sngWinner = root.gameObject.GetComponent<SNG_Winner>();
            // Leaves the room only when the place label matches the text SNG_Winner writes for
            // first place.
            if (sngWinner != null && sngWinner.place.text == "The 1 place in Sit'N'Go")
            {
                Provider.Instance.ConnectionManager.GetLeaveRoom();
            }
        }
    }
}
