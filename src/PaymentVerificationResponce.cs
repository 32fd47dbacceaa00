/*
 * Reply to a payment check: a success flag and a type string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PaymentVerificationResponce
{
    public bool success;
    public string type;
}
