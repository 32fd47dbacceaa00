/// <summary>
/// Lists the kinds of room a player can be in, including PvpReady, PvpAccept and Both.
/// </summary>
public enum CurrentRoom {
	Public, 
	Private, 
	SitnGo, 
	Vip,
	PvpReady,
	PvpAccept,
	Highroller,
    SpinNGo,
    Both
}
