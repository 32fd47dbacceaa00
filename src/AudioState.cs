/// <summary>
/// Names audio modes for playing or muting music, sound effects, or both.
/// </summary>
public enum AudioState{
    PlayAll,
    PlayMusic,
    PlaySFX,
    MuteMusic,
    MuteSFX,   
    MuteAll,
}
