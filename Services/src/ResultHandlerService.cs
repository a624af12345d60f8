/*
 * Finds the handler whose key matches the result's name, as gathered by
 * ReflectionService.SetupDictionary, and returns that handler's answer. A missing state, result
 * name or handler returns false.
 */
using System;
using System.Collections.Generic;
using Domain;

namespace Services
{
	/// <summary>
	/// Hands each result to the IResultHandler whose key is the result's name; results nobody
	/// handles are dropped.
	/// </summary>
	public class ResultHandlerService
	{
		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || res == null || string.IsNullOrEmpty(res.Name))
			{
				return false;
			}
			IDictionary<object, IResultHandler> handlers = GetHandlers(gs);
			IResultHandler handler;
			if (!handlers.TryGetValue(res.Name, out handler))
			{
				return false;
			}
			return handler.HandleResult(gs, res);
		}

		public void HandleResults(GameState gs, IList<Result> results)
		{
			if (results == null)
			{
				return;
			}
			// Loops over a copy so a handler can change the caller's list without breaking the
			// loop.
			foreach (Result res in new List<Result>(results))
			{
				HandleResult(gs, res);
			}
		}

		private IDictionary<object, IResultHandler> GetHandlers(GameState gs)
		{
			// The factory's ReflectionService is preferred; without one a new instance builds the
			// handler dictionary.
			ReflectionService reflection = gs.fact != null ? gs.fact.GetInstance<ReflectionService>() : null;
			if (reflection == null)
			{
				reflection = new ReflectionService();
			}
			return reflection.SetupDictionary<IResultHandler>();
		}
	}
}
