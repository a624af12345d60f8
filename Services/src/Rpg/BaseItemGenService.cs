using System.Collections.Generic;
using Common;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Puts items down in the current zone and keeps them by item id. Creating one loads its art
	/// (type A: a scene object on the client, a StubWorldObject on the server), makes the world
	/// item (W) showing the item, places it, then tells the caller. Subclasses do the art work.
	/// MonsterHitItem hands a world item to the character that walked into it, once.
	/// </summary>
	public abstract class BaseItemGenService<W, A, D> : IItemGenService, IService
		where W : class, IWorldItem
		where A : class
		where D : Item
	{
		/// <summary>
		/// The art of items whose type names none.
		/// </summary>
		public const string DefaultArtUrl = "cube";

		private Dictionary<string, IWorldItem> _items = new Dictionary<string, IWorldItem>();

		#region Commands

		/// <summary>
		/// The character (monsterid, which must be the player's own) picks up the world item
		/// (itemid) into its inventory. The item leaves the zone, so a second pickup fails.
		/// Outside a room, the item a room's pickup sends with it (as a found animal is sent) is
		/// stored.
		/// </summary>
		public virtual Result MonsterHitItemComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			string monsterId = comm.GetVar("monsterid");
			string itemId = comm.GetVar("itemid");
			RpgCharacter ch = gs.ch as RpgCharacter;
			if (ch == null || monsterId != ch.Id)
			{
				return new Result("Only your own character can pick that up", false);
			}
			IWorldItem wi = FindItem(gs, itemId);
			Item item = gs.room == null && wi == null ? comm.Data as Item : null;
			if (item == null && (wi == null || wi.DataObject == null))
			{
				return new Result("That item is gone", false);
			}
			if (item == null)
			{
				item = wi.DataObject;
				Destroy(gs, wi);
			}
			ch.GetItems().AddItem(gs, ch, item);
			if (gs.room != null)
			{
				// The room's copy of the character is stored through its pending commands.
				ch.AddUpdateCommand(comm.Name, DomainSerializer.MakeCopy(item), new Dictionary<string, string>() { { "monsterid", monsterId }, { "itemid", itemId } });
			}
			return new Result()
			{
				Ok = true,
				Msg = item.Name,
				Data = new ItemPickupData() { MonsterId = ch.Id, Item = item },
			};
		}

		#endregion

		#region Item list

		public virtual IWorldItem FindItem(GameState gs, string itemId)
		{
			if (string.IsNullOrEmpty(itemId))
			{
				return null;
			}
			lock (_items)
			{
				IWorldItem wi;
				if (_items.TryGetValue(itemId, out wi))
				{
					return wi;
				}
			}
			return null;
		}

		/// <summary>
		/// Takes the item out of the zone: it is no longer found, its updates stop and its art
		/// is destroyed.
		/// </summary>
		public virtual void Destroy(GameState gs, IWorldItem wi)
		{
			if (wi == null)
			{
				return;
			}
			string id = wi.DataObject != null ? wi.DataObject.Id : null;
			if (!string.IsNullOrEmpty(id))
			{
				lock (_items)
				{
					IWorldItem curr;
					if (_items.TryGetValue(id, out curr) && curr == wi)
					{
						_items.Remove(id);
					}
				}
			}
			SetActive(gs, wi, false);
			DestroyWorldObject(gs, wi.WorldObject as A);
			wi.WorldObject = null;
		}

		public virtual void DestroyAllActive(GameState gs)
		{
			List<IWorldItem> all;
			lock (_items)
			{
				all = new List<IWorldItem>(_items.Values);
			}
			foreach (IWorldItem wi in all)
			{
				Destroy(gs, wi);
			}
		}

		/// <summary>
		/// Forgets items whose art is gone.
		/// </summary>
		protected virtual void OnCleanupStep(GameState gs)
		{
			lock (_items)
			{
				List<string> lost = new List<string>();
				foreach (KeyValuePair<string, IWorldItem> kv in _items)
				{
					if (kv.Value == null || WorldArtUtils.IsGone(kv.Value.WorldObject))
					{
						lost.Add(kv.Key);
					}
				}
				foreach (string id in lost)
				{
					_items.Remove(id);
				}
			}
		}

		#endregion

		#region Creation

		public abstract void CreateWorldItem(GameState gs, ItemWorldGenData iwd, GameStateObjectDelegate handler);

		/// <summary>
		/// An item already lying in the zone is moved to the new spot; otherwise the art of its item
		/// type is loaded and AfterLoadArtInstance finishes it.
		/// </summary>
		protected virtual void InnerCreateWorldItem(GameState gs, ItemWorldGenData iwd, GameStateObjectDelegate handler)
		{
			if (gs == null || iwd == null || iwd.Item == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(iwd.Item.Id))
			{
				iwd.Item.Id = HashUtils.NewGuid();
			}
			IWorldItem existing = FindItem(gs, iwd.Item.Id);
			if (existing != null)
			{
				existing.GenData = iwd;
				SetInitialState(gs, existing, iwd.Z, iwd.X, iwd.Rot);
				if (handler != null)
				{
					handler(gs, existing);
				}
				return;
			}
			FullItemGenData fid = new FullItemGenData();
			fid.Iwd = iwd;
			fid.Handler = handler;
			ItemType itype = gs.data != null ? gs.data.Get<ItemType>(iwd.Item.ItemTypeId) : null;
			fid.ArtUrl = itype != null && !string.IsNullOrEmpty(itype.ArtUrl) ? itype.ArtUrl : DefaultArtUrl;
			LoadArtInstance(gs, fid);
		}

		protected virtual void AfterLoadArtInstance(GameState gs, FullItemGenData fid)
		{
			if (gs == null || fid == null || fid.Iwd == null || fid.Iwd.Item == null || fid.ArtInstance == null)
			{
				return;
			}
			SetupWorldItem(gs, fid);
			W wi = FindWorldItem(gs, fid);
			if (wi == null)
			{
				return;
			}
			wi.GenData = fid.Iwd;
			wi.DataObject = fid.Iwd.Item;
			lock (_items)
			{
				_items[fid.Iwd.Item.Id] = wi;
			}
			SetInitialState(gs, wi, fid.Iwd.Z, fid.Iwd.X, fid.Iwd.Rot);
			StartCleanupProcess(gs);
			if (fid.Handler != null)
			{
				fid.Handler(gs, wi);
			}
		}

		/// <summary>
		/// The world item SetupWorldItem made: the one it put in the gen data, else the one the art
		/// carries as a component.
		/// </summary>
		protected virtual W FindWorldItem(GameState gs, FullItemGenData fid)
		{
			W wi = fid.WorldItem as W;
			if (wi != null)
			{
				return wi;
			}
			return WorldArtUtils.GetComponent<W>(fid.ArtInstance);
		}

		#endregion

		#region Art and placement (done by subclasses)

		protected abstract void LoadArtInstance(GameState gs, FullItemGenData fid);

		protected abstract void SetupWorldItem(GameState gs, FullItemGenData fid);

		/// <summary>
		/// Places the item as the zone's grid is read: x along the world's z, y along its x.
		/// </summary>
		protected abstract void SetInitialState(GameState gs, IWorldItem wi, float x, float y, float rotDegrees);

		protected abstract void SetActive(GameState gs, IWorldItem wi, bool active);

		protected abstract void DestroyWorldObject(GameState gs, A art);

		protected abstract void StartCleanupProcess(GameState gs);

		#endregion
	}
}
