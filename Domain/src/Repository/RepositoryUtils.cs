using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Domain
{
	/// <summary>
	/// Reflection shared by the repositories: ids, fields named by queries, and matching queries
	/// against objects in memory.
	/// </summary>
	internal static class RepositoryUtils
	{
		private static Regex _identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

		public static bool IsIdentifier(string name)
		{
			return !string.IsNullOrEmpty(name) && _identifier.IsMatch(name);
		}

		/// <summary>
		/// The public instance property of that name, in any case; null if there is none.
		/// </summary>
		public static PropertyInfo FindProperty(Type type, string name)
		{
			if (type == null || string.IsNullOrEmpty(name))
			{
				return null;
			}
			return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
		}

		/// <summary>
		/// The class just below object in the inheritance chain, e.g. Guild for PelnevikGuild.
		/// </summary>
		public static Type RootClass(Type type)
		{
			Type t = type;
			while (t.BaseType != null && t.BaseType != typeof(object))
			{
				t = t.BaseType;
			}
			return t;
		}

		public static bool IsNumeric(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)
				|| type == typeof(uint) || type == typeof(ulong) || type == typeof(float) || type == typeof(double)
				|| type == typeof(decimal);
		}

		public static bool HasNumericId(Type type)
		{
			PropertyInfo prop = FindProperty(type, "Id");
			return prop != null && IsNumeric(prop.PropertyType);
		}

		public static string GetIdString(object obj)
		{
			if (obj == null)
			{
				return null;
			}
			PropertyInfo prop = FindProperty(obj.GetType(), "Id");
			if (prop == null)
			{
				return null;
			}
			object val = prop.GetValue(obj, null);
			return val == null ? null : Convert.ToString(val, CultureInfo.InvariantCulture);
		}

		public static void SetId(object obj, long id)
		{
			if (obj == null)
			{
				return;
			}
			PropertyInfo prop = FindProperty(obj.GetType(), "Id");
			if (prop != null && prop.CanWrite)
			{
				prop.SetValue(obj, ConvertValue(id, prop.PropertyType), null);
			}
		}

		/// <summary>
		/// True when the numeric Id of the object is 0, so it still needs one.
		/// </summary>
		public static bool NeedsNewId(object obj)
		{
			if (obj == null || !HasNumericId(obj.GetType()))
			{
				return false;
			}
			return GetIdString(obj) == "0";
		}

		/// <summary>
		/// The field a query names: a field of the class, or "&lt;Class&gt;X" meaning the class's
		/// own field X when it has no field of the full name (GuildId and GuildName on a guild are
		/// its Id and Name). Class is the class or its root class. Null when neither exists.
		/// </summary>
		public static PropertyInfo ResolveField(Type type, string field)
		{
			PropertyInfo prop = FindProperty(type, field);
			if (prop != null || string.IsNullOrEmpty(field))
			{
				return prop;
			}
			foreach (string name in new string[] { type.Name, RootClass(type).Name })
			{
				if (field.Length > name.Length && field.StartsWith(name, StringComparison.OrdinalIgnoreCase))
				{
					prop = FindProperty(type, field.Substring(name.Length));
					if (prop != null)
					{
						return prop;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// True for "&lt;Class&gt;Ids" when the class has no such field, e.g. AnimalIds on an animal.
		/// </summary>
		public static bool IsIdListField(Type type, string field)
		{
			return IsClassNameWithSuffix(type, field, "Ids");
		}

		private static bool IsClassNameWithSuffix(Type type, string field, string suffix)
		{
			if (FindProperty(type, field) != null)
			{
				return false;
			}
			return string.Equals(field, type.Name + suffix, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(field, RootClass(type).Name + suffix, StringComparison.OrdinalIgnoreCase);
		}

		public static List<string> SplitIds(object value)
		{
			List<string> list = new List<string>();
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			if (string.IsNullOrEmpty(text))
			{
				return list;
			}
			foreach (string part in text.Split(','))
			{
				string id = part.Trim();
				if (id.Length > 0)
				{
					list.Add(id);
				}
			}
			return list;
		}

		public static object ConvertValue(object value, Type type)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null)
			{
				return target.IsValueType ? Activator.CreateInstance(target) : null;
			}
			if (target.IsInstanceOfType(value))
			{
				return value;
			}
			if (target.IsEnum)
			{
				string text = Convert.ToString(value, CultureInfo.InvariantCulture);
				long num;
				if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
				{
					return Enum.ToObject(target, num);
				}
				return Enum.Parse(target, text, true);
			}
			if (target == typeof(bool))
			{
				string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
				if (text == "1")
				{
					return true;
				}
				if (text == "0")
				{
					return false;
				}
				return bool.Parse(text);
			}
			if (target == typeof(DateTime))
			{
				return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}
			if (target == typeof(string))
			{
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Adds amount to a numeric field of obj and returns the new value; null if the field is
		/// missing or not numeric.
		/// </summary>
		public static object AddToField(object obj, string field, double amount)
		{
			PropertyInfo prop = FindProperty(obj.GetType(), field);
			if (prop == null || !prop.CanWrite || !IsNumeric(prop.PropertyType))
			{
				return null;
			}
			object current = prop.GetValue(obj, null);
			double sum = (current == null ? 0 : Convert.ToDouble(current, CultureInfo.InvariantCulture)) + amount;
			Type target = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
			object newVal;
			if (target == typeof(float) || target == typeof(double) || target == typeof(decimal))
			{
				newVal = ConvertValue(sum, target);
			}
			else
			{
				newVal = ConvertValue((long)Math.Round(sum), target);
			}
			prop.SetValue(obj, newVal, null);
			return newVal;
		}

		/// <summary>
		/// Sets a field of obj from text and returns the converted value; null if the field is
		/// missing or the text does not convert.
		/// </summary>
		public static object SetField(object obj, string field, string val)
		{
			PropertyInfo prop = FindProperty(obj.GetType(), field);
			if (prop == null || !prop.CanWrite)
			{
				return null;
			}
			object newVal;
			try
			{
				newVal = ConvertValue(val, prop.PropertyType);
			}
			catch (Exception)
			{
				return null;
			}
			prop.SetValue(obj, newVal, null);
			return newVal;
		}

		/// <summary>
		/// Whether obj meets every parameter; LimitStart is left to the caller.
		/// </summary>
		public static bool Matches(object obj, IList<QueryParams> parameters)
		{
			if (parameters == null)
			{
				return true;
			}
			Type type = obj.GetType();
			foreach (QueryParams qp in parameters)
			{
				if (qp == null || qp.Field == QueryParams.LimitStart)
				{
					continue;
				}
				if (IsIdListField(type, qp.Field))
				{
					if (!SplitIds(qp.Value).Contains(GetIdString(obj)))
					{
						return false;
					}
					continue;
				}
				PropertyInfo prop = ResolveField(type, qp.Field);
				if (prop == null)
				{
					throw new ArgumentException("No field " + qp.Field + " on " + type.Name);
				}
				if (!Compare(prop.GetValue(obj, null), qp.Op, qp.Value))
				{
					return false;
				}
			}
			return true;
		}

		public static int GetLimitStart(IList<QueryParams> parameters)
		{
			int start = 0;
			if (parameters != null)
			{
				foreach (QueryParams qp in parameters)
				{
					if (qp != null && qp.Field == QueryParams.LimitStart)
					{
						start = Convert.ToInt32(qp.Value, CultureInfo.InvariantCulture);
					}
				}
			}
			return Math.Max(0, start);
		}

		/// <summary>
		/// The SQL operator for a query operator; null for Bits/NotBits and anything unknown.
		/// </summary>
		public static string SqlOperator(string op)
		{
			switch ((op ?? "=").Trim().ToUpperInvariant())
			{
				case "=":
				case "==":
					return "=";
				case "!=":
				case "<>":
					return "<>";
				case "<":
					return "<";
				case ">":
					return ">";
				case "<=":
					return "<=";
				case ">=":
					return ">=";
				case "LIKE":
					return "LIKE";
			}
			return null;
		}

		/// <summary>
		/// A LIKE value without % matches anywhere in the field.
		/// </summary>
		public static string LikePattern(object value)
		{
			string text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
			return text.Contains("%") ? text : "%" + text + "%";
		}

		private static bool Compare(object fieldVal, string op, object value)
		{
			string upper = (op ?? "=").Trim().ToUpperInvariant();
			if (upper == "BITS" || upper == "NOTBITS")
			{
				long bits = Convert.ToInt64(value, CultureInfo.InvariantCulture);
				long flags = fieldVal == null ? 0 : Convert.ToInt64(fieldVal, CultureInfo.InvariantCulture);
				return upper == "BITS" ? (flags & bits) == bits : (flags & bits) == 0;
			}
			string sqlOp = SqlOperator(op);
			if (sqlOp == null)
			{
				throw new ArgumentException("Unknown query operator " + op);
			}
			if (sqlOp == "LIKE")
			{
				string pattern = "^" + Regex.Escape(LikePattern(value)).Replace("%", ".*").Replace("_", ".") + "$";
				return Regex.IsMatch(Convert.ToString(fieldVal, CultureInfo.InvariantCulture) ?? "", pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			}
			int cmp;
			if (fieldVal == null || value == null)
			{
				cmp = (fieldVal == null ? 0 : 1) - (value == null ? 0 : 1);
			}
			else if (IsNumeric(fieldVal.GetType()) || fieldVal is bool || fieldVal.GetType().IsEnum)
			{
				double left = Convert.ToDouble(fieldVal, CultureInfo.InvariantCulture);
				double right;
				if (value is bool)
				{
					right = (bool)value ? 1 : 0;
				}
				else if (!double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out right))
				{
					return false;
				}
				cmp = left.CompareTo(right);
			}
			else if (fieldVal is DateTime)
			{
				cmp = ((DateTime)fieldVal).CompareTo((DateTime)ConvertValue(value, typeof(DateTime)));
			}
			else
			{
				cmp = string.CompareOrdinal(Convert.ToString(fieldVal, CultureInfo.InvariantCulture), Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			switch (sqlOp)
			{
				case "=":
					return cmp == 0;
				case "<>":
					return cmp != 0;
				case "<":
					return cmp < 0;
				case ">":
					return cmp > 0;
				case "<=":
					return cmp <= 0;
				default:
					return cmp >= 0;
			}
		}
	}
}
