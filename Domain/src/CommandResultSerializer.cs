using System;
using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// Command batches and result batches as text, in the DomainSerializer format.
	/// </summary>
	public class CommandResultSerializer
	{
		public string SerializeCommands(IList<Command> commands)
		{
			return DomainSerializer.Serialize(new List<Command>(commands ?? new List<Command>()));
		}

		public IList<Command> DeserializeCommands(string text)
		{
			object obj = DeserializeText(text);
			List<Command> list = obj as List<Command>;
			if (list != null)
			{
				return list;
			}
			list = new List<Command>();
			Command comm = obj as Command;
			if (comm != null)
			{
				list.Add(comm);
			}
			return list;
		}

		public string SerializeResults(IList<Result> results)
		{
			return DomainSerializer.Serialize(new List<Result>(results ?? new List<Result>()));
		}

		public IList<Result> DeserializeResults(string text)
		{
			object obj = DeserializeText(text);
			List<Result> list = obj as List<Result>;
			if (list != null)
			{
				return list;
			}
			list = new List<Result>();
			Result res = obj as Result;
			if (res != null)
			{
				list.Add(res);
			}
			return list;
		}

		/// <summary>
		/// One text from the server may hold a single result or a whole batch; text that is no
		/// serialized result gives an empty list.
		/// </summary>
		public IList<Result> DeserializeResultsFromRealtimeServer(string text)
		{
			return DeserializeResults(text);
		}

		private object DeserializeText(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			try
			{
				return DomainSerializer.Deserialize(text, typeof(object));
			}
			catch (Exception e)
			{
				LocalTrace.TraceException(e, "Unreadable command or result text");
				return null;
			}
		}
	}
}
