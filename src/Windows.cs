/// <summary>
/// Lists the menu windows; UIMain.ChangeWindow takes one, e.g. Intro after a Facebook logout.
/// </summary>
public enum Windows
{
    Intro,
    Login,
    Main,
    FindRoom,
    CreateRoom,
    Shop,
    Setting
}
