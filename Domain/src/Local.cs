using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// One localized text: its lower-case key and the text in each language.
	/// </summary>
	public class Local
	{
		public string Key { get; set; }
		public string ENDescription { get; set; }
		public string FRDescription { get; set; }

		/// <summary>
		/// Readies the table for lookups: keys are lower-cased and entries without a key dropped.
		/// </summary>
		public static void SetupForGame(GameData data)
		{
			if (data == null)
			{
				return;
			}
			if (data.Locals == null)
			{
				data.Locals = new List<Local>();
				return;
			}
			for (int i = data.Locals.Count - 1; i >= 0; i--)
			{
				Local local = data.Locals[i];
				if (local == null || string.IsNullOrEmpty(local.Key))
				{
					data.Locals.RemoveAt(i);
					continue;
				}
				local.Key = local.Key.ToLower();
			}
		}
	}
}
