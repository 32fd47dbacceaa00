/// <summary>
/// Names the steps of winner handling, from moving chips to the user to resetting the table.
/// </summary>
public enum WinnerCheckState
{
    None, MoveChipsToUser, CheckShape, checkMoney, TableToDafault
}
