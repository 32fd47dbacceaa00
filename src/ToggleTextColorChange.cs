using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToggleTextColorChange : MonoBehaviour
{
    public List<Tab> Tabs;

    // Start is called before the first frame update
    void Start()
    {
        ChangeColorText();
    }

    /// <summary>
    /// Selected tabs are white and the rest yellow. Colours change only when this method is called,
    /// not automatically.
    /// </summary>
    public void ChangeColorText()
    {
        for (int i = 0; i < Tabs.Count; i++)
        {
            if (Tabs[i].toggle.isOn)
            {
                Tabs[i].text.color = Color.white;
            }
            else
            {
                Tabs[i].text.color = Color.yellow;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}

[System.Serializable]
public class Tab
{
    public Toggle toggle;
    public Text text;
}
