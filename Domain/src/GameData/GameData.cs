using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Domain
{
	/// <summary>
	/// The static data of a game (types, texts, settings), loaded from the game's data file. Each
	/// kind of row is a list; Get&lt;T&gt;(id) finds a row in the list that holds T.
	/// </summary>
	public class GameData
	{
		private static ConcurrentDictionary<string, PropertyInfo> _listProps = new ConcurrentDictionary<string, PropertyInfo>();

		public GameData()
		{
			Locals = new List<Local>();
			DataFiles = new List<DataFile>();
			Settings = new List<GameDataSetting>();
			ScoreTypes = new List<ScoreType>();
			Tutorials = new List<Tutorial>();
			NotificationTypes = new List<NotificationType>();
			ShopItems = new List<ShopItem>();
			AchievementTypes = new List<AchievementType>();
			MonetizationItems = new List<MonetizationItem>();
			SkinTypes = new List<SkinType>();
			Skins = new List<Skin>();
			Levels = new List<LevelData>();
			MessageTypes = new List<MessageType>();
			CurrencyTypes = new List<CurrencyType>();
			EntityTypes = new List<EntityType>();
		}

		/// <summary>
		/// Version of the downloadable art bundles; a higher one makes the client fetch them again.
		/// </summary>
		public int AssetBundleVersion { get; set; }

		public List<Local> Locals { get; set; }
		public IList<DataFile> DataFiles { get; set; }
		public IList<GameDataSetting> Settings { get; set; }
		public IList<ScoreType> ScoreTypes { get; set; }
		public IList<Tutorial> Tutorials { get; set; }
		public IList<NotificationType> NotificationTypes { get; set; }
		public IList<ShopItem> ShopItems { get; set; }
		public IList<AchievementType> AchievementTypes { get; set; }
		public IList<MonetizationItem> MonetizationItems { get; set; }
		public IList<SkinType> SkinTypes { get; set; }
		public IList<Skin> Skins { get; set; }
		/// <summary>
		/// Experience needed per level; the row's Id is the level.
		/// </summary>
		public IList<LevelData> Levels { get; set; }
		public IList<MessageType> MessageTypes { get; set; }
		public IList<CurrencyType> CurrencyTypes { get; set; }
		public IList<EntityType> EntityTypes { get; set; }

		/// <summary>
		/// The row of type T with this Id, from the list of this data (or of a subclass) whose
		/// elements are T; null when there is none.
		/// </summary>
		public T Get<T>(long id) where T : class
		{
			PropertyInfo listProp = GetListProperty(GetType(), typeof(T));
			if (listProp == null)
			{
				return null;
			}
			IEnumerable list = listProp.GetValue(this, null) as IEnumerable;
			if (list == null)
			{
				return null;
			}
			string idText = id.ToString(CultureInfo.InvariantCulture);
			foreach (object item in list)
			{
				T row = item as T;
				if (row == null)
				{
					continue;
				}
				PropertyInfo idProp = row.GetType().GetProperty("Id");
				object val = idProp == null ? null : idProp.GetValue(row, null);
				if (val != null && Convert.ToString(val, CultureInfo.InvariantCulture) == idText)
				{
					return row;
				}
			}
			return null;
		}

		public Tutorial GetTutorial(string name)
		{
			if (Tutorials == null || name == null)
			{
				return null;
			}
			foreach (Tutorial tut in Tutorials)
			{
				if (tut != null && string.Equals(tut.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return tut;
				}
			}
			return null;
		}

		public NotificationType GetNotificationType(string name)
		{
			if (NotificationTypes == null || name == null)
			{
				return null;
			}
			foreach (NotificationType nt in NotificationTypes)
			{
				if (nt != null && string.Equals(nt.NameId, name, StringComparison.OrdinalIgnoreCase))
				{
					return nt;
				}
			}
			return null;
		}

		public ScoreType GetScoreType(string name)
		{
			if (ScoreTypes == null || name == null)
			{
				return null;
			}
			foreach (ScoreType st in ScoreTypes)
			{
				if (st != null && string.Equals(st.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return st;
				}
			}
			return null;
		}

		/// <summary>
		/// The value of the data setting, or null when the data has none of that name.
		/// </summary>
		public string GetSetting(string name)
		{
			if (Settings == null || name == null)
			{
				return null;
			}
			foreach (GameDataSetting setting in Settings)
			{
				if (setting != null && string.Equals(setting.Key, name, StringComparison.OrdinalIgnoreCase))
				{
					return setting.Value;
				}
			}
			return null;
		}

		public DataFile GetDataFile(string name)
		{
			if (DataFiles == null || name == null)
			{
				return null;
			}
			foreach (DataFile df in DataFiles)
			{
				if (df != null && string.Equals(df.Key, name, StringComparison.OrdinalIgnoreCase))
				{
					return df;
				}
			}
			return null;
		}

		/// <summary>
		/// The list property that holds rows of the type: one whose elements are exactly that type,
		/// else one of a subclass of it, else one of a base class of it.
		/// </summary>
		private static PropertyInfo GetListProperty(Type dataType, Type rowType)
		{
			string key = dataType.FullName + "|" + rowType.FullName;
			PropertyInfo found;
			if (_listProps.TryGetValue(key, out found))
			{
				return found;
			}
			PropertyInfo derived = null;
			PropertyInfo baseList = null;
			foreach (PropertyInfo prop in dataType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				Type elem = GetElementType(prop.PropertyType);
				if (elem == null)
				{
					continue;
				}
				if (elem == rowType)
				{
					found = prop;
					break;
				}
				if (derived == null && rowType.IsAssignableFrom(elem))
				{
					derived = prop;
				}
				if (baseList == null && elem.IsAssignableFrom(rowType) && elem != typeof(object))
				{
					baseList = prop;
				}
			}
			found = found ?? derived ?? baseList;
			_listProps[key] = found;
			return found;
		}

		private static Type GetElementType(Type listType)
		{
			if (listType == typeof(string))
			{
				return null;
			}
			if (listType.IsGenericType && listType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
			{
				return listType.GetGenericArguments()[0];
			}
			foreach (Type iface in listType.GetInterfaces())
			{
				if (iface.IsGenericType && iface.GetGenericTypeDefinition() == typeof(IEnumerable<>))
				{
					return iface.GetGenericArguments()[0];
				}
			}
			return null;
		}
	}
}
