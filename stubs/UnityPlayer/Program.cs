// Stand-in for the Unity player: a console host that does Unity's part (scene load, frame loop, input) for the client scripts.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityPlayer
{
	public static class Program
	{
		private const string Usage = "usage: UnityPlayer <Prefix>[Test|Live]Load | <Prefix>Main [--data DIR] [--set KEY=VALUE ...]\n"
			+ "commands, one a line: show | click <Screen> <Button> | type <Screen> <Input> <text> | check <Screen> <Checkbox> true|false\n"
			+ "  | select <Screen> <PopupList> <item> | drag <Object|x,y> <Object|x,y> (mouse press, move, release) | key <KeyCode> [frames held] | frames <N> (run in time, 60 a second) | quit";

		public static int Main(string[] args)
		{
			string start = null;
			string data = null;
			List<KeyValuePair<string, string>> settings = new List<KeyValuePair<string, string>>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length)
				{
					data = args[++i];
				}
				else if (args[i] == "--set" && i + 1 < args.Length)
				{
					string pair = args[++i];
					int eq = pair.IndexOf('=');
					if (eq <= 0)
					{
						Console.Error.WriteLine("--set needs KEY=VALUE, got " + pair);
						return 2;
					}
					settings.Add(new KeyValuePair<string, string>(pair.Substring(0, eq), pair.Substring(eq + 1)));
				}
				else if (start == null && !args[i].StartsWith("--"))
				{
					start = args[i];
				}
				else
				{
					Console.Error.WriteLine(Usage);
					return 2;
				}
			}
			if (start == null)
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}

			// As in a Unity player, what the game writes to the console goes to the log (standard
			// error); standard output shows the screens.
			TextWriter screen = Console.Out;
			Console.SetOut(Console.Error);

			string error = Player.Start(start, data ?? "PlayerData", settings);
			if (error != null)
			{
				Console.Error.WriteLine(error);
				return 2;
			}
			screen.Write(Player.Settle());
			screen.Flush();

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0)
				{
					continue;
				}
				if (line == "quit")
				{
					break;
				}
				screen.WriteLine("> " + line);
				screen.Write(Player.Run(line));
				screen.Flush();
				if (Player.Quit)
				{
					break;
				}
			}
			return 0;
		}
	}
}
