/*
 * Key-value bag of event data created with one entry and read back through typed Get; GetData
 * hands out the live dictionary, not a copy.
 */
using System;
using System.Collections.Generic;

namespace Domain
{
	public interface IEventData
	{
		T Get<T>(string key);
		Dictionary<string, object> GetData();
	}

	public class EventData : IEventData
	{
		private Dictionary<string, object> _data = new Dictionary<string, object>();

		public EventData(string key, object value)
		{
			_data[key] = value;
		}

		public T Get<T>(string key)
		{
			object val;
			// A value of the wrong type reads as default, so an int stored under a key and read as
			// long gives 0.
			if (key != null && _data.TryGetValue(key, out val) && val is T)
			{
				return (T)val;
			}
			return default(T);
		}

		public Dictionary<string, object> GetData()
		{
			return _data;
		}
	}
}
