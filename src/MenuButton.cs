/*
 * Tags a button with a MenuButtonName; the button property looks up the Button component on every
 * read.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
    public MenuButtonName m_name;

    public Button button
    {
        get
        {
            return this.GetComponent<Button>();
        }
    }
}
