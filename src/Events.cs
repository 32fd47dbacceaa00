/*
 * Payload shapes for table events: joins and leaves, deals, blinds, betting actions, rounds and
 * community cards, showdowns, winners, buy-ins, sit-ins, stop-playing, wait-list updates, inbox
 * gifts and errors. Most carry roomId and gameId, so a handler can tie an event to a table and a
 * hand, and they name players by an int playerId. Members are mostly auto-properties, which
 * Unity's JsonUtility does not serialize, so filling these types takes a serializer that binds
 * properties.
 */
using UnityEngine;
using UnityEngine.UI;

// -----------------------------------------
// joinRoomEvent
public class JoinRoomEventObject
{
    public string status { get; set; }
    public int playerId { get; set; }
    public string roomId { get; set; }
}

// -----------------------------------------
// roundEvent
public class RoundEventObject
{
	public string roomId { get; set; }
	/// <summary>
	/// round is a string rather than a number, and bankAmount is a decimal like every chip amount
	/// in these events.
	/// </summary>
	public string round { get; set; }
	public string[] communityCards { get; set; }
	public decimal bankAmount { get; set; }
	public string gameId { get; set; }
}

// -----------------------------------------
// callEvent
public class CallEventObject
{
	public decimal amount { get; set; }
	public string roomId { get; set; }
	public decimal currentBetAmount { get; set; }
	public int playerId { get; set; }
	public string gameId { get; set; }
}

// -----------------------------------------
//  nextPlayerEvent
public class NextPlayerEventObject
{
	public string roomId { get; set; }
	public decimal lastRaiseAmount { get; set; }
	public decimal currentBetAmount { get; set; }
	public int playerId { get; set; }
	public Actions actions { get; set; }
	public string gameId { get; set; }
}

// -----------------------------------------
// raiseEvent
public class RaiseEventObject
{
	public decimal amount { get; set; }
	public string roomId { get; set; }
	public decimal currentBetAmount { get; set; }
	public decimal raisedAmount { get; set; }
	public int playerId { get; set; }
	public string gameId { get; set; }
}

// -----------------------------------------
// Communitycards
public class CommunityCardsEventObject
{
	public string roomId { get; set; }
	public string[] communityCards { get; set; }
	public string gameId { get; set; }
}

// -----------------------------------------
// checkEvent
public class CheckEventObject
{
	public decimal currentBetAmount { get; set; }
	public int playerId { get; set; }
	public string roomId { get; set; }
	public string gameId { get; set; }
}

// -----------------------------------------
// AllInEvent
public class AllInEventObject
{
	public decimal amount { get; set; }
	public string roomId { get; set; }
	public decimal currentBetAmount { get; set; }
	public int playerId { get; set; }
	public string gameId { get; set; }
}

// -----------------------------------------
// ShowHandEvent
public class ShowHandEventObject
{
	public string[] pocketCards{ get; set; }
	public string[] communityCards { get; set; }
	public string shortDescription { get; set; }
	public int playerId { get; set; }
	public string description { get; set; }
	public string gameId { get; set; }
}

// -----------------------------------------
// WinnerEventObject
public class Winner
{
	public decimal amount { get; set; }
	public int playerId { get; set; }
	public string userName { get; set; }
	public string shortDescription { get; set; }
	public string description { get; set; }
	public string[] comboCards { get; set; }

}
/// <summary>
/// winners, loosers and rest all use the Winner shape, so each entry carries an amount, a player
/// id, a name, hand descriptions and comboCards.
/// </summary>
public class WinnerEventObject
{
	/// <summary>
	/// auto is a plain field, the only member of this class that is not a property.
	/// </summary>
	public bool auto;
	public Winner[] winners { get; set; }
	public Winner[] loosers { get; set; }
    public string gameId { get; set; }
    public RoomUser[] players { get; set; }
    public string roomId { get; set; }
	public Winner[] rest { get; set; }
	public int pause { get; set; }
}

