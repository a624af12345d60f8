/*
 * Builds the server's world items through the base class's steps, using a StubWorldObject instead
 * of a drawn object for each item. The stub is attached to a BaseWorldItem with the generation
 * data. The initial state writes the position and rotation to the stub and then turns updates on.
 */
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// The server's world items: a StubWorldObject holds each one's position.
	/// </summary>
	public class ServerItemGenService : BaseItemGenService<BaseWorldItem, StubWorldObject, Item>
	{
		public override void CreateWorldItem(GameState gs, ItemWorldGenData iwd, GameStateObjectDelegate handler)
		{
			InnerCreateWorldItem(gs, iwd, handler);
		}

		protected override void LoadArtInstance(GameState gs, FullItemGenData fid)
		{
			if (fid == null)
			{
				return;
			}
			fid.ArtInstance = new StubWorldObject();
			AfterLoadArtInstance(gs, fid);
		}

		protected override void SetupWorldItem(GameState gs, FullItemGenData fid)
		{
			if (fid == null)
			{
				return;
			}
			BaseWorldItem wi = new BaseWorldItem();
			wi.WorldObject = fid.ArtInstance as StubWorldObject;
			wi.GenData = fid.Iwd;
			fid.WorldItem = wi;
		}

		protected override void SetInitialState(GameState gs, IWorldItem wi, float x, float y, float rotDegrees)
		{
			StubWorldObject stub = wi != null ? wi.WorldObject as StubWorldObject : null;
			if (stub == null)
			{
				return;
			}
			// The given y is stored in X and x in Z, and the start position is recorded with the
			// same values.
			stub.X = y;
			stub.Z = x;
			stub.Rot = rotDegrees;
			stub.StartX = y;
			stub.StartZ = x;
			SetActive(gs, wi, true);
		}

		protected override void SetActive(GameState gs, IWorldItem wi, bool active)
		{
			WorldArtUtils.SetUpdates(gs, wi, active);
		}

		protected override void DestroyWorldObject(GameState gs, StubWorldObject art)
		{
		}

		protected override void StartCleanupProcess(GameState gs)
		{
		}
	}
}
