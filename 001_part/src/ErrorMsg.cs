using System.Collections.Generic;

/// <summary>
/// ErrorMsg static class
/// </summary>
public static class ErrorMsg
{
    // Members

    private static Dictionary<Error, string> errorHolder;

    // Construction

    /// <summary>
    /// ErrorMsg constructor
    /// </summary>
    static ErrorMsg()
    {
        // Only the Error values added below have a message. Any other value makes GetError throw
        // instead of returning a default.
        errorHolder = new Dictionary<Error, string>();

        errorHolder.Add(Error.Daily_Limit_Reached, "Daily Limit Reached!");
        errorHolder.Add(Error.Not_Enough_Chips, "You don't have enough chips!");
    }

    // Methods

    /// <summary>
    /// Get error
    /// </summary>
    public static string GetError(Error error)
    {
        // Indexer lookup, so an Error with no entry throws KeyNotFoundException rather than
        // returning null.
        return errorHolder[error];
    }
}
