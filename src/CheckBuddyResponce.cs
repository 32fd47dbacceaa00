/*
 * Reply listing people from a buddy check. Unlike Buddies.Buddy, id and serverId are ints here,
 * and the class carries no Serializable attribute.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckBuddyResponce
{
     public bool success;
        public List<People> people;

        public class People
        {
            public int id;
            public string name;
            public string photo;
            public bool online;
            public int serverId;
            public string gameType;
            public string gameInfo;
            public decimal balance;
        }
}
