using System;
using System.Collections.Generic;
using System.Reflection;
using Domain;

namespace Services
{
	/// <summary>
	/// Runs a command on the server side: the method named the command's name plus "Comm", taking
	/// (GameState, Command) and returning Result, on a service registered in the state's factory.
	/// </summary>
	public class CommandDispatcher
	{
		/// <summary>
		/// Returns the command's result (named after the command unless the method named it)
		/// followed by the extra results gathered in gs.rs, which is emptied. A command no service
		/// handles gives a failed result with the command's name.
		/// </summary>
		public IList<Result> Execute(GameState gs, Command comm)
		{
			List<Result> results = new List<Result>();
			if (gs == null || gs.fact == null || comm == null || string.IsNullOrEmpty(comm.Name))
			{
				return results;
			}
			if (gs.rs == null)
			{
				gs.rs = new ResultSet();
			}

			object service;
			MethodInfo method = FindMethod(gs, comm.Name + "Comm", out service);
			Result res;
			if (method == null)
			{
				res = new Result("Unknown command " + comm.Name, false);
			}
			else
			{
				try
				{
					res = method.Invoke(service, new object[] { gs, comm }) as Result;
				}
				catch (TargetInvocationException e)
				{
					Exception inner = e.InnerException != null ? e.InnerException : e;
					LocalTrace.TraceException(inner, "Command " + comm.Name);
					res = new Result("Error running " + comm.Name, false);
				}
			}

			if (res != null)
			{
				if (string.IsNullOrEmpty(res.Name))
				{
					res.Name = comm.Name;
				}
				results.Add(res);
			}

			lock (gs.rs)
			{
				if (gs.rs.Results != null)
				{
					results.AddRange(gs.rs.Results);
					gs.rs.Results.Clear();
				}
			}
			return results;
		}

		/// <summary>
		/// The first registered service, in registration order, with a public instance method of
		/// that name and signature.
		/// </summary>
		private MethodInfo FindMethod(GameState gs, string methodName, out object service)
		{
			service = null;
			if (gs == null || gs.fact == null)
			{
				return null;
			}
			Type[] argTypes = new Type[] { typeof(GameState), typeof(Command) };
			foreach (object obj in gs.fact.GetAllInstances())
			{
				if (obj == null)
				{
					continue;
				}
				MethodInfo method = obj.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance, null, argTypes, null);
				if (method != null && typeof(Result).IsAssignableFrom(method.ReturnType))
				{
					service = obj;
					return method;
				}
			}
			return null;
		}
	}
}
