/*
 * Reports a toggle click to CheckBoxController and stores this button's state and the current game
 * id in PlayerPrefs under waitui and gameid.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckBoxButton : MonoBehaviour
{
    public CheckBoxState state;
    public Toggle toggleController;

    private void Awake()
    {
        this.toggleController = this.GetComponent<Toggle>();
    }

    public void Click()
    {
        Singleton<CheckBoxController>.Instance.SetData(this);
        PlayerPrefs.SetString("waitui", this.state.ToString());
        PlayerPrefs.SetString("gameid", Singleton<PlayerHolder>.Instance.gameInfo.gameId.ToString());
    }

    /// <summary>
    /// Unlike Click, this selects the state without the second-click reset and saves nothing.
    /// </summary>
    public void SetState()
    {
        Singleton<CheckBoxController>.Instance.SetEnableData(this);
    }
}
