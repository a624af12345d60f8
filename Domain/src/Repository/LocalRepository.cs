/*
 * Save and Delete change an object's text and the id index together while holding the class lock,
 * and Load reads without it. LoadAll walks the index, and the query methods filter its result.
 * NewId hands out ids and records the last one given. AddAmount, SetValue and
 * SaveWithExtraRestrictions reload, check or change, and resave one object while holding the lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Domain
{
	/// <summary>
	/// Keeps objects of one class as JSON text in a string repository: each object under
	/// "&lt;Class&gt;s.&lt;id&gt;", and the list of stored ids, one a line, under "&lt;Class&gt;s".
	/// Queries load every object of the class and match them in memory; raw SQL conditions need
	/// the server's database and find nothing here.
	/// </summary>
	public class LocalRepository<T> : IQueryRepository<T>
	{
		/// <summary>
		/// A static field of a generic class exists once per T, so every repository of the same
		/// class shares this lock whatever its StringRepo.
		/// </summary>
		private static object _lock = new object();

		public LocalRepository(IStringRepository stringRepo)
		{
			StringRepo = stringRepo;
		}

		public IStringRepository StringRepo { get; set; }

		protected string IndexKey
		{
			get { return typeof(T).Name + "s"; }
		}

		protected string ObjectKey(string id)
		{
			return IndexKey + "." + id;
		}

		public T Load(string id)
		{
			if (StringRepo == null || string.IsNullOrEmpty(id))
			{
				return default(T);
			}
			// No lock and no cache: each call reads and deserializes the stored text afresh.
			string text = StringRepo.Load(ObjectKey(id));
			if (string.IsNullOrEmpty(text))
			{
				return default(T);
			}
			return DomainSerializer.Deserialize<T>(text);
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
			if (StringRepo == null || obj == null)
			{
				return false;
			}
			lock (_lock)
			{
				// With no id given, the object's own id is used, and NewId assigns one first when
				// RepositoryUtils says it needs one.
				if (string.IsNullOrEmpty(id))
				{
					if (RepositoryUtils.NeedsNewId(obj))
					{
						RepositoryUtils.SetId(obj, NewId(0));
					}
					id = RepositoryUtils.GetIdString(obj);
					if (string.IsNullOrEmpty(id))
					{
						return false;
					}
				}
				// Object text is written before the index, and an id is added only once, so saving
				// again does not duplicate it.
				StringRepo.Save(ObjectKey(id), DomainSerializer.Serialize(obj));
				List<string> ids = LoadIds();
				if (!ids.Contains(id))
				{
					ids.Add(id);
					SaveIds(ids);
				}
				return true;
			}
		}

		public bool Delete(T obj)
		{
			string id = RepositoryUtils.GetIdString(obj);
			if (StringRepo == null || string.IsNullOrEmpty(id))
			{
				return false;
			}
			lock (_lock)
			{
				List<string> ids = LoadIds();
				// Object text is removed whether or not the id was indexed; the result only says
				// whether the index held it.
				bool had = ids.Remove(id);
				StringRepo.Delete(ObjectKey(id));
				if (had)
				{
					SaveIds(ids);
				}
				return had;
			}
		}

		public IList<T> LoadAll(string parentId)
		{
			List<T> list = new List<T>();
			if (StringRepo == null)
			{
				return list;
			}
			string parentField = null;
			if (!string.IsNullOrEmpty(parentId))
			{
				// A parent id needs a known parent field or InvalidOperationException is thrown;
				// an empty parentId loads every object.
				parentField = RepositoryParents.GetParentField(typeof(T));
				if (parentField == null)
				{
					throw new InvalidOperationException("No parent field known for " + typeof(T).Name);
				}
			}
			foreach (string id in LoadIds())
			{
				T obj = Load(id);
				// Indexed ids whose text is gone or empty load as null and are skipped.
				if (obj == null)
				{
					continue;
				}
				if (parentField != null && !RepositoryUtils.Matches(obj, new List<QueryParams>() { new QueryParams(parentField, parentId) }))
				{
					continue;
				}
				list.Add(obj);
			}
			return list;
		}

		public IList<T> LoadQuery(IList<QueryParams> parameters)
		{
			List<T> list = new List<T>();
			foreach (T obj in LoadAll(""))
			{
				if (RepositoryUtils.Matches(obj, parameters))
				{
					list.Add(obj);
				}
			}
			// Matches keep index order and the first GetLimitStart are dropped, so 25 matches with
			// start 10 return the last 15.
			return list.Skip(RepositoryUtils.GetLimitStart(parameters)).ToList();
		}

		public IList<T> QueryOnOneField(string field, string value, bool isRawQuery = false)
		{
			// Raw conditions cannot run against string storage, so they match nothing.
			if (isRawQuery)
			{
				return new List<T>();
			}
			return LoadQuery(new List<QueryParams>() { new QueryParams(field, value) });
		}

		public bool AddAmount(long id, string field, double amount)
		{
			// Load, change and save stay under one lock; Save takes the same lock again, which C#
			// allows for the thread already holding it.
			lock (_lock)
			{
				T obj = Load(id.ToString(CultureInfo.InvariantCulture));
				if (obj == null || RepositoryUtils.AddToField(obj, field, amount) == null)
				{
					return false;
				}
				return Save(obj, id.ToString(CultureInfo.InvariantCulture));
			}
		}

		public bool SetValue(long id, string field, string val)
		{
			lock (_lock)
			{
				T obj = Load(id.ToString(CultureInfo.InvariantCulture));
				if (obj == null || RepositoryUtils.SetField(obj, field, val) == null)
				{
					return false;
				}
				return Save(obj, id.ToString(CultureInfo.InvariantCulture));
			}
		}

		public bool SaveWithExtraRestrictions(T obj, IList<QueryParams> extra)
		{
			string id = RepositoryUtils.GetIdString(obj);
			if (string.IsNullOrEmpty(id))
			{
				return false;
			}
			lock (_lock)
			{
				// The stored copy, not obj, must meet extra, so obj is saved only if the current
				// record still meets those conditions.
				T stored = Load(id);
				if (stored == null || !RepositoryUtils.Matches(stored, extra))
				{
					return false;
				}
				return Save(obj, id);
			}
		}

		public long CreateNewRowId(T obj, int minId)
		{
			lock (_lock)
			{
				// The id is recorded as LastId even if obj is never saved, so it is not handed out
				// again.
				long id = NewId(minId);
				if (obj != null)
				{
					RepositoryUtils.SetId(obj, id);
				}
				return id;
			}
		}

		/// <summary>
		/// One more than any id given or stored so far (and at least minId); the last id given is
		/// kept under "&lt;Class&gt;s.LastId".
		/// </summary>
		protected long NewId(int minId)
		{
			long last = 0;
			// A missing or non-numeric LastId leaves last at 0. Example: LastId 7 and stored ids 3
			// and 9 give 10, or 100 when minId is 100; non-numeric ids are ignored.
			long.TryParse(StringRepo.Load(ObjectKey("LastId")), NumberStyles.Integer, CultureInfo.InvariantCulture, out last);
			foreach (string id in LoadIds())
			{
				long num;
				if (long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out num) && num > last)
				{
					last = num;
				}
			}
			long newId = Math.Max(last + 1, minId);
			StringRepo.Save(ObjectKey("LastId"), newId.ToString(CultureInfo.InvariantCulture));
			return newId;
		}

		protected List<string> LoadIds()
		{
			string text = StringRepo.Load(IndexKey);
			if (string.IsNullOrEmpty(text))
			{
				return new List<string>();
			}
			// One id per line, with empty lines dropped, so an empty index reads as no ids.
			return text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
		}

		protected void SaveIds(List<string> ids)
		{
			StringRepo.Save(IndexKey, string.Join("\n", ids));
		}
	}
}
