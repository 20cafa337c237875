/// <summary>
/// Logged out, or logged in through one of two named providers.
/// </summary>
public enum LoginState
{
    Logout,
    LoginByGoogle,
    LoginByFacebook
}
