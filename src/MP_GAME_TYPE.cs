/// <summary>
/// Game types as the server names them in roomInfo.gameType.
/// </summary>
public enum MP_GAME_TYPE
{
    MP_POKER,
    MP_POKER_SITNGO
}
