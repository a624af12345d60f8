namespace Services.Commands
{
	/// <summary>
	/// A new account is taken like a login; a refusal goes back to the SignUp screen.
	/// </summary>
	public class SignUpHandler : LoginHandler
	{
		public override object GetKey()
		{
			return "SignUp";
		}

		protected override string GetErrorScreen()
		{
			return "SignUp";
		}
	}
}
