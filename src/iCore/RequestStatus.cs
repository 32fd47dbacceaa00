namespace iCore
{
    /// <summary>
    /// Result of a request.
    /// </summary>
    public enum RequestStatus
    {
        ERROR,
        OK,
        TimeOut
    }
}
