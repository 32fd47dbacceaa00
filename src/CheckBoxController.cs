/*
 * Keeps at most one toggle in boxes switched on and records which CheckBoxState is chosen. SetData
 * treats a click on the already chosen state as deselecting it, SetEnableData always selects, and
 * AllToDefault clears every toggle and resets the state to None.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckBoxController : Singleton<CheckBoxController>
{
    public CheckBoxState checkBoxState;
    public List<Toggle> boxes = new List<Toggle>();

    public void SetData(CheckBoxButton button)
    {
        // The clicked toggle's value is read before all boxes are cleared and then written back,
        // so only it can stay on.
        bool isOn = button.toggleController.isOn;
        if (this.boxes.Count > 0)
        {
            foreach (Toggle box in this.boxes)
                box.isOn = false;
            button.toggleController.isOn = isOn;
        }
        // Clicking the same state twice resets it to None; any other state replaces the current
        // one.
        if (this.checkBoxState == button.state)
            this.checkBoxState = CheckBoxState.None;
        else
            this.checkBoxState = button.state;
    }

    public void SetEnableData(CheckBoxButton button)
    {
        Debug.LogError("Incomming set");
        bool isOn = button.toggleController.isOn;
        if (this.boxes.Count > 0)
        {
            foreach (Toggle box in this.boxes)
                box.isOn = false;
            button.toggleController.isOn = isOn;
        }
        this.checkBoxState = button.state;
    }

    public void AllToDefault()
    {
        // Returns early when nothing is chosen, leaving the toggles untouched.
        if (this.checkBoxState == CheckBoxState.None)
            return;
        if (this.boxes.Count > 0)
        {
            foreach (Toggle box in this.boxes)
                box.isOn = false;
        }
        this.checkBoxState = CheckBoxState.None;
    }
}
