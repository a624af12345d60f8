namespace Domain
{
	/// <summary>
	/// One condition of a repository query: Field Op Value. Operators: "=", "!=", "&lt;", "&gt;",
	/// "&lt;=", "&gt;=", "LIKE" (a value without % is matched anywhere in the field), "Bits" (all
	/// bits of the value set in the field) and "NotBits" (none of them set). Pseudo-fields:
	/// "LimitStart" skips that many results; "&lt;Class&gt;Ids" (e.g. "AnimalIds") takes a
	/// comma-separated id list; "&lt;Class&gt;X" on a class without such a field means its own
	/// field X (e.g. "GuildId" and "GuildName" on guilds are Id and Name).
	/// </summary>
	public class QueryParams
	{
		public const string LimitStart = "LimitStart";

		public QueryParams()
		{
			Op = "=";
		}

		public QueryParams(string field, object value, string op = "=")
		{
			Field = field;
			Value = value;
			Op = op;
		}

		public string Field { get; set; }
		public object Value { get; set; }
		public string Op { get; set; }
	}
}
