using System;
using System.Collections.Generic;
using Domain.ClientServer;
using Domain.Rpg;

namespace Domain
{
	/// <summary>
	/// Everything one player session (or one server-side player) works on: services, settings,
	/// data, the player and the world. Events are dispatched by name to the handlers added for it.
	/// </summary>
	public class GameState
	{
		public static GameState GS;

		public IObjectFactory fact;
		public IRepositoryFactory repoFact;
		public IGameSettings settings;
		public GameData data;
		public ResultSet rs;

		public User user;
		public Character ch;
		public Character prevCh;
		public BaseGame game;
		public CompletedQuestList quests;
		public FriendList friends;

		public World world;
		public Zone zone;
		public ZoneList zoneList;
		public IList<Map> mapList;
		public ZoneGenData zd;
		public ICommandResultRoom room;

		public IList<Domain.Vhorse.Animal> animals;
		public IList<Domain.Vhorse.AnimalFull> fullAnimals;
		public List<Domain.Vhorse.Animal> visitingAnimals;

		public MyRandom rand;
		public bool IsServer;

		// Only read by the client's unused download queue; nothing assigns them.
		public dynamic artService;
		public dynamic bundleManager;

		private Dictionary<string, List<Func<GameState, IEventData, IEventData>>> _events =
			new Dictionary<string, List<Func<GameState, IEventData, IEventData>>>(StringComparer.OrdinalIgnoreCase);

		public GameState()
		{
			rand = new MyRandom();
		}

		protected void AddEvent(string name, Func<GameState, IEventData, IEventData> handler)
		{
			if (string.IsNullOrEmpty(name) || handler == null)
			{
				return;
			}
			lock (_events)
			{
				List<Func<GameState, IEventData, IEventData>> list;
				if (!_events.TryGetValue(name, out list))
				{
					list = new List<Func<GameState, IEventData, IEventData>>();
					_events[name] = list;
				}
				if (!list.Contains(handler))
				{
					list.Add(handler);
				}
			}
		}

		/// <summary>
		/// Calls every handler added for the name (case-insensitive) and returns the last answer;
		/// a name nobody listens to does nothing.
		/// </summary>
		public virtual IEventData Dispatch(string name, IEventData data = null)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			List<Func<GameState, IEventData, IEventData>> handlers;
			lock (_events)
			{
				List<Func<GameState, IEventData, IEventData>> list;
				if (!_events.TryGetValue(name, out list))
				{
					return null;
				}
				handlers = new List<Func<GameState, IEventData, IEventData>>(list);
			}
			IEventData ret = null;
			foreach (var handler in handlers)
			{
				ret = handler(this, data);
			}
			return ret;
		}

		public void Log(string txt)
		{
			Dispatch("Log", new EventData("text", txt));
		}

		public void Message(string txt)
		{
			Dispatch("Message", new EventData("text", txt));
		}

		public virtual bool IsMobile()
		{
			return false;
		}

		public virtual void Eval(string script)
		{
		}

		public virtual bool HasLocalFileStorage()
		{
			return false;
		}
	}
}
