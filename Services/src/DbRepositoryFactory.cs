using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Domain;
using Microsoft.Data.Sqlite;

namespace Services
{
	/// <summary>
	/// The server's repositories: one SQLite table per class, named "&lt;ClassName&gt;s", with an Id
	/// key, the columns queries filter on, and the whole object as JSON in Data. The tables come
	/// from data/DbSchema.sql, shipped beside this assembly; a class it does not list gets a table
	/// of Id and Data on first use, and a field a query needs gets its column then.
	/// </summary>
	public class DbRepositoryFactory : IRepositoryFactory
	{
		public static string SchemaFile = Path.Combine("data", "DbSchema.sql");

		private SqliteConnection _conn;
		private object _lock = new object();
		private Dictionary<string, DbTableInfo> _tables = new Dictionary<string, DbTableInfo>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Takes a database file path or an SQLite connection string.
		/// </summary>
		public DbRepositoryFactory(string database)
		{
			string connStr = database.Contains("=") ? database : new SqliteConnectionStringBuilder() { DataSource = database }.ToString();
			// One connection serves every repository of this factory; calls take turns on it.
			_conn = new SqliteConnection(connStr);
			_conn.Open();
			string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, SchemaFile));
			using (SqliteCommand cmd = _conn.CreateCommand())
			{
				cmd.CommandText = schema;
				cmd.ExecuteNonQuery();
			}
		}

		public IRepository<T> Find<T>()
		{
			return new DbRepository<T>(this, false);
		}

		/// <summary>
		/// Optional data (worlds, zone lists) is saved under ids its services compose, such as
		/// "World1", so a table made for it on first use is keyed by text.
		/// </summary>
		public IRepository<T> SpecificFind<T>(RepositoryCategory category)
		{
			return new DbRepository<T>(this, category == RepositoryCategory.Optional);
		}

		internal object Lock
		{
			get { return _lock; }
		}

		internal SqliteConnection Connection
		{
			get { return _conn; }
		}

		internal SqliteCommand Command(string sql, SqliteTransaction trans = null)
		{
			SqliteCommand cmd = _conn.CreateCommand();
			cmd.CommandText = sql;
			cmd.Transaction = trans;
			return cmd;
		}

		/// <summary>
		/// The table of the class, created (Id and Data) when the schema does not have it: keyed by
		/// text when textKey is set or the class has no numeric Id, else by a number the table
		/// hands out. Call under Lock.
		/// </summary>
		internal DbTableInfo GetTable(Type type, bool textKey)
		{
			string name = type.Name + "s";
			DbTableInfo info;
			if (_tables.TryGetValue(name, out info))
			{
				return info;
			}
			info = ReadTable(name);
			if (info == null)
			{
				string key = !textKey && RepositoryUtils.HasNumericId(type) ? "Id INTEGER PRIMARY KEY AUTOINCREMENT" : "Id TEXT PRIMARY KEY";
				using (SqliteCommand cmd = Command("CREATE TABLE IF NOT EXISTS \"" + name + "\" (" + key + ", Data TEXT)"))
				{
					cmd.ExecuteNonQuery();
				}
				info = ReadTable(name);
			}
			_tables[name] = info;
			return info;
		}

		/// <summary>
		/// Adds the column for a field of the class when the table lacks it, filled from the stored
		/// objects. Call under Lock.
		/// </summary>
		internal void EnsureColumn(Type type, DbTableInfo table, string field)
		{
			if (table.Columns.Contains(field))
			{
				return;
			}
			System.Reflection.PropertyInfo prop = RepositoryUtils.FindProperty(type, field);
			if (prop == null)
			{
				throw new ArgumentException("No field " + field + " on " + type.Name);
			}
			string colType = "TEXT";
			Type pt = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
			if (pt == typeof(float) || pt == typeof(double) || pt == typeof(decimal))
			{
				colType = "REAL";
			}
			else if (RepositoryUtils.IsNumeric(pt) || pt == typeof(bool) || pt.IsEnum)
			{
				colType = "INTEGER";
			}
			using (SqliteTransaction trans = _conn.BeginTransaction())
			{
				using (SqliteCommand cmd = Command("ALTER TABLE \"" + table.Name + "\" ADD COLUMN \"" + prop.Name + "\" " + colType, trans))
				{
					cmd.ExecuteNonQuery();
				}
				List<KeyValuePair<object, string>> rows = new List<KeyValuePair<object, string>>();
				using (SqliteCommand cmd = Command("SELECT Id, Data FROM \"" + table.Name + "\" WHERE Data IS NOT NULL", trans))
				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						rows.Add(new KeyValuePair<object, string>(reader.GetValue(0), reader.GetString(1)));
					}
				}
				foreach (KeyValuePair<object, string> row in rows)
				{
					object obj = DomainSerializer.Deserialize(row.Value, type);
					using (SqliteCommand cmd = Command("UPDATE \"" + table.Name + "\" SET \"" + prop.Name + "\" = @val WHERE Id = @id", trans))
					{
						cmd.Parameters.AddWithValue("@val", ToDbValue(obj == null ? null : prop.GetValue(obj, null)));
						cmd.Parameters.AddWithValue("@id", row.Key);
						cmd.ExecuteNonQuery();
					}
				}
				trans.Commit();
			}
			table.Columns.Add(prop.Name);
		}

		private DbTableInfo ReadTable(string name)
		{
			DbTableInfo info = null;
			using (SqliteCommand cmd = Command("SELECT name, type, pk FROM pragma_table_info(@table)"))
			{
				cmd.Parameters.AddWithValue("@table", name);
				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						if (info == null)
						{
							info = new DbTableInfo() { Name = name };
						}
						string col = reader.GetString(0);
						info.Columns.Add(col);
						if (reader.GetInt64(2) > 0 && string.Equals(col, "Id", StringComparison.OrdinalIgnoreCase))
						{
							info.IntegerKey = reader.GetString(1).ToUpperInvariant().Contains("INT");
						}
					}
				}
			}
			return info;
		}

		/// <summary>
		/// A field value as SQLite keeps it: numbers and text as they are, true/false as 1/0, enums
		/// as their number, times as round-trip text.
		/// </summary>
		internal static object ToDbValue(object val)
		{
			if (val == null)
			{
				return DBNull.Value;
			}
			if (val is bool)
			{
				return (bool)val ? 1 : 0;
			}
			if (val.GetType().IsEnum)
			{
				return Convert.ToInt64(val, CultureInfo.InvariantCulture);
			}
			if (val is DateTime)
			{
				return ((DateTime)val).ToString("o", CultureInfo.InvariantCulture);
			}
			if (val is string || RepositoryUtils.IsNumeric(val.GetType()))
			{
				return val;
			}
			return Convert.ToString(val, CultureInfo.InvariantCulture);
		}
	}

	internal class DbTableInfo
	{
		public string Name;
		public bool IntegerKey;
		public HashSet<string> Columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
	}
}
