/*
 * Contract for getting instances by type, injecting or removing them, and listing all of them.
 */
using System;
using System.Collections.Generic;

namespace Domain
{
	public interface IObjectFactory
	{
		T GetInstance<T>();
		object GetInstance(Type type);
		void Inject<T>(T instance);
		void Remove<T>();
		IList<object> GetAllInstances();
	}
}
