using System.Collections.Generic;

namespace Domain
{
	public interface IQueryRepository<T> : IRepository<T>
	{
		/// <summary>
		/// Objects matching every parameter (see QueryParams for fields and operators).
		/// </summary>
		IList<T> LoadQuery(IList<QueryParams> parameters);

		/// <summary>
		/// Objects whose field equals the value. With isRawQuery the first argument is an SQL
		/// condition ending in a column; the comparison with the value is appended to it.
		/// </summary>
		IList<T> QueryOnOneField(string field, string value, bool isRawQuery = false);

		/// <summary>
		/// Adds amount to the numeric field of the object with this id.
		/// </summary>
		bool AddAmount(long id, string field, double amount);

		bool SetValue(long id, string field, string val);

		/// <summary>
		/// Loads the object alone, with nothing joined to it.
		/// </summary>
		T SimpleLoad(string id);

		/// <summary>
		/// Saves an object that is already stored, but only while the stored fields still match
		/// every extra parameter; false when they do not.
		/// </summary>
		bool SaveWithExtraRestrictions(T obj, IList<QueryParams> extra);

		/// <summary>
		/// Reserves a new id for the class and returns it (never below minId). A given object
		/// gets that id set.
		/// </summary>
		long CreateNewRowId(T obj, int minId);
	}
}
