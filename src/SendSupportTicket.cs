using UnityEngine;
using UnityEngine.UI;

public class SendSupportTicket : MonoBehaviour
{
    public GameObject dropMenu;
    public Text category;
    public InputField message;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        
    }

    private void ShowDropMenu()
    {
        if (!dropMenu.activeInHierarchy)
        {
            dropMenu.SetActive(true);
        }
        else
        {
            dropMenu.SetActive(false);
        }
    }

    private void SendButtonClick()
    {
        if (CheckFields())
        {
            Provider.Instance.ConnectionManager.SendSupportTicket(message.text, ConvertCategory(category.text), Singleton<DirectoryHolder>.Instance.userData.email ?? string.Empty);
            Singleton<PopupViewManager>.Instance.ClosePopup();
        }
    }

    /// <summary>
    /// Maps the menu label to the category key; an unknown label is logged and gives an empty
    /// string.
    /// </summary>
    private string ConvertCategory(string text)
    {
        string convert = string.Empty;
        switch (text)
        {
            case "Customer Support":
                convert = "customer";
                break;
            case "Purchases":
                convert = "purchases";
                break;
            case "Feedback":
                convert = "feedback";
                break;
            case "Connections":
                convert = "connections";
                break;
            case "Other":
                convert = "other";
                break;
            default:
                Debug.Log("ConvertCategory error: " + text);
                break;
        }
        return convert;
    }

    private bool CheckFields()
    {
        return true;
    }

    /// <summary>
    /// Провека является ли строка Email адресом
    /// </summary>
    
    private bool IsEmail(string text)
    {
        if (text.Contains("@"))
        {
            int index1 = 0;
            index1 = text.IndexOf("@");
            string a = text.Substring(index1);

            if (a.Contains("."))
            {
                return true;
            }
            return false;
        }
        return false;
    }
}
