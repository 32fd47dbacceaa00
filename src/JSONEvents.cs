/*
 * Holds the data types this program passes around: event-argument classes that carry a message
 * kind, chat line or winning cards to handlers, and plain classes with public fields that mirror
 * the shapes of server responses about rooms, users, bonuses, profiles, games and achievements.
 * Most classes are marked Serializable, and JsonFx is imported, so a reader can fill these fields
 * by name. Field names such as daily_bonus and user_id keep the key spelling of the data, so
 * renaming a field changes which key it matches. Some classes nest types that reuse top-level
 * names, and inside those classes the nested type is the one meant.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using JsonFx.Json;

/// <summary>
/// Each constructor fills only some fields, and the rest keep their defaults. For example, the
/// (message, userId, amount) constructor leaves raiseAmount at 0 and text null, so a handler should
/// read only the fields its message kind sets.
/// </summary>
public class MessageData : EventArgs
{
    public IncommingMessage message;
    public int userId;
    public decimal amount;
    public string text;
    public decimal raiseAmount;

    public MessageData(IncommingMessage message, int userId)
    {
        this.message = message;
        this.userId = userId;
    }

    public MessageData(IncommingMessage message, int userId, decimal amount)
    {
        this.message = message;
        this.userId = userId;
        this.amount = amount;
    }

    public MessageData(IncommingMessage message, int userId, decimal amount, decimal raiseAmount)
    {
        this.message = message;
        this.userId = userId;
        this.amount = amount;
        this.raiseAmount = raiseAmount;
    }

    public MessageData(IncommingMessage message, int userId, string text)
    {
        this.message = message;
        this.userId = userId;
        this.text = text;
    }
}

/// <summary>
/// Pairs a chat line with its colour. The two-argument constructor leaves name null, which gives a
/// line with no sender.
/// </summary>
public class ChatData : EventArgs
{
    public string text;
    public string name;
    public TextColor color;

    public ChatData(string msg, TextColor color)
    {
        text = msg;
        this.color = color;
    }

    public ChatData(string userName, string msg, TextColor color)
    {
        name = userName;
        text = msg;
        this.color = color;
    }
}

public class WinCards : EventArgs
{
    public string[] cards;

    /// <summary>
    /// Stores the given array reference, not a copy, so later changes to the caller's array show
    /// here.
    /// </summary>
    public WinCards(string[] winCards)
    {
        cards = winCards;
    }
}

public class CurrentUserData
{
	public decimal balance;

	public CurrentUserData (){}
}

[System.Serializable]
public class CurrentRooms
{	
    /// <summary>
    /// Starts as an empty list rather than null, so a new instance can be iterated before any rooms
    /// are added.
    /// </summary>
    public List<PocketRoom> rooms = new List<PocketRoom>();

    public CurrentRooms()
    {

    }
}

[System.Serializable]
public class PocketRoom
{
    public string flags;
    public string roomId;
    public string roomName;
    public int creatorId;
    public string gameType;
    public string path;
    public decimal autoFold;
    public decimal smallBet;
    public decimal minBuyIn;
    public decimal maxBuyIn;
    public int maxPlaces;
    public int takenPlaces;
    public int freePlaces;
    public int joinedUsersCount;
    public bool password;
    public int specialPlaces;
    public decimal payment;
    public decimal stack;
    public string prizes;
    public bool vip;
}

/// <summary>
/// Uses properties rather than fields. userId is a string here while User.userId is an int, so code
/// moving between the two must convert.
/// </summary>
public class LoginSocket{

    public string gameType { get; set; }
    public string userId { get; set; }
    public string authToken { get; set; }
    public string roomId { get; set; }
    public int serverId { get; set; }
}

/// <summary>
/// Common status fields (success flag, cause text and numeric code) that User inherits.
/// </summary>
public class BaseResponce
{
    public bool success;
    public string cause;
	public int code;
}

[Serializable]
public class User: BaseResponce
{
	public int userId;
	public string authToken;

	public string serverLogin;
	public string serverPass;
	public int serverId;
}

[Serializable]
public class PockerUser
{
	public int userId;
	public string authToken;
}

[Serializable]
public class UseData
{
    public bool success;
    public Settings settings;
    /// <summary>
    /// Only ignored starts as an empty list. blist and events stay null until something assigns
    /// them.
    /// </summary>
    public List<Ignored> ignored = new List<Ignored>();
    public List<int> blist;
    public Bonuses bonuses;
    public List<UserEvents> events;
    public Club club;
    public Vip vip;
    public string[] devices;
    public string country;
    public string supportId;
    public string email;

    /// <summary>
    /// Has no members, so whatever data arrives for vip is not kept.
    /// </summary>
    [Serializable]
    public class Vip
    {
    }
}

[Serializable]
public class UserEvents
{
    public string id;
    public string gift_id;
    public string type;
    public decimal amount;
    public Sender sender;
    public Gift gift;
}

[Serializable]
public class Gift
{
    public string id;
    public string gid;
    public string name;
    public string pic;
}

/// <summary>
/// Carries only a success flag and the Bonuses block, the same type that UseData holds.
/// </summary>
public class UserBonuses
{
    public bool success;
    public Bonuses bonuses;
}

public class UserClub
{
    public bool success;
    public Club club;
}

[Serializable]
public class Settings
{
    public int volume;
    public int user_id;
    public int auto_muck;
    public int auto_rebuy;
    public int block_gifts;
    public int block_requests;
    public int hide_combo;
}

[Serializable]
public class Ignored
{
    public string id;
    public string name;
    public string photo;
}

/// <summary>
/// Groups four bonus kinds. Each has its own ready flag, and the timed ones also carry a seconds
/// count.
/// </summary>
[Serializable]
public class Bonuses
{
    public DaylyBonus daily_bonus ;
    public TimeBonus time_bonus;
    public LuckBonus luck_bonus;
    public LikeBonus like_bonus ;

    [Serializable]
    public class DaylyBonus
    {
        public bool ready;
        public Collected collected;
    }

    [Serializable]
    public class Collected
    {
        /// <summary>
        /// Defaults to -1 rather than 0, so a value of -1 means nothing has assigned an amount yet,
        /// and a real 0 stays distinct from that.
        /// </summary>
        public decimal amount = -1;
        public bool first;
        public int index;
        public string loyalty;
        public string daily;
        public string basic;
		public string days;
		public string club;
        public string vip;
        public string buddy;
        public bool success;
        public XP xp;

        [Serializable]
        public class XP
        {
            public string bonus;
            public string xp;
            public string level;
        }
    }

    [Serializable]
    public class TimeBonus
    {
        public bool ready;
        public int seconds;
        public decimal amount;
    }

    [Serializable]
    public class LuckBonus
    {
        public bool ready;
        public int seconds;
        public int limit;
        public int interval;
        /// <summary>
        /// Entries are of the empty IDS class, so the list can only record how many ids there are,
        /// not their contents.
        /// </summary>
        public List<IDS> ids = new List<IDS>();

        public class IDS
        {
			
        }
    }

    [Serializable]
    public class LikeBonus
    {
        public bool ready;
        public decimal amount;
    }
}

public class JoinResponse
{
    public bool result;
}

/// <summary>
/// Inside this class, Gift and Sender refer to the nested types below. This Gift adds float w and h
/// and has no gid field, unlike the top-level Gift that UserEvents uses.
/// </summary>
public class InboxGift
{
    public string type;
    public Gift gift;
    public Sender sender;

    public class Gift
    {
        public string id;
        public string name;
        public float w;
        public float h;
        public string pic;
    }

    public class Sender
    {
        public string id;
        public string name;
    }
}

public class UserIdsData
{
	public List<string> userIds;

	/// <summary>
	/// Creates the list here, so userIds is never null on a new instance.
	/// </summary>
	public UserIdsData()
	{
		userIds = new List<string>();
	}
}

public class UserLocation
{
	public string time;
	/// <summary>
	/// time, and every id in LocationData, including serverId, are strings, while LoginSocket holds
	/// serverId as an int.
	/// </summary>
	public List<LocationData> data;

	public class LocationData
	{
		public string updateTime;
		public string roomId;
		public string gameType;
		public string userId;
		public string serverId;
	}
}

public class ResponceDefaultData
{
    public int accepted;
    public bool success;
}

[Serializable]
public class UserInfo
{
    public string userName;
    public int id;
    public string authToken;
    public string photo;
    public int vip;
    public bool canChat;
    public decimal balance;
    public string role;
    public int xp;
    public int level;
}

/// <summary>
/// actions holds which moves the current player may make, as one flag per move. communityCards is a
/// string array in the same form as WinCards.cards.
/// </summary>
[Serializable]
public class GameInfo
{
    public string gameId;
    public string roomId;
    public string round;
    public int freePlaces;
    public int takenPlaces;
    public int currentPlayerId;
    public Actions actions;
    public int currentPlayerTimeLeft;
    public decimal bankAmount;
    public int ante;
    public decimal smallBet;
    public string[] communityCards;
    public List<RoomUser> players;
    public int waitingListCount;
    public decimal lastBetAmount;
    public decimal lastRaiseAmount;
    public int eventIndex;
    public int waitingListPosition;
}

[Serializable]
public class Actions
{
    public bool call;
    public bool check;
    public bool raise;
    public bool bet;
    public bool all_in;
    public bool fold;
}

/// <summary>
/// Shares most fields with PocketRoom but uses different types. autoFold is an int here, payment is
/// a string, and stack, prizes and interval are untyped objects. A number in payment must be
/// parsed, as SitDownController does with decimal.Parse.
/// </summary>
[Serializable]
public class RoomInfo
{
    public string roomId;
    public string roomName;
    public string roomType;
    public int creatorId;
    public string gameType;
    public string path;
    public int autoFold;
    public decimal smallBet;
    public decimal minBuyIn;
    public decimal maxBuyIn;
    public int maxPlaces;
    public int takenPlaces;
    public int freePlaces;
    public int joinedUsersCount;
    public bool password;
    public int specialPlaces;
    public string payment;
    public object stack;
    public object prizes;
    public object interval;
    public bool vip;
}

[Serializable]
public class UserProfile
{
    public bool success;
    public CurrentUserInfo info;
    public object vip;
    public GameStats stats;
    /// <summary>
    /// Inside UserProfile, Achievements refers to the nested class below, not the top-level
    /// Achievements class further down this file.
    /// </summary>
    public List<Achievements> achievements;
    public List<Gifts> gifts;
    public bool buddy;
    public bool online;
    public object club;
    public string country;

    [Serializable]
    public class Stats
    {
        public GameStats MP_POKER;
    }

    [Serializable]
    public class GameStats
    {
        public Common common;
        public List<Combo> combo;
    }

    [Serializable]
    public class Common
    {
        public string user_id;
        public decimal games;
        public decimal wins;
        public decimal autowins;
        public decimal sitngo_games;
        public decimal sitngo_wins;
        public decimal allin_wins;
        public decimal max_gain;
    }

    /// <summary>
    /// One row per combination code, with how many times the user has made it.
    /// </summary>
    [Serializable]
    public class Combo
    {
        public string user_id;
        public string code;
        public int count;
    }

    [Serializable]
    public class Achievements
    {
        public string user_id;
        public int achievement_id;
        public int collected;
        public int count;
        public string temp;
        public Achievement achievement;
    }

    [Serializable]
    public class Achievement
    {
        public int id;
        public int level_id;
        public string name;
        public string description;
        public string type;
        public string field;
        public decimal amount;
        public string reward;
        public string xp;
        public string bonus;
        public string vip_xp;
        public string vip_bonus;
        public string pic;
    }

    [Serializable]
    public class Gifts
    {
        public int gift_id;
        public Sender sender;
        public int time;
        public string date;

        [Serializable]
        public class Sender
        {
            public string name;
            public string photo;
            public string id;
        }
    }
}

/// <summary>
/// success is an auto-property while info is a field, so a reader that maps only fields or only
/// properties fills just one of them.
/// </summary>
public class GetUserInfoResponce
{
    public bool success { get; set; }

    public CurrentUserInfo info;
}

[Serializable]
public class CurrentUserInfo
{
    public int id;
    public string name;
    public string photo;
    public int age;
    public string gender;
    public int level;
    public int experience;
    public decimal balance;
    public decimal max_amount;
    public int createTime;
    public string facebookId;
    public string country;
    public int vip;
    public string buddies;
}

public class UpdateUsrInfoData
{
	public bool success;
	public CurrentUserInfo player;
}

/// <summary>
/// Its nested Achievement differs from UserProfile.Achievement: level_id is a string here, bonus is
/// a decimal, and cards, game, section, repeat, done and collected are extra fields.
/// </summary>
[Serializable]
public class Achievements
{
    public bool success;
    public List<Achievement> achievements;

    [Serializable]
    public class Achievement
    {
        public int id;
        public string level_id;
        public string name;
        public string description;
        public string type;
        public string field;
        public decimal amount;
        public string reward;
        public string xp;
        public decimal bonus;
        public string vip_xp;
        public string vip_bonus;
        public string pic;
        public string cards;
        public string game;
        public int section;
        public string repeat;
        public string done;
        public string collected;
    }
}
