namespace Domain
{
	public class Result
	{
		public bool Ok { get; set; }
		public string Msg { get; set; }
		public object Data { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// The message starts empty: handlers read any other message as a refusal.
		/// </summary>
		public Result()
		{
			Msg = "";
		}

		public Result(string msg)
		{
			Msg = msg;
		}

		public Result(string msg, bool ok)
		{
			Msg = msg;
			Ok = ok;
		}
	}
}
