/*
 * Fills a popup's text with a bonus amount formatted by the shared money helper, and points its
 * canvas at the scene camera on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetTimeBonusPopUp : MonoBehaviour, IPopUpMsg
{
    public Text chips;
    public Canvas UIObject;

    private string amount;
    private string key;

    void Start()
    {
        UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
    }

    public void InitMessage(WindowState state, params string[] msg)
    {
        string money = Provider.Instance.Helper.ConvertMoney(msg[0], MoneyDisplayMode.MODE_SHORT_CUT);

        // A "|" splits number from unit: "1.5|M" gives amount "1.5" and key "number-m"; if that
        // key is missing from convertDataList, the text is left unchanged.
        if (money.Contains("|"))
        {
            int separator = money.IndexOf("|");
            amount = money.Substring(0, separator);
            key = "number-" + money.Substring(separator + 1).ToLower();

            if (Provider.Instance.ApplicationManager.convertDataList.ContainsKey(key))
            {
                chips.text = amount + " " + Provider.Instance.ApplicationManager.convertDataList[key].ToUpper();
            }
        }
        else
        {
            chips.text = money + " FREE CHIPS";
        }
    }
}
