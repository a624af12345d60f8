using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// Extra results gathered while a command runs; the dispatcher sends them with the command's own result.
	/// </summary>
	public class ResultSet
	{
		public IList<Result> Results { get; set; }

		public ResultSet()
		{
			Results = new List<Result>();
		}

		public void AddResult(Result res)
		{
			if (res == null)
			{
				return;
			}
			if (Results == null)
			{
				Results = new List<Result>();
			}
			Results.Add(res);
		}
	}
}
