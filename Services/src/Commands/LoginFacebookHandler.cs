namespace Services.Commands
{
	/// <summary>
	/// A login through the social network is taken like a login with e-mail and password.
	/// </summary>
	public class LoginFacebookHandler : LoginHandler
	{
		public override object GetKey()
		{
			return "LoginFacebook";
		}
	}
}
