namespace iCore
{
    /// <summary>
    /// Result of a request. OK, Ok, True, Success and SUCCESS are one value, 1: the code raises one
    /// spelling and its listeners test another, and casts (RequestStatus)1.
    /// </summary>
    public enum RequestStatus
    {
        ERROR,
        OK,
        TimeOut,
        Ok = OK,
        True = OK,
        Success = OK,
        SUCCESS = OK
    }
}

namespace Stores
{
}
