/// <summary>
/// Login types as the byte playfabManager.SetLoginType takes (the values of its login* constants).
/// </summary>
public static class logintype
{
	public const byte none = playfabManager.loginNotSet;
	public const byte facebook = playfabManager.loginFacebook;
}
