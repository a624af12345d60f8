/*
 * Every public method takes the factory's Lock and fetches the table's info from the factory,
 * which says whether the key column holds numbers and which columns exist. Ids come in as strings
 * and Key turns them into the key column's form. Writes go through WriteRow inside a transaction,
 * so a newly reserved id and its object are committed together or not at all. Queries get their
 * conditions from BuildConditions and their objects from ReadObjects, and they skip rows whose
 * Data is still NULL.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Domain;
using Microsoft.Data.Sqlite;

namespace Services
{
	/// <summary>
	/// The objects of one class in its SQLite table (see DbRepositoryFactory). Every write stores the
	/// JSON in Data and copies each other column from the object's field of the same name, so
	/// columns and object always agree. Values always go in as parameters.
	/// </summary>
	public class DbRepository<T> : IQueryRepository<T>
	{
		private DbRepositoryFactory _fact;
		private bool _textKey;

		public DbRepository(DbRepositoryFactory fact, bool textKey)
		{
			_fact = fact;
			_textKey = textKey;
		}

		protected string Table
		{
			// The class name plus "s", in double quotes: DataUser maps to the table "DataUsers".
			get { return "\"" + typeof(T).Name + "s\""; }
		}

		/// <summary>
		/// The alias of the table in raw conditions: the first letter, lower case, of the last word
		/// of the class name, so PelnevikGuild (and any other guild class) is "g".
		/// </summary>
		protected string Alias
		{
			get
			{
				string name = typeof(T).Name;
				int i = name.Length - 1;
				// Walks back from the end to the last capital letter: WorldSimActionList stops at
				// L and gives "l", and a name with no capital after its first letter stops at
				// index 0.
				while (i > 0 && !char.IsUpper(name[i]))
				{
					i--;
				}
				return char.ToLowerInvariant(name[i]).ToString();
			}
		}

		public T Load(string id)
		{
			// An empty id, an id an integer key can't parse, a missing row and a row with NULL
			// Data all give default(T) rather than an error.
			if (string.IsNullOrEmpty(id))
			{
				return default(T);
			}
			lock (_fact.Lock)
			{
				DbTableInfo table = _fact.GetTable(typeof(T), _textKey);
				object key = Key(table, id);
				if (key == null)
				{
					return default(T);
				}
				using (SqliteCommand cmd = _fact.Command("SELECT Data FROM " + Table + " WHERE Id = @id"))
				{
					cmd.Parameters.AddWithValue("@id", key);
					object data = cmd.ExecuteScalar();
					if (data == null || data is DBNull)
					{
						return default(T);
					}
					return DomainSerializer.Deserialize<T>((string)data);
				}
			}
		}

		public T SimpleLoad(string id)
		{
			return Load(id);
		}

		public bool Save(T obj)
		{
			return Save(obj, "");
		}

		public bool Save(T obj, string id)
		{
			if (obj == null)
			{
				return false;
			}
			lock (_fact.Lock)
			{
				DbTableInfo table = _fact.GetTable(typeof(T), _textKey);
				using (SqliteTransaction trans = _fact.Connection.BeginTransaction())
				{
					if (string.IsNullOrEmpty(id))
					{
						// With no id given, a fresh row id is reserved inside this same
						// transaction, so if the write fails the reserved row is rolled back with
						// it.
						if (RepositoryUtils.NeedsNewId(obj))
						{
							RepositoryUtils.SetId(obj, InsertEmptyRow(table, 0, trans));
						}
						id = RepositoryUtils.GetIdString(obj);
					}
					object key = Key(table, id);
					if (key == null)
					{
						// Unlike Load and Delete, a bad id throws here, so Save returns true
						// whenever it returns at all.
						throw new ArgumentException("Bad id '" + id + "' for " + typeof(T).Name);
					}
					WriteRow(table, obj, key, trans);
					trans.Commit();
				}
				return true;
			}
		}

		public bool Delete(T obj)
		{
			string id = RepositoryUtils.GetIdString(obj);
			if (string.IsNullOrEmpty(id))
			{
				return false;
			}
			lock (_fact.Lock)
			{
				DbTableInfo table = _fact.GetTable(typeof(T), _textKey);
				object key = Key(table, id);
				if (key == null)
				{
					return false;
				}
				using (SqliteCommand cmd = _fact.Command("DELETE FROM " + Table + " WHERE Id = @id"))
				{
					cmd.Parameters.AddWithValue("@id", key);
					// True only when a row was removed, so an id that is not stored gives false.
					return cmd.ExecuteNonQuery() > 0;
				}
			}
		}

		public IList<T> LoadAll(string parentId)
		{
			if (string.IsNullOrEmpty(parentId))
			{
				return LoadQuery(new List<QueryParams>());
			}
			// RepositoryParents names the field that links T to its parent; a type without one
			// throws rather than loading everything.
			string parentField = RepositoryParents.GetParentField(typeof(T));
			if (parentField == null)
			{
				throw new InvalidOperationException("No parent field known for " + typeof(T).Name);
			}
			return LoadQuery(new List<QueryParams>() { new QueryParams(parentField, parentId) });
		}

		public IList<T> LoadQuery(IList<QueryParams> parameters)
		{
			lock (_fact.Lock)
			{
				DbTableInfo table = _fact.GetTable(typeof(T), _textKey);
				// The command starts empty because BuildConditions must add its parameters before
				// the surrounding SQL is known.
				using (SqliteCommand cmd = _fact.Command(""))
				{
					string where = BuildConditions(table, parameters, cmd);
					int start = RepositoryUtils.GetLimitStart(parameters);
					// Ordering by Id keeps the row order fixed, so the same offset always skips
					// the same rows.
					cmd.CommandText = "SELECT Data FROM " + Table + " WHERE Data IS NOT NULL" + where + " ORDER BY Id";
					if (start > 0)
					{
						// SQLite only accepts OFFSET after a LIMIT, and LIMIT -1 means no limit. A
						// start of 20 skips the first 20 rows by Id; a start of 0 or below adds
						// neither clause.
						cmd.CommandText += " LIMIT -1 OFFSET @limitStart";
						cmd.Parameters.AddWithValue("@limitStart", start);
					}
					return ReadObjects(cmd);
				}
			}
		}

		/// <summary>
		/// A raw query is an SQL condition on the table (alias, see Alias) that ends in a column;
		/// " = @value" is appended, then the parentheses it leaves open are closed.
		/// </summary>
		public IList<T> QueryOnOneField(string field, string value, bool isRawQuery = false)
		{
			if (!isRawQuery)
			{
				return LoadQuery(new List<QueryParams>() { new QueryParams(field, value) });
			}
			// Counts the parentheses the raw condition leaves open. For "g.Id IN (SELECT GuildId
			// FROM m WHERE m.UserId" the count is 1, so the SQL ends "m.UserId = @value)". A
			// surplus of closing parentheses adds none.
			int open = 0;
			foreach (char c in field)
			{
				if (c == '(')
				{
					open++;
				}
				else if (c == ')')
				{
					open--;
				}
			}
			lock (_fact.Lock)
			{
				_fact.GetTable(typeof(T), _textKey);
				// The outer parentheses keep an OR inside the raw condition from escaping the Data
				// IS NOT NULL test.
				string sql = "SELECT " + Alias + ".Data FROM " + Table + " " + Alias + " WHERE " + Alias + ".Data IS NOT NULL AND ("
					+ field + " = @value" + new string(')', Math.Max(0, open)) + ") ORDER BY " + Alias + ".Id";
				using (SqliteCommand cmd = _fact.Command(sql))
				{
					// A null value is bound as SQL NULL, and "= NULL" matches no row.
					cmd.Parameters.AddWithValue("@value", (object)value ?? DBNull.Value);
					return ReadObjects(cmd);
				}
			}
		}

		public bool AddAmount(long id, string field, double amount)
		{
			// The field is changed on the loaded object, so WriteRow stores the new total in both
			// the JSON and the column. When AddToField returns null, nothing is written.
			return Change(id, obj => RepositoryUtils.AddToField(obj, field, amount) != null);
		}

		public bool SetValue(long id, string field, string val)
		{
			return Change(id, obj => RepositoryUtils.SetField(obj, field, val) != null);
		}

		public bool SaveWithExtraRestrictions(T obj, IList<QueryParams> extra)
		{
			// The object is written only if its row exists with Data and meets every extra
			// condition. The check and the write share one transaction under the lock.
			string id = RepositoryUtils.GetIdString(obj);
			if (obj == null || string.IsNullOrEmpty(id))
			{
				return false;
			}
			lock (_fact.Lock)
			{
				DbTableInfo table = _fact.GetTable(typeof(T), _textKey);
				object key = Key(table, id);
				if (key == null)
				{
					return false;
				}
				// Columns are added before the transaction, as adding one runs a transaction of its own.
				using (SqliteCommand prep = _fact.Command(""))
				{
					BuildConditions(table, extra, prep);
				}
				using (SqliteTransaction trans = _fact.Connection.BeginTransaction())
				{
					using (SqliteCommand cmd = _fact.Command("", trans))
					{
						// Built a second time because parameters belong to a command; by now every
						// column exists, so no column is added inside this transaction.
						string where = BuildConditions(table, extra, cmd);
						cmd.CommandText = "SELECT COUNT(*) FROM " + Table + " WHERE Data IS NOT NULL AND Id = @id" + where;
						cmd.Parameters.AddWithValue("@id", key);
						if (Convert.ToInt64(cmd.ExecuteScalar(), CultureInfo.InvariantCulture) < 1)
						{
							// Returning here disposes the transaction without a commit, so nothing
							// is written.
							return false;
						}
					}
					WriteRow(table, obj, key, trans);
					trans.Commit();
				}
				return true;
			}
		}

		/// <summary>
		/// Reserves a row (with no object yet) and returns its id, at least minId.
		/// </summary>
		public long CreateNewRowId(T obj, int minId)
		{
			lock (_fact.Lock)
			{
				DbTableInfo table = _fact.GetTable(typeof(T), _textKey);
				using (SqliteTransaction trans = _fact.Connection.BeginTransaction())
				{
					// With obj null the row keeps NULL Data. Queries skip it and Load treats it as
					// absent until a Save with that id fills it.
					long id = InsertEmptyRow(table, minId, trans);
					if (obj != null)
					{
						RepositoryUtils.SetId(obj, id);
						WriteRow(table, obj, id, trans);
					}
					trans.Commit();
					return id;
				}
			}
		}

		/// <summary>
		/// Loads, changes and writes back one object in one transaction.
		/// </summary>
		protected bool Change(long id, Func<T, bool> change)
		{
			lock (_fact.Lock)
			{
				DbTableInfo table = _fact.GetTable(typeof(T), _textKey);
				using (SqliteTransaction trans = _fact.Connection.BeginTransaction())
				{
					T obj = default(T);
					using (SqliteCommand cmd = _fact.Command("SELECT Data FROM " + Table + " WHERE Id = @id", trans))
					{
						// The long id is bound as a number for integer keys and as invariant text
						// otherwise, the same forms Key gives.
						cmd.Parameters.AddWithValue("@id", table.IntegerKey ? id : id.ToString(CultureInfo.InvariantCulture));
						object data = cmd.ExecuteScalar();
						if (data != null && !(data is DBNull))
						{
							obj = DomainSerializer.Deserialize<T>((string)data);
						}
					}
					// No row, an empty row, a null deserialize and a change returning false all
					// leave the row unwritten. Because the load and the write share one locked
					// transaction, two changes can't interleave and lose an update.
					if (obj == null || !change(obj))
					{
						return false;
					}
					WriteRow(table, obj, table.IntegerKey ? id : id.ToString(CultureInfo.InvariantCulture), trans);
					trans.Commit();
					return true;
				}
			}
		}

		/// <summary>
		/// The id as the key column holds it; null when a number is needed and id is none.
		/// </summary>
		private object Key(DbTableInfo table, string id)
		{
			if (!table.IntegerKey)
			{
				return id;
			}
			long num;
			// NumberStyles.Integer allows surrounding spaces and a sign, so " 42 " gives 42 and
			// "4x" gives null.
			if (!long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
			{
				return null;
			}
			return num;
		}

		private long InsertEmptyRow(DbTableInfo table, int minId, SqliteTransaction trans)
		{
			if (!table.IntegerKey)
			{
				throw new InvalidOperationException(typeof(T).Name + " ids are not numbers, so none can be made");
			}
			// The row gets minId when that is above every stored Id; otherwise NULL lets SQLite
			// choose, and last_insert_rowid() returns the id it got. With a largest Id of 40,
			// minId 100 gives 100, while minId 10 (or 0) leaves the choice to SQLite, normally 41.
			using (SqliteCommand cmd = _fact.Command("INSERT INTO " + Table + " (Id) VALUES (CASE WHEN @min > (SELECT IFNULL(MAX(Id), 0) FROM "
				+ Table + ") THEN @min ELSE NULL END); SELECT last_insert_rowid();", trans))
			{
				cmd.Parameters.AddWithValue("@min", minId);
				return Convert.ToInt64(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);
			}
		}

		private void WriteRow(DbTableInfo table, object obj, object key, SqliteTransaction trans)
		{
			// The runtime type is used, so a subclass's properties are found for columns that T
			// lacks.
			Type type = obj.GetType();
			StringBuilder cols = new StringBuilder("Id, Data");
			StringBuilder vals = new StringBuilder("@id, @data");
			using (SqliteCommand cmd = _fact.Command("", trans))
			{
				cmd.Parameters.AddWithValue("@id", key);
				cmd.Parameters.AddWithValue("@data", DomainSerializer.Serialize(obj));
				int i = 0;
				foreach (string col in table.Columns)
				{
					if (string.Equals(col, "Id", StringComparison.OrdinalIgnoreCase) || string.Equals(col, "Data", StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}
					// A column without a matching property is written from ToDbValue(null).
					// Parameters are numbered @c0, @c1 in column order.
					PropertyInfo prop = RepositoryUtils.FindProperty(type, col);
					cols.Append(", \"" + col + "\"");
					vals.Append(", @c" + i);
					cmd.Parameters.AddWithValue("@c" + i, DbRepositoryFactory.ToDbValue(prop == null ? null : prop.GetValue(obj, null)));
					i++;
				}
				// INSERT OR REPLACE writes the whole row, so a new id inserts and an existing one
				// is overwritten with the object's current JSON and fields.
				cmd.CommandText = "INSERT OR REPLACE INTO " + Table + " (" + cols + ") VALUES (" + vals + ")";
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// " AND ..." for each parameter (LimitStart aside), with the values added to cmd. Field
		/// names must be fields of the class (or its pseudo-fields), so they are safe in the SQL.
		/// </summary>
		private string BuildConditions(DbTableInfo table, IList<QueryParams> parameters, SqliteCommand cmd)
		{
			StringBuilder sb = new StringBuilder();
			if (parameters == null)
			{
				return "";
			}
			int n = 0;
			foreach (QueryParams qp in parameters)
			{
				// LimitStart only sets the offset that LoadQuery reads through GetLimitStart, so
				// it adds no condition.
				if (qp == null || qp.Field == QueryParams.LimitStart)
				{
					continue;
				}
				if (!RepositoryUtils.IsIdentifier(qp.Field))
				{
					throw new ArgumentException("Bad query field " + qp.Field);
				}
				// Each condition gets its own parameter, @q0, @q1 and so on, so two conditions on
				// one field don't clash.
				string p = "@q" + n++;
				if (RepositoryUtils.IsIdListField(typeof(T), qp.Field))
				{
					List<string> names = new List<string>();
					// Each id that Key accepts gets a parameter such as @q0_0; ids it rejects are
					// dropped.
					foreach (string id in RepositoryUtils.SplitIds(qp.Value))
					{
						string pi = p + "_" + names.Count;
						object key = Key(table, id);
						if (key == null)
						{
							continue;
						}
						names.Add(pi);
						cmd.Parameters.AddWithValue(pi, key);
					}
					// With no usable id the condition is "AND 0", which matches no row rather than
					// every row.
					sb.Append(names.Count == 0 ? " AND 0" : " AND Id IN (" + string.Join(", ", names) + ")");
					continue;
				}
				PropertyInfo prop = RepositoryUtils.ResolveField(typeof(T), qp.Field);
				if (prop == null)
				{
					throw new ArgumentException("No field " + qp.Field + " on " + typeof(T).Name);
				}
				string column = prop.Name;
				if (!string.Equals(column, "Id", StringComparison.OrdinalIgnoreCase))
				{
					// Ensures the column exists before it is compared; the Id key column, in any
					// casing, is left alone.
					_fact.EnsureColumn(typeof(T), table, column);
				}
				else
				{
					column = "Id";
				}
				string op = (qp.Op ?? "=").Trim().ToUpperInvariant();
				if (op == "BITS" || op == "NOTBITS")
				{
					// BITS matches rows with all of the given bits set, and NOTBITS rows with none
					// of them. For value 6, Flags 7 gives 7 & 6 = 6, so BITS matches; Flags 1
					// gives 0, so NOTBITS matches.
					sb.Append(" AND (\"" + column + "\" & " + p + ") = " + (op == "BITS" ? p : "0"));
					cmd.Parameters.AddWithValue(p, Convert.ToInt64(qp.Value, CultureInfo.InvariantCulture));
					continue;
				}
				string sqlOp = RepositoryUtils.SqlOperator(qp.Op);
				if (sqlOp == null)
				{
					throw new ArgumentException("Unknown query operator " + qp.Op);
				}
				sb.Append(" AND \"" + column + "\" " + sqlOp + " " + p);
				cmd.Parameters.AddWithValue(p, sqlOp == "LIKE" ? RepositoryUtils.LikePattern(qp.Value) : DbRepositoryFactory.ToDbValue(qp.Value));
			}
			return sb.ToString();
		}

		protected IList<T> ReadObjects(SqliteCommand cmd)
		{
			List<T> list = new List<T>();
			using (SqliteDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					// Rows that deserialize to null are left out, so the list can be shorter than
					// the rows matched.
					T obj = DomainSerializer.Deserialize<T>(reader.GetString(0));
					if (obj != null)
					{
						list.Add(obj);
					}
				}
			}
			return list;
		}
	}
}
