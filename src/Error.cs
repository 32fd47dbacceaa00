/// <summary>
/// Keys of ErrorMsg: a send-chips limit of zero is the daily limit, an amount above the balance is
/// not enough chips.
/// </summary>
public enum Error
{
    Daily_Limit_Reached,
    Not_Enough_Chips
}
