/*
 * Declares an EventArgs type carrying a message string, and a menu component holding
 * MenuButtonLogic references that calls InitSoundButton on Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using DateTime = System.DateTime;

public class DropMenuClickMsg : EventArgs
{
    public string message;
}

public class GameMenu : MonoBehaviour
{
    public MenuButtonLogic[] menuButton;

    private void Start()
    {
        InitSoundButton();
    }

    private void InitSoundButton()
    {
    }
}
