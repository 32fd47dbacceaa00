/*
 * Shows a chips-received popup. InitMessage formats the amount in msg[2], shows the first word of
 * msg[0] as a name and loads the photo at msg[1], then moves the photo to local z = -1 once it has
 * loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewChipsPopUp : MonoBehaviour, IPopUpMsg
{
    public GameObject photo;
    public Text nameHolder;
    public Text name;
    public Canvas UIObject;
    private int visible = -1;

    private void Start()
    {
        UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
    }
    
    public void InitMessage(WindowState state, string[] msg)
    {
        string amount = Provider.Instance.Helper.ConvertMoney(msg[2]);
        // A "currency|suffix" result is split at the first bar, and the lowercased suffix is
        // looked up as "number-" + suffix: "5|K" gives key "number-k". If the key is missing,
        // nameHolder keeps its old text.
        if (amount.Contains("|"))
        {
            string currencyKey = amount.Substring(0, amount.IndexOf("|"));
            string numberKey = "number-" + amount.Substring(amount.IndexOf("|") + 1, amount.Length - (amount.IndexOf("|") + 1)).ToLower();
            if (Provider.Instance.ApplicationManager.convertDataList.ContainsKey(numberKey))
            {
                nameHolder.text = currencyKey + " " + Provider.Instance.ApplicationManager.convertDataList[numberKey].ToUpper();
            }
        }
        else
        {
            nameHolder.text = amount;
        }

        if (name != null)
        {
            name.text = msg[0].Split(' ')[0];
        }

		StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[1], photo, () => SetVisible())); 
    }

    private void SetVisible()
    {
        photo.transform.localPosition = new Vector3(photo.transform.localPosition.x, photo.transform.localPosition.y, visible);
    }
}
