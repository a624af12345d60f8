using System;
using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// Called with the text a web request returned; the parsed results go to resultHandler when
	/// the caller gave one.
	/// </summary>
	public delegate void ClientStringCallback(GameState gs, string text, string uri, Exception ex, Action<GameState, IList<Result>> resultHandler);
}
