using Domain;
using UnityEngine;

public class CombinatClientSetupOverride : UnitySetupOverride
{

	public CombinatClientSetupOverride()
	{
	}

	/// <summary>
	/// After the base setup, the game's own board piece and cell services are registered before the
	/// UI starts. Overlay messages are queued, and pieces are pressed and dragged with the mouse,
	/// only for Unity game states.
	/// </summary>
	public override void SetupBeforeUI(GameState gs)
	{
		base.SetupBeforeUI(gs);
		
		if (gs != null && gs.fact != null)
		{
			gs.fact.Inject<IBoardPieceService>(new CombinatBoardPieceService());
			gs.fact.Inject<Services.BoardCellService>(new CombinatBoardCellService());
		}
		
		var ugs = gs as UnityGameState;
		if (ugs != null)
		{
			ugs.AddComponent<OverlayMessageQueue>();
			ugs.AddComponent<MobileMouseClick>();
		}
	}
}
