/// <summary>
/// The two effects PlaySoundEffect maps to the button and purchase clips.
/// </summary>
public enum SoundEffect
{
    buttonSound1,
    buyComplete
}
