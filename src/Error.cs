/// <summary>
/// Keys of ErrorMsg. The server-named keys the send-chips replies use are aliases of the two
/// messages ErrorMsg registers: a zero amount is the daily limit, an amount above the balance is
/// not enough chips.
/// </summary>
public enum Error
{
    Daily_Limit_Reached,
    Not_Enough_Chips,
    PYTHON_USERS_BALANCE_ERROR = Daily_Limit_Reached,
    BALANCE_ERROR = Not_Enough_Chips,
    dailySendChipsLimitError = Daily_Limit_Reached,
    notEnoughChipsError = Not_Enough_Chips
}
