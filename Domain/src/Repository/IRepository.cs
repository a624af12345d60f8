using System.Collections.Generic;

namespace Domain
{
	public interface IRepository<T>
	{
		/// <summary>
		/// The object stored under the id, or the default of T when there is none.
		/// </summary>
		T Load(string id);

		/// <summary>
		/// Saves under the object's own Id; an object whose numeric Id is 0 gets a new id first.
		/// </summary>
		bool Save(T obj);

		/// <summary>
		/// Saves under the given id; an empty id means the object's own Id, as in Save(obj).
		/// </summary>
		bool Save(T obj, string id);

		bool Delete(T obj);

		/// <summary>
		/// Every object whose parent field (see RepositoryParents) equals parentId; an empty
		/// parentId gives every object of the class.
		/// </summary>
		IList<T> LoadAll(string parentId);
	}
}
