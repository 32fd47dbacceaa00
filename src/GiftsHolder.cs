/*
 * Gift catalog reply. Each gift has two decimal prices, picture and swf names, a category, and
 * size, position and vip values kept as strings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GiftsHolder
{
	public bool success;
	public Gift[] gifts;
	
	[System.Serializable]
	public class Gift
	{
		public string id;
		public string name;
		public decimal price;
		public decimal price_usd;
		public string pic;
		public string swf;
		public string category;
		public string w;
		public string h;
		public string pos;
		public string vip;
    }
}