// -----------------------------------------
// DealEventObject
public class DealEventObject
{
	public string roomId { get; set; }
	/// <summary>
	/// ante is an int while smallBet is a decimal, and players embeds full RoomUser records.
	/// </summary>
	public int ante { get; set; }
    public decimal smallBet { get; set; }
    public RoomUser[] players { get; set; }
    public string gameId { get; set; }
}

// -----------------------------------------
// BlindEvent
public class BlindEventObject
{
	public decimal amount { get; set; }
	public int playerId { get; set; }
	public string roomId { get; set; }
	public string gameId { get; set; }
}

// -----------------------------------------
// FoldEvent
public class FoldEventObject
{
	public string gameId { get; set; }
	/// <summary>
	/// Carries both a full RoomUser and a separate playerId.
	/// </summary>
	public RoomUser player { get; set; }
	public int playerId { get; set; }
	public string roomId { get; set; }
}

// -----------------------------------------
// LeaveRoomEvent
public class LeaveRoomEventObject
{
    public string roomId { get; set; }
    public int playerId { get; set; }
}

// -----------------------------------------
// SetInEvent
public class SetInEventObject
{
	public decimal amount { get; set; }
	/// <summary>
	/// balance is a string here, while BuyInEventObject and StopPlayingEventObject carry balance as
	/// a decimal.
	/// </summary>
	public string balance { get; set; }
	public RoomUser player { get; set; }
	public int playerId { get; set; }
	public string roomId { get; set; }
}

/// <summary>
/// Error reply for a sit-in: a cause text, an int code and a success flag.
/// </summary>
public class SetInErrorObject
{
	public string cause { get; set; }
	public int code { get; set; }
	public bool success { get; set; }
}

// -----------------------------------------
// BuyInEvent
public class BuyInEventObject
{
	/// <summary>
	/// buyIn and balance are both decimals, sent alongside a string status.
	/// </summary>
	public decimal balance { get; set; }
	public decimal buyIn { get; set; }
    public string gameId { get; set; }
    public int playerId { get; set; }
    public string roomId { get; set; }
	public string status { get; set; }
}

// -----------------------------------------
// StopPlayingEvent
public class StopPlayingEventObject
{
    public decimal amount { get; set; }
    public decimal balance { get; set; }
    public bool forced { get; set; }
    public int playerId { get; set; }
    public string roomId { get; set; }
	public string status {get; set;}
}

// -----------------------------------------
// UpdateWaitListEvent
public class UpdateWaitListData
{
    public string action { get; set; }
    public string roomId { get; set; }
    public int index { get; set; }
    public int playerId { get; set; }
    public int waitingListLength { get; set; }
}

// -----------------------------------------
// InBox
public class InBoxEventData
{
    public int playerId { get; set; }
	public string gameId {get; set;}
    /// <summary>
    /// Value holds the type string, gift, sender and roomId. Its Gift and Sender are the nested
    /// types below, not GiftsHolder.Gift or the top-level Sender.
    /// </summary>
    public Value value { get; set; }

    public class Value
    {
        public string type { get; set; }
        public Gift gift { get; set; }
        public Sender sender { get; set; }
        public string roomId { get; set; }
    }

    public class Gift
    {
        public string id { get; set; }
        public string name { get; set; }
        public string w { get; set; }
        public string h { get; set; }
        public string pic { get; set; }
    }

    /// <summary>
    /// This nested Sender hides the top-level Sender inside InBoxEventData. It uses plain fields
    /// and an int id, where the top-level one has a string id.
    /// </summary>
    public class Sender
    {
        public int id;
        public string name;
    }
}

// -----------------------------------------
// ErrorEventData
public class ErrorEventData
{
	/// <summary>
	/// ErrorEventData uses plain fields rather than properties, unlike most event types here.
	/// </summary>
	public string cause;
	public string action;
	public int code;
}
