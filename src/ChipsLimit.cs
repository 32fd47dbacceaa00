/*
 * Reply with a decimal chip amount plus limit, send and done values kept as strings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ChipsLimit
{
	public bool success;
	public decimal amount;
    public string limit;
    public string send;
	public string done;
}
