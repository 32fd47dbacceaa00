/// <summary>
/// Lists the room kinds to pick from, with Choose as the last value.
/// </summary>
public enum Rooms {
Public,
Private,
Vip,
SitnGo,
AllIn,
Highroller,
SpinNGo,
Choose
}
