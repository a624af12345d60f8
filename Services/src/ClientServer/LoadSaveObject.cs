/*
 * Carries one load or save action and its data, which GetData returns unchanged.
 */
using Domain.ClientServer;

namespace Services.ClientServer
{
	public class LoadSaveObject : ILoadSaveObject
	{
		public LoadSaveAction Action { get; set; }
		public object Data { get; set; }

		public object GetData()
		{
			return Data;
		}
	}
}
