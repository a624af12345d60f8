using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Domain;
using Common;

namespace Services
{
	/// <summary>
	/// Game data for any game: read from data/&lt;GamePrefix&gt;GameData.json beside the program,
	/// as the class named &lt;GamePrefix&gt;GameData when there is one deriving from T, else as T.
	/// A copy can be kept in the repository under "&lt;GamePrefix&gt;GameData".
	/// </summary>
	public class GameDataService<T> : IGameDataService, IService where T : GameData, new()
	{
		public static string DataFolder = "data";

		public virtual GameData GetGameData(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings, bool forEditor)
		{
			string prefix = settings == null ? null : settings.Find("GamePrefix");
			if (string.IsNullOrEmpty(prefix))
			{
				throw new InvalidOperationException("GamePrefix must be set before the game data is loaded");
			}
			string path = Path.Combine(AppContext.BaseDirectory, DataFolder, prefix + "GameData.json");
			GameData data = DomainSerializer.Deserialize(File.ReadAllText(path), GetDataType(prefix)) as GameData;
			if (data == null)
			{
				throw new InvalidDataException("No game data in " + path);
			}
			SetupAfterLoad(data, fact, settings, repoFact, forEditor);
			return data;
		}

		public virtual GameData LoadGameData(IRepositoryFactory repoFact, IGameSettings settings)
		{
			if (repoFact == null || settings == null)
			{
				return null;
			}
			IRepository<T> repo = repoFact.Find<T>();
			if (repo == null)
			{
				return null;
			}
			return repo.Load(GetDataId(settings));
		}

		public virtual bool SaveGameData(GameData data, IRepositoryFactory repoFact, IGameSettings settings)
		{
			T tdata = data as T;
			if (tdata == null || repoFact == null || settings == null)
			{
				return false;
			}
			UpdateDataBeforeSave(tdata);
			IRepository<T> repo = repoFact.Find<T>();
			if (repo == null)
			{
				return false;
			}
			return repo.Save(tdata, GetDataId(settings));
		}

		public virtual void SetupAfterLoad(GameData data, IObjectFactory fact, IGameSettings settings, IRepositoryFactory repoFact, bool forEditor)
		{
			if (forEditor)
			{
				SetupForEditor(data, fact, settings, repoFact);
			}
			else
			{
				SetupForGame(data, fact, settings, repoFact);
			}
		}

		/// <summary>
		/// Readies the texts for lookups.
		/// </summary>
		public virtual void SetupForGame(GameData data, IObjectFactory fact, IGameSettings settings, IRepositoryFactory repoFact)
		{
			ILocalizationService loc = fact == null ? null : fact.GetInstance<ILocalizationService>();
			if (loc != null && data != null)
			{
				loc.SetupForGame(data);
			}
		}

		public virtual void SetupForEditor(GameData data, IObjectFactory fact, IGameSettings settings, IRepositoryFactory repoFact)
		{
			ILocalizationService loc = fact == null ? null : fact.GetInstance<ILocalizationService>();
			if (loc != null && data != null)
			{
				loc.SetupForEditor(data);
			}
		}

		/// <summary>
		/// The editor shows every field unless a game names some.
		/// </summary>
		public virtual IList<string> GetEditorIgnoreFields()
		{
			return new List<string>();
		}

		/// <summary>
		/// A game's last changes to its data before it is saved; the data as such needs none.
		/// </summary>
		public virtual void UpdateDataBeforeSave(GameData data)
		{
		}

		/// <summary>
		/// Answers with the game's data as this side holds it, read from the data file when the
		/// state has none yet. Needs no user: the client asks for it before and while logging in.
		/// </summary>
		public Result LoadGameDataComm(GameState gs, Command comm)
		{
			if (Params.GSBad(gs) || gs.settings == null)
			{
				return Params.GSFailure(gs);
			}
			if (gs.data == null)
			{
				gs.data = GetGameData(gs.fact, gs.repoFact, gs.settings, false);
			}
			return new Result()
			{
				Ok = true,
				Name = "LoadGameData",
				Data = gs.data,
			};
		}

		public virtual void FullRefreshGameData(GameState gs)
		{
			if (gs == null || gs.settings == null)
			{
				return;
			}
			gs.data = GetGameData(gs.fact, gs.repoFact, gs.settings, false);
		}

		protected string GetDataId(IGameSettings settings)
		{
			return settings.Find("GamePrefix") + "GameData";
		}

		/// <summary>
		/// The game's own data class, e.g. VhorseGameData for "Vhorse", when it derives from T.
		/// </summary>
		protected Type GetDataType(string prefix)
		{
			string name = prefix + "GameData";
			foreach (Type type in typeof(T).Assembly.GetTypes())
			{
				if (type.Name == name && typeof(T).IsAssignableFrom(type) && !type.IsAbstract)
				{
					return type;
				}
			}
			return typeof(T);
		}
	}
}
