using System;
using System.Collections.Generic;
using System.Linq;
using Domain;

namespace Common
{
	public static class ListUtils
	{
		/// <summary>
		/// The items of the list as the other type; items that are not of it are left out.
		/// </summary>
		public static List<TTo> ConvertFrom<TFrom, TTo>(IEnumerable<TFrom> list)
		{
			List<TTo> ret = new List<TTo>();
			if (list == null)
			{
				return ret;
			}
			foreach (TFrom item in list)
			{
				object obj = item;
				if (obj is TTo)
				{
					ret.Add((TTo)obj);
				}
			}
			return ret;
		}

		/// <summary>
		/// A new list ordered on a property or field (stable); with sortInPlace the given list is
		/// put in the same order too.
		/// </summary>
		public static List<T> OrderOn<T>(IList<T> list, string field, bool descending = false, bool sortInPlace = false)
		{
			if (list == null)
			{
				return new List<T>();
			}
			Comparison<object> compare = CompareValues;
			List<T> sorted = descending
				? list.OrderByDescending(x => DomainUtils.GetObjectValue(x, field), Comparer<object>.Create(compare)).ToList()
				: list.OrderBy(x => DomainUtils.GetObjectValue(x, field), Comparer<object>.Create(compare)).ToList();
			if (sortInPlace && !list.IsReadOnly)
			{
				for (int i = 0; i < sorted.Count; i++)
				{
					list[i] = sorted[i];
				}
			}
			return sorted;
		}

		public static void RemoveElementsOfType<TBase, TRemove>(IList<TBase> list)
		{
			if (list == null)
			{
				return;
			}
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (list[i] is TRemove)
				{
					list.RemoveAt(i);
				}
			}
		}

		private static int CompareValues(object a, object b)
		{
			if (a == null || b == null)
			{
				return a == null ? (b == null ? 0 : -1) : 1;
			}
			if (a is string || b is string)
			{
				return string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
			}
			if (a.GetType() != b.GetType() && a is IConvertible && b is IConvertible)
			{
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			}
			IComparable ca = a as IComparable;
			return ca != null ? ca.CompareTo(b) : 0;
		}
	}
}
