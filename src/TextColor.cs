/// <summary>
/// Names the text colours, with empty as the first value.
/// </summary>
public enum TextColor
{
    empty,
    lime,
    yellow,
    blue,
    red,
    white,
}
