/// <summary>
/// Colours of chat lines; System lines are shown red.
/// </summary>
public class ChatClient
{
    public static class MessageColor
    {
        public const TextColor System = TextColor.red;
    }
}
