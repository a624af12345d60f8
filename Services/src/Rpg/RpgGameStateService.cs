using System.Collections.Generic;
using System.Reflection;
using Domain;

namespace Services.Rpg
{
	/// <summary>
	/// Loads and saves a user with the current character, for the game and for the data editor.
	/// </summary>
	public class RpgGameStateService : IGameStateService, IService
	{
		public virtual void ClearEditorUserData(EditorGameState gs)
		{
			if (gs == null)
			{
				return;
			}
			gs.user = null;
			gs.ch = null;
			gs.editorAnimals = null;
		}

		/// <summary>
		/// Removes the stored user and its characters; the editor state is cleared if it holds
		/// that user.
		/// </summary>
		public virtual void DeleteEditorUserData(EditorGameState gs, IUserStub stub)
		{
			if (gs == null || gs.fact == null || gs.repoFact == null || stub == null || string.IsNullOrEmpty(stub.Id))
			{
				return;
			}
			IUserService userService = gs.fact.GetInstance<IUserService>();
			ICharacterService charService = gs.fact.GetInstance<ICharacterService>();
			if (userService == null)
			{
				return;
			}
			User user = userService.Load(stub.Id, gs.repoFact);
			if (user == null)
			{
				return;
			}
			if (charService != null && user.Chars != null)
			{
				List<string> charIds = new List<string>();
				if (user.Chars.Stubs != null)
				{
					foreach (CharacterStub cs in user.Chars.Stubs)
					{
						if (cs != null && !string.IsNullOrEmpty(cs.Id) && !charIds.Contains(cs.Id))
						{
							charIds.Add(cs.Id);
						}
					}
				}
				if (!string.IsNullOrEmpty(user.Chars.CurrId) && !charIds.Contains(user.Chars.CurrId))
				{
					charIds.Add(user.Chars.CurrId);
				}
				foreach (string charId in charIds)
				{
					Character ch = charService.Load(charId, gs.repoFact);
					if (ch != null)
					{
						DeleteStored(gs.repoFact, ch);
					}
				}
			}
			DeleteStored(gs.repoFact, user);
			if (gs.user != null && gs.user.Id == stub.Id)
			{
				ClearEditorUserData(gs);
			}
		}

		/// <summary>
		/// Puts the user and its current character in the editor state.
		/// </summary>
		public virtual void LoadEditorUserData(EditorGameState gs, string userId)
		{
			if (gs == null || gs.fact == null || gs.repoFact == null || string.IsNullOrEmpty(userId))
			{
				return;
			}
			ClearEditorUserData(gs);
			IUserService userService = gs.fact.GetInstance<IUserService>();
			if (userService == null)
			{
				return;
			}
			gs.user = userService.Load(userId, gs.repoFact);
			ICharacterService charService = gs.fact.GetInstance<ICharacterService>();
			if (gs.user != null && gs.user.Chars != null && !string.IsNullOrEmpty(gs.user.Chars.CurrId) && charService != null)
			{
				gs.ch = charService.Load(gs.user.Chars.CurrId, gs.repoFact);
			}
		}

		public virtual void SaveEditorUserData(EditorGameState gs)
		{
			SaveUserData(gs);
		}

		/// <summary>
		/// Saves the user and the current character.
		/// </summary>
		public virtual void SaveUserData(GameState gs)
		{
			if (gs == null || gs.fact == null || gs.repoFact == null)
			{
				return;
			}
			if (gs.user != null)
			{
				IUserService userService = gs.fact.GetInstance<IUserService>();
				if (userService != null)
				{
					userService.Save(gs.user, gs.repoFact);
				}
			}
			if (gs.ch != null)
			{
				ICharacterService charService = gs.fact.GetInstance<ICharacterService>();
				if (charService != null)
				{
					charService.Save(gs.ch, gs.repoFact);
				}
			}
		}

		/// <summary>
		/// Deletes the object from the repository of its own class.
		/// </summary>
		protected bool DeleteStored(IRepositoryFactory repoFact, object obj)
		{
			MethodInfo find = typeof(IRepositoryFactory).GetMethod("Find").MakeGenericMethod(obj.GetType());
			object repo = find.Invoke(repoFact, null);
			if (repo == null)
			{
				return false;
			}
			MethodInfo delete = typeof(IRepository<>).MakeGenericType(obj.GetType()).GetMethod("Delete");
			return (bool)delete.Invoke(repo, new object[] { obj });
		}
	}
}
