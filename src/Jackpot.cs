/*
 * Jackpot record with int id and serverId; amount, timing, combination and odds are kept as
 * strings.
 */
using UnityEngine;

public class Jackpot {
    public int id;
    public int serverId;
    public string name;
    public string message;
    public string start;
    public string stop;
    public string amount;
    public string dx;
    public string dt;
    public string combination;
    public string odds;
    public string lastWinTime;
}
