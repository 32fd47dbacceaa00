/// <summary>
/// Lists the visual skin variants: Casino, CasinoElite, CasinoGlobal and Gold.
/// </summary>
public enum GameSkinType
{
    Casino, CasinoElite, CasinoGlobal, Gold
}
