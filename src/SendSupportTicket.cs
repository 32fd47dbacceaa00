/*
 * Sends a support request made from a category label and a message field through the connection
 * manager, then closes the current popup. ShowDropMenu opens or shuts the category menu.
 * SendButtonClick passes the message, the key from ConvertCategory and the user's email to
 * SendSupportTicket.
 */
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
        // Reads activeInHierarchy, so a menu under an inactive parent counts as closed and is set
        // active.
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
            // A null email goes out as an empty string, and an unrecognised label goes out as the
            // empty key from ConvertCategory.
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
        string categoryKey = string.Empty;
        switch (text)
        {
            case "Customer Support":
                categoryKey = "customer";
                break;
            case "Purchases":
                categoryKey = "purchases";
                break;
            case "Feedback":
                categoryKey = "feedback";
                break;
            case "Connections":
                categoryKey = "connections";
                break;
            case "Other":
                categoryKey = "other";
                break;
            default:
                Debug.Log("ConvertCategory error: " + text);
                break;
        }
        return categoryKey;
    }

    private bool CheckFields()
    {
        // Returns true, so SendButtonClick sends and closes on each click.
        return true;
    }

    /// <summary>
    /// Провека является ли строка Email адресом
    /// </summary>
    
    private bool IsEmail(string text)
    {
        if (text.Contains("@"))
        {
            int atIndex = 0;
            atIndex = text.IndexOf("@");
            string fromAt = text.Substring(atIndex);

            if (fromAt.Contains("."))
            {
                return true;
            }
            return false;
        }
        return false;
    }
}
