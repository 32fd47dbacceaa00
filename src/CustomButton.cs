/*
 * Click runs the OnClick delegate when one is assigned, else does nothing.
 */
using System;
using UnityEngine;

public class CustomButton : MonoBehaviour , ICustomButton
{
    public Action OnClick;


    public void Click()
    {
        if (OnClick != null)
        {
            OnClick();
        }
    }
}
