using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Game data of the RPG games, with the editor's tidying of the type lists.
	/// </summary>
	public class RpgGameDataService<T> : GameDataService<T> where T : GameData, new()
	{
		/// <summary>
		/// Sorts the data list of TRow by Id and gives rows without an id (0 or less) the next
		/// free ones, in their order.
		/// </summary>
		public void SetupList<TRow>(GameState gs) where TRow : class
		{
			IList<TRow> list = FindList<TRow>(gs);
			if (list == null)
			{
				return;
			}
			SortAndNumber(list);
		}

		/// <summary>
		/// Makes every row of the data list of TBase a TDerived (copying the base fields of rows
		/// that are not), then sorts and numbers it as SetupList does.
		/// </summary>
		public void SetupDerivedList<TDerived, TBase>(GameState gs) where TDerived : class, TBase, new() where TBase : class
		{
			IList<TBase> list = FindList<TBase>(gs);
			if (list == null)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				TBase row = list[i];
				if (row == null || row is TDerived)
				{
					continue;
				}
				TDerived derived = new TDerived();
				foreach (PropertyInfo prop in typeof(TBase).GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (prop.CanRead && prop.CanWrite && prop.GetIndexParameters().Length == 0)
					{
						prop.SetValue(derived, prop.GetValue(row, null), null);
					}
				}
				list[i] = derived;
			}
			SortAndNumber(list);
		}

		/// <summary>
		/// Item types are found by NameId (art, generated item names); one without a NameId gets
		/// one made from its Name: lower case, without spaces ("Iron Sword" gives "ironsword").
		/// </summary>
		public void FixItemNameGeneratorNames(GameState gs)
		{
			RpgGameData data = gs == null ? null : gs.data as RpgGameData;
			if (data == null || data.ItemTypes == null)
			{
				return;
			}
			foreach (ItemType itemType in data.ItemTypes)
			{
				if (itemType != null && string.IsNullOrEmpty(itemType.NameId) && !string.IsNullOrEmpty(itemType.Name))
				{
					itemType.NameId = itemType.Name.Replace(" ", "").ToLowerInvariant();
				}
			}
		}

		/// <summary>
		/// The list of gs.data whose elements are exactly TRow; null if the data has none.
		/// </summary>
		protected IList<TRow> FindList<TRow>(GameState gs)
		{
			if (gs == null || gs.data == null)
			{
				return null;
			}
			foreach (PropertyInfo prop in gs.data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (typeof(IList<TRow>).IsAssignableFrom(prop.PropertyType))
				{
					IList<TRow> list = prop.GetValue(gs.data, null) as IList<TRow>;
					if (list == null && prop.CanWrite)
					{
						list = new List<TRow>();
						prop.SetValue(gs.data, list, null);
					}
					return list;
				}
			}
			return null;
		}

		private static void SortAndNumber<TRow>(IList<TRow> list)
		{
			List<TRow> rows = list.Where(x => x != null).ToList();
			long maxId = 0;
			foreach (TRow row in rows)
			{
				maxId = Math.Max(maxId, GetId(row));
			}
			foreach (TRow row in rows)
			{
				if (GetId(row) < 1)
				{
					SetId(row, ++maxId);
				}
			}
			rows = rows.OrderBy(x => GetId(x)).ToList();
			list.Clear();
			foreach (TRow row in rows)
			{
				list.Add(row);
			}
		}

		private static long GetId(object row)
		{
			PropertyInfo prop = row.GetType().GetProperty("Id");
			if (prop == null)
			{
				return 0;
			}
			long id;
			long.TryParse(Convert.ToString(prop.GetValue(row, null), CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out id);
			return id;
		}

		private static void SetId(object row, long id)
		{
			PropertyInfo prop = row.GetType().GetProperty("Id");
			if (prop != null && prop.CanWrite && RepositoryUtils.IsNumeric(prop.PropertyType))
			{
				prop.SetValue(row, Convert.ChangeType(id, prop.PropertyType, CultureInfo.InvariantCulture), null);
			}
		}
	}
}
