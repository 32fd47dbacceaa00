/// <summary>
/// Defines buttons whose whole action runs through one parameterless Click method.
/// </summary>
public interface ICustomButton
{
    void Click();
}
