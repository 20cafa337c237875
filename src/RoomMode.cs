// room.GetMode() 값
public static class RoomMode
{
    /// <summary>
    /// Plain int constants, compared directly with the room's mode value.
    /// </summary>
    public const int Normal = 0;
    public const int ZombieSurvival = 1;
}
