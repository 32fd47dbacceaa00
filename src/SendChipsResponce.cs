/*
 * Reply types for sending chips and for a brag. The chips reply has a decimal amount but no
 * receiver record. The brag reply pairs my_data and friend_data, each with int rank, level and
 * experience.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendChipsResponceObject
{
    public bool success;
    public decimal amount;
    public string id;
    public string friend;
}

public class BragResponceObject
{
    public bool success;
    public BraUserData my_data;
    public BraUserData friend_data;

    public class BraUserData
    {
        public string id;
        public string facebookId;
        public string name;
        public string photo;
        public int rank;
        public int level;
        public int experience;
    }
}
