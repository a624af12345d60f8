using System;
using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// The privacy policy shown in the game, one section per page. Sections are separated by a
	/// blank line.
	/// </summary>
	public static class PrivacyPolicy
	{
		public const string Text =
			"Privacy Policy\n" +
			"This policy tells what the game keeps about you and why.\n" +
			"\n" +
			"What we keep\n" +
			"Your account: the name, e-mail address and password you sign up with, and the characters, items and progress of your games.\n" +
			"\n" +
			"On your device\n" +
			"The game keeps your login choice, your sound setting and a copy of your game data in its data folder, so that you can play on where you stopped.\n" +
			"\n" +
			"On our server\n" +
			"When you play online, your account and game data are kept on the game's server so that other players can meet you, trade and compete with you.\n" +
			"\n" +
			"What we share\n" +
			"Other players see your names, your characters and what you offer them. We give your data to no one else.\n" +
			"\n" +
			"Your choice\n" +
			"You may play locally without an account. To have your account removed, write to us through the game's support page.";

		/// <summary>
		/// The sections of the policy, in order, without empty ones.
		/// </summary>
		public static IList<string> SplitText()
		{
			List<string> sections = new List<string>();
			string text = Text.Replace("\r\n", "\n");
			foreach (string part in text.Split(new string[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				string section = part.Trim();
				if (section.Length > 0)
				{
					sections.Add(section);
				}
			}
			return sections;
		}
	}
}
