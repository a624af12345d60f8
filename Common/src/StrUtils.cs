/*
 * Static string helpers for display text: number grouping, spacing capitalised words, plurals,
 * wrapping at a chosen character and splitting on a whole string. The text-taking methods return
 * null or empty input unchanged, except SplitOnString, which gives an empty list for null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Common
{
	public static class StrUtils
	{
		/// <summary>
		/// The number with thousands separators, e.g. 1,234,567.
		/// </summary>
		public static string PrintCommaValue(long val)
		{
			return val.ToString("#,0", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// "GuildCreate" becomes "Guild Create".
		/// </summary>
		public static string SplitOnCaps(string txt)
		{
			if (string.IsNullOrEmpty(txt))
			{
				return txt;
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < txt.Length; i++)
			{
				char c = txt[i];
				// A capital starts a word after a lower-case letter, or ends a run of capitals
				// when a lower-case letter follows, so "HTMLParser" becomes "HTML Parser"; no
				// space is added after an existing space.
				if (i > 0 && char.IsUpper(c) && txt[i - 1] != ' ' && (!char.IsUpper(txt[i - 1]) || (i + 1 < txt.Length && char.IsLower(txt[i + 1]))))
				{
					sb.Append(' ');
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		public static string MakePlural(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return name;
			}
			string lower = name.ToLower();
			if (lower.EndsWith("s") || lower.EndsWith("x") || lower.EndsWith("z") || lower.EndsWith("ch") || lower.EndsWith("sh"))
			{
				return name + "es";
			}
			// A consonant before y turns "City" into "Cities", while "Day" becomes "Days"; the
			// kept prefix keeps its case.
			if (lower.EndsWith("y") && name.Length > 1 && "aeiou".IndexOf(lower[lower.Length - 2]) < 0)
			{
				return name.Substring(0, name.Length - 1) + "ies";
			}
			return name + "s";
		}

		/// <summary>
		/// Breaks text into lines of about interval characters: after interval characters, the
		/// next splitChar is replaced by insertChar. Existing line breaks restart the count.
		/// </summary>
		public static string InsertCharAtIntervals(string txt, int interval, char splitChar, char insertChar)
		{
			if (string.IsNullOrEmpty(txt) || interval < 1)
			{
				return txt;
			}
			StringBuilder sb = new StringBuilder();
			int count = 0;
			foreach (char c in txt)
			{
				if (c == insertChar)
				{
					count = 0;
					sb.Append(c);
					continue;
				}
				// With interval 5, space and newline, "aaaaa bb cc" becomes "aaaaa\nbb cc": the
				// split character is dropped and the inserted one takes its place.
				if (c == splitChar && count >= interval)
				{
					sb.Append(insertChar);
					count = 0;
					continue;
				}
				sb.Append(c);
				count++;
			}
			return sb.ToString();
		}

		public static List<string> SplitOnString(string txt, string separator)
		{
			if (txt == null)
			{
				return new List<string>();
			}
			if (string.IsNullOrEmpty(separator))
			{
				return new List<string>() { txt };
			}
			// StringSplitOptions.None keeps empty pieces, so "a,,b" split on "," gives "a", "" and
			// "b".
			return new List<string>(txt.Split(new string[] { separator }, StringSplitOptions.None));
		}
	}
}
