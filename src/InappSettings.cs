/*
 * Store settings reply. store and vip list purchasable packs whose amounts, prices and ids are all
 * strings; Basic holds a gifts limit, and status is a string. Vip packs add days and a
 * description. SendChipsResponce reports a chip transfer with a decimal amount and the receiving
 * player in the shared Sender shape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class InappSettings
{	
	public bool success;
    public List<Store> store;
	public Basic basic;
	public List<Vip> vip;
	public string status;
	
	[System.Serializable]
	public class Store 
	{
		public string id;
		public string amount;
		public string xp;
		public string price;
        public string price_disc;
        public string price_ios;
		public string name;
		public string active;
		public string pic;
		public string icon;
		public string vip;
		public string vip_store_id;
		public string code;
		public string model_id;
	}
	
	[System.Serializable]
	public class Vip 
	{
		public string id;
		public string amount;
		public string xp;
		public string price;
        public string price_disc;
        public string price_ios;
		public string name;
		public string active;
		public string model_id;
		public string pic;
		public string icon;
		public string vip;
		public string days;
		public string vip_store_id;
		public string code;
		public string description;
	}

	[System.Serializable]
	public class Basic
	{
		public string giftsLimit;
	}
}

public class SendChipsResponce
{
    public bool success;
    public Sender receiver;
    public decimal amount;
    public string friend;
    public string id;
}
