/// <summary>
/// Server messages compared with MessageData.message.
/// </summary>
public static class ServerMsg
{
    public const IncommingMessage checkBack = IncommingMessage.SitBack;
}
