/*
 * One finishing place of a sit-and-go game. The constructor copies its nine arguments into the
 * matching fields, and every value except place is kept as a string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SitNGoWinner
{
    public string amount;
    public string balance;
    public string playerId ;
    public string name;
    public string gameId;
    public string roomId;
    public string experience;
    public int place;
    public string photo;

    /// <summary>
    /// There is no parameterless constructor, so code creating one with new must pass all nine
    /// values.
    /// </summary>
    public SitNGoWinner(string Amount, string Balance, string PlayerId, string Name, string GameId, string RoomId, string Experience, int Place, string Photo)
    {
        this.amount = Amount;
        this.balance = Balance;
        this.playerId = PlayerId;
        this.name = Name;
        this.gameId = GameId;
        this.roomId = RoomId;
        this.experience = Experience;
        this.place = Place;
        this.photo = Photo;
    }
}
