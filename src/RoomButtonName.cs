/// <summary>
/// Identifies room buttons: OpenMenu, Exit, JoinWL, LeaveWL, Rebuy, Play and Stop.
/// </summary>
public enum RoomButtonName
{
	OpenMenu, Exit, JoinWL, LeaveWL, Rebuy, Play, Stop
}
