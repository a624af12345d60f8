using System.Collections.Generic;
using Domain;

namespace Services.Combinat
{
	/// <summary>
	/// The helper for each kind of piece, by PieceType: 1 Scout (reaches far), 2 Fighter (hits
	/// hard), 3 Guard (much health), 4 Runner (two moves a turn), 5 Mystery (its level is not shown
	/// on the board).
	/// </summary>
	public class CombinatPieceHelperFactory
	{
		public const int Scout = 1;
		public const int Fighter = 2;
		public const int Guard = 3;
		public const int Runner = 4;
		public const int Mystery = 5;
		public const int PieceTypeCount = 5;

		private static Dictionary<int, ICombinatPieceHelper> _helpers = new Dictionary<int, ICombinatPieceHelper>()
		{
			{ Scout, new CombinatPieceHelper("Scout", 5, 2, 1, 3) },
			{ Fighter, new CombinatPieceHelper("Fighter", 6, 4, 1, 1) },
			{ Guard, new CombinatPieceHelper("Guard", 10, 2, 1, 1) },
			{ Runner, new CombinatPieceHelper("Runner", 5, 2, 2, 2) },
			{ Mystery, new CombinatPieceHelper("Mystery", 7, 3, 1, 2) },
		};

		public CombinatPieceHelperFactory()
		{
		}

		/// <summary>
		/// Null for a kind of piece that does not exist.
		/// </summary>
		public ICombinatPieceHelper GetHelper(GameState gs, int pieceType)
		{
			ICombinatPieceHelper helper;
			return _helpers.TryGetValue(pieceType, out helper) ? helper : null;
		}
	}
}
