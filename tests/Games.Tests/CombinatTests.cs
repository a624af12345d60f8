/*
 * Drives the Combinat game end to end through a scripted player, PlayerRun. Its Do commands click
 * buttons, drag objects or run frames, and return the text of the screens and messages they
 * produce. Board positions are checked by comparing, as strings, where the scene listing shows a
 * piece (Shown) with the screen point of a cell (CellAt). The online test starts a ServerRun and
 * switches between two accounts with Resume, whose result replaces the old run. The rules tests
 * leave the player out and call CombinatService directly on games made through ServerFixture.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Domain;
using Domain.Combinat;
using Services.Combinat;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// The board game Combinat through the player: a new game, turns played by dragging pieces with
	/// the mouse, the replay, and the online games with two accounts on the game server; then its
	/// rules on the game's own service.
	/// </summary>
	public class CombinatTests
	{
		/// <summary>
		/// Opens a local game as a player would: main menu, then the skin picker, where Cats is
		/// picked for the first team, then the given opponent button. The Contains check proves
		/// that the picker led on to the NewGame screen before that button is clicked. settings are
		/// passed to PlayerRun.PlayLocally unchanged.
		/// </summary>
		private static PlayerRun NewLocalGame(string button, params string[] settings)
		{
			PlayerRun p = PlayerRun.PlayLocally(settings);
			p.Do("click MainMenu NewGameButton");
			Assert.Contains("button 1ComputerButton", p.Do("click PickSkin Cats"));
			p.Do("click NewGame " + button);
			return p;
		}

		/// <summary>
		/// Where the scene listing shows the object, as "x,y".
		/// </summary>
		private static string Shown(PlayerRun p, string name)
		{
			// The pattern needs two spaces before the name and " at " after it, so "Piece1" never
			// matches the line of "Piece11". For "  Piece1 at 120,-40" the result is "120,-40".
			// Null means the object is not listed, as after a piece is deleted.
			Match m = Regex.Match(p.Screens, "  " + name + " at (-?\\d+,-?\\d+)");
			return m.Success ? m.Groups[1].Value : null;
		}

		/// <summary>
		/// Gives a cell's screen point in the same "x,y" form as Shown, so a piece standing on the
		/// cell compares equal as a string. Mathf.RoundToInt rounds halves to even. The Assert
		/// fails the test at once if the cell has no screen point.
		/// </summary>
		private static string CellAt(string cell)
		{
			Vector3 pos;
			Assert.True(UIDriver.ScreenPoint(GameObject.Find(cell), out pos));
			return Mathf.RoundToInt(pos.x) + "," + Mathf.RoundToInt(pos.y);
		}

		private static CombinatGame Game(PlayerRun p)
		{
			// Reads p.GS.game on each call, so it sees the game the player is on at that moment,
			// which changes after NextGameButton, for example. A game of any other type throws
			// InvalidCastException.
			return (CombinatGame)p.GS.game;
		}

		[Fact]
		public void NewGameHotseatAsksTheSecondPlayerForASkin()
		{
			PlayerRun p = NewLocalGame("HotseatButton");
			// With Hotseat the skin picker opens again for the second player, and the board and
			// move counter appear only after that pick.
			Assert.Contains("[PickSkin]", p.Screens);
			p.Do("click PickSkin Dogs");
			Assert.DoesNotContain("[PickSkin]", p.Screens);
			Assert.Contains("label TitleTeamName: 5/5 Moves", p.Screens);
			Assert.Equal(CellAt("Cell0x0"), Shown(p, "Piece1"));
			CombinatGame game = Game(p);
			Assert.Equal(GameRequestType.Local, game.GameType);
			// Cats was picked first and Dogs second; the teams hold skin ids 1 and 2 in that
			// order.
			Assert.Equal(new[] { 1, 2 }, new[] { game.Teams[0].SkinId, game.Teams[1].SkinId });

			// Three computers make four teams, and the last of them is played by the AI.
			p = NewLocalGame("3ComputerButton");
			Assert.Equal(4, Game(p).Teams.Count);
			Assert.True(((CombinatTeam)Game(p).Teams[3]).AIPlayer);
		}

		[Fact]
		public void DraggedPieceMovesToAValidCellOnlyAndPassHandsTheTurnOver()
		{
			PlayerRun p = NewLocalGame("HotseatButton");
			p.Do("click PickSkin Dogs");

			// A valid move costs one of the team's five moves and the piece's only move of the
			// turn, which the piece panel shows as 0/1.
			p.Do("drag Piece1 Cell1x1");
			Assert.Equal(CellAt("Cell1x1"), Shown(p, "Piece1"));
			Assert.Contains("label TitleTeamName: 4/5 Moves", p.Screens);
			Assert.Contains("label PieceNameText: Fighter", p.Screens);
			Assert.Contains("label PieceMovesText: 0/1", p.Screens);

			// Each refused drag leaves the piece where it stood and costs nothing. Cell7x5 is
			// refused for Piece2, Piece1 has no move left, and Piece6 belongs to the team that is
			// not playing, so the counter stays at 4/5.
			p.Do("drag Piece2 Cell7x5");
			Assert.Equal(CellAt("Cell0x1"), Shown(p, "Piece2"));
			p.Do("drag Piece1 Cell2x2");
			Assert.Equal(CellAt("Cell1x1"), Shown(p, "Piece1"));
			p.Do("drag Piece6 Cell6x4");
			Assert.Equal(CellAt("Cell7x5"), Shown(p, "Piece6"));
			Assert.Contains("label TitleTeamName: 4/5 Moves", p.Screens);

			// SplitButton switches the drag mode, which the ActionImage sprite shows. A split of
			// Piece2 onto Cell1x2 is refused, so Piece2 stays on Cell0x1.
			p.Do("click HUD SplitButton");
			Assert.Equal("ActionSplit", GameObject.Find("ActionImage").GetComponent<UISprite>().spriteName);
			p.Do("drag Piece2 Cell1x2");
			Assert.Equal(CellAt("Cell0x1"), Shown(p, "Piece2"));
			// In delete mode, a piece dragged onto itself is taken off the board and the action is
			// counted as a move.
			p.Do("click HUD DeleteButton");
			p.Do("drag Piece2 Piece2");
			Assert.Null(Shown(p, "Piece2"));
			Assert.Contains("label TitleTeamName: 3/5 Moves", p.Screens);
			// Putting Piece3 on Cell1x0 costs a move, after which Piece11 is listed as well.
			p.Do("drag Piece3 Cell1x0");
			Assert.Equal(CellAt("Cell1x0"), Shown(p, "Piece3"));
			Assert.NotNull(Shown(p, "Piece11"));
			Assert.Contains("label TitleTeamName: 2/5 Moves", p.Screens);

			// Passing gives team 1 a fresh 5/5, and Piece6, refused before, can now move.
			p.Do("click HUD PassButton");
			Assert.Equal(1, Game(p).CurrentTeam);
			Assert.Contains("label TitleTeamName: 5/5 Moves", p.Screens);
			p.Do("drag Piece6 Cell6x4");
			Assert.Equal(CellAt("Cell6x4"), Shown(p, "Piece6"));

			Assert.Contains("label HelpText: Welcome to Combinat!", p.Do("click HUD HelpButton"));
			Assert.Contains("[MainMenu]", p.Do("click HUD HomeButton"));
		}

		[Fact]
		public void OneComputerAnswersEachTurnAndReplayShowsTheRoundAgain()
		{
			PlayerRun p = NewLocalGame("1ComputerButton");
			p.Do("drag Piece1 Cell1x1");
			Assert.Equal(CellAt("Cell1x1"), Shown(p, "Piece1"));
			PassAndSeeTheComputerAnswer(p);
			// After the computer's turn, every piece in the game model must be drawn on the cell
			// given by its X and Y.
			foreach (CombinatPiece piece in Game(p).Pieces)
			{
				Assert.Equal(CellAt("Cell" + piece.X + "x" + piece.Y), Shown(p, "Piece" + piece.Id));
			}

			// A move of this turn is the last of the round: the replay shows the boards before it.
			CombinatService service = (CombinatService)p.GS.fact.GetInstance<IGameService>();
			CombinatGame g = Game(p);
			// Searches the cells in row-major order for the first one where a team-0 piece can
			// make a plain Move. Index i gives x = i % Width and y = i / Width, so with a width of
			// 8, i = 9 is Cell1x1. Once to is set, the inner loop ends at once for every later
			// piece, which keeps the first piece found. If no piece can move, moving stays null
			// and the test fails on moving.Id.
			CombinatPiece moving = null;
			string to = null;
			foreach (CombinatPiece piece in g.Pieces)
			{
				for (int i = 0; i < g.Width * g.Height && to == null; i++)
				{
					if (piece.TeamId == 0 && service.GetMoveType(p.GS, g, piece, i % g.Width, i / g.Width, false, false) == GameMoveType.Move)
					{
						moving = piece;
						to = "Cell" + (i % g.Width) + "x" + (i / g.Width);
					}
				}
			}
			string from = Shown(p, "Piece" + moving.Id);
			p.Do("drag Piece" + moving.Id + " " + to);
			Assert.Equal(CellAt(to), Shown(p, "Piece" + moving.Id));
			// Replay shows the piece back where it stood before the drag. After 150 frames it is
			// shown on the target cell again.
			p.Do("click HUD ReplayButton");
			Assert.Equal(from, Shown(p, "Piece" + moving.Id));
			p.Do("frames 150");
			Assert.Equal(CellAt(to), Shown(p, "Piece" + moving.Id));

			PassAndSeeTheComputerAnswer(p);
		}

		/// <summary>
		/// Passes and runs 150 frames for the computer's turn. It then checks that the computer
		/// (team 1) added a move numbered past the last one before the pass. Play must then be back
		/// with team 0 two turns later (turn 1 becomes 3), unless the game ended, in which case the
		/// computer's win must have been shown. The texts of both Do calls are joined, so the
		/// message is found whichever call produced it.
		/// </summary>
		private static void PassAndSeeTheComputerAnswer(PlayerRun p)
		{
			int movesBefore = Game(p).LastMoveNum;
			int turn = Game(p).CurrentTurn;
			string shown = p.Do("click HUD PassButton") + p.Do("frames 150");
			CombinatGame game = Game(p);
			Assert.Contains(game.Moves, m => m.TeamId == 1 && m.Num > movesBefore);
			Assert.True(game.GameIsOver || (game.CurrentTeam == 0 && game.CurrentTurn == turn + 2));
			Assert.Contains(game.GameIsOver ? "(shown: Blue Team (Computer 1) won the game.)" : "label TitleTeamName: 5/5 Moves", shown);
		}

		[Fact]
		public void OnlineChallengeAcceptedAndPlayedByBothPlayers()
		{
			using (ServerRun server = new ServerRun("Combinat"))
			{
				PlayerRun a = PlayerRun.NewUser(server, "Combinat", "Alice");
				a.Do("click MainMenu NewGameButton");
				a.Do("click PickSkin Cats");
				// Alice's random game waits for an opponent. Bob's request below joins that same
				// game, which is why randomGame is read from Bob's side.
				Assert.Contains("(shown: Waiting for another player", a.Do("click NewGame AsyncButton"));
				string aliceId = a.GS.user.Id;

				// Players matched at random become friends.
				PlayerRun b = PlayerRun.NewUser(server, "Combinat", "Bob");
				b.Do("click MainMenu NewGameButton");
				b.Do("click PickSkin Cats");
				b.Do("click NewGame AsyncButton");
				string bobId = b.GS.user.Id;
				string randomGame = b.GS.game.Id;

				// Resume switches back to Alice's account, and its result replaces a so that later
				// Do calls go to the resumed run.
				a = a.Resume();
				a.Do("click MainMenu SocialButton");
				Assert.Contains("label Name" + bobId + ": Bob", a.Do("click Social FriendsButton"));
				a.Do("click Friends Play" + bobId);
				// Picking Dogs sends the challenge, after which the friends list no longer offers
				// Play for Bob.
				Assert.Contains("(shown: Your request was sent.)", a.Do("click PickSkin Dogs"));
				Assert.DoesNotContain("Play" + bobId, a.Screens);

				b = b.Resume();
				b.Do("click MainMenu SocialButton");
				Assert.Contains("Vs Alice", b.Do("click Social GameRequestsButton"));
				// The request id is taken from Bob's state, because the Accept button's name
				// carries it.
				string requestId = b.GS.ch.Requests[0].Id;
				b.Do("click GameRequests Accept" + requestId);
				b.Do("click PickSkin Frogs");
				string gameId = b.GS.game.Id;
				// Accepting starts a new game rather than joining the random one.
				Assert.NotEqual(randomGame, gameId);
				b.Do("click HUD HomeButton");
				b.Do("click MainMenu SocialButton");
				// The listing writes line breaks as a backslash followed by n, hence the doubled
				// backslash in the C# string. Bob's Frogs are the blue team and Alice's Dogs the
				// red one.
				Assert.Contains("Turn 1\\nBlue Team (Frogs) [You]\\nVS Red Team (Dogs) [Alice]", b.Do("click Social CurrentGamesButton"));

				a = a.Resume();
				a.Do("click MainMenu SocialButton");
				// In the accepted game Alice moves first, although Bob accepted.
				Assert.Contains("button Play" + gameId + ": Your Turn", a.Do("click Social CurrentGamesButton"));
				a.Do("click CurrentGames Play" + gameId);
				a.Do("drag Piece1 Cell1x1");
				Assert.Equal(CellAt("Cell1x1"), Shown(a, "Piece1"));
				a.Do("click HUD PassButton");
				// After passing, Alice is offered her other game where it is her turn, which is
				// the random game with Bob.
				Assert.Contains("button NextGameButton", a.Screens);
				a.Do("click HUD NextGameButton");
				Assert.Equal(randomGame, a.GS.game.Id);

				b = b.Resume();
				b.Do("click MainMenu SocialButton");
				Assert.Contains("button Play" + gameId + ": Your Turn", b.Do("click Social CurrentGamesButton"));
				b.Do("click CurrentGames Play" + gameId);
				// Bob sees Alice's move as it was saved on the server. Dragging her Piece1 is
				// refused, while his own Piece6 moves.
				Assert.Equal(CellAt("Cell1x1"), Shown(b, "Piece1"));
				b.Do("drag Piece1 Cell2x2");
				Assert.Equal(CellAt("Cell1x1"), Shown(b, "Piece1"));
				b.Do("drag Piece6 Cell6x4");
				Assert.Equal(CellAt("Cell6x4"), Shown(b, "Piece6"));
				b.Do("click HUD PassButton");
				b.Do("click HUD HomeButton");
				b.Do("click MainMenu SocialButton");
				b.Do("click Social CurrentGamesButton");
				// Once he has passed, Bob can only View the game, which is now at turn 3.
				Assert.Contains("button Play" + gameId + ": View", b.Screens);
				Assert.Contains("Turn 3\\nBlue Team (Frogs)", b.Screens);

				// Bob resigns the random game, turns down a new challenge and drops Alice as a friend.
				b.Do("click CurrentGames Remove" + randomGame);
				Assert.DoesNotContain("Play" + randomGame, b.Screens);
				a = a.Resume();
				a.Do("click MainMenu SocialButton");
				a.Do("click Social FriendsButton");
				a.Do("click Friends Play" + bobId);
				a.Do("click PickSkin Cats");
				b = b.Resume();
				b.Do("click MainMenu SocialButton");
				b.Do("click Social GameRequestsButton");
				b.Do("click GameRequests Decline" + b.GS.ch.Requests[0].Id);
				Assert.DoesNotContain("Vs Alice", b.Do("click GameRequests RefreshScreenButton"));
				b.Do("click GameRequests CloseButton");
				b.Do("click Social FriendsButton");
				b.Do("click Friends Remove" + aliceId);
				Assert.DoesNotContain("Alice", b.Do("click Friends RefreshScreenButton"));
			}
		}

		[Fact]
		public void WinningTheGameShowsTheEndOfGameScreen()
		{
			PlayerRun p = NewLocalGame("1ComputerButton");
			CombinatGame game = Game(p);
			// The board is set up by hand: team 1 keeps a single piece, on Cell1x0 with 1 health,
			// next to Piece1 on Cell0x0. The game is saved through the service and the HUD
			// refreshed, so the drag below is played on that board.
			CombinatPiece last = game.Pieces.Find(x => x.TeamId == 1);
			game.Pieces.RemoveAll(x => x.TeamId == 1 && x != last);
			last.X = 1;
			last.Y = 0;
			last.CurrHealth = 1;
			p.GS.fact.GetInstance<IGameService>().SaveGame(p.GS, game, false);
			p.Do("click HUD RefreshButton");

			// Dragging Piece1 onto that piece takes out team 1's last piece. The game then ends
			// with this player as winner, and the end screen opens.
			p.Do("drag Piece1 Cell1x0");
			Assert.True(Game(p).GameIsOver);
			Assert.Equal(p.GS.user.Id, Game(p).Winner);
			Assert.Contains("[EndGameSocial]", p.Screens);
			Assert.Contains("(opened URL http://apps.facebook.com/combinat)", p.Do("click EndGameSocial LikeButton"));
		}

		[Fact]
		public void RulesRefuseInvalidMovesCountMovesAndEndTheGame()
		{
			// The game is built on the service alone: this player's team 0 against a team whose
			// UserId is "other". Pieces are picked by their start cells, and the waiting piece is
			// the first of team 0's next pieces.
			ServerFixture srv = new ServerFixture("Combinat");
			GameState gs = srv.NewPlayer("Rules");
			CombinatService service = (CombinatService)srv.fact.GetInstance<IGameService>();
			List<CombinatTeam> teams = new List<CombinatTeam>()
			{
				new CombinatTeam() { Id = 0, UserId = gs.user.Id },
				new CombinatTeam() { Id = 1, UserId = "other" },
			};
			CombinatGame game = service.CreateGame(gs, GameRequestType.Local, teams);
			CombinatPiece fighter = game.GetPieceAt(0, 0);
			CombinatPiece scout = game.GetPieceAt(0, 1);
			CombinatPiece enemy = game.GetPieceAt(7, 5);
			CombinatPiece waiting = teams[0].NextPieces[0];

			// The first flag is the one that asks for Split further on. The fighter cannot reach
			// (2,2) two cells away, cannot reach (0,1) where the scout stands, and cannot split at
			// level 1. The scout cannot reach (3,2), and the enemy cannot move in team 0's turn.
			// The waiting piece may be placed on (1,0) but not on (5,5).
			Assert.Equal(GameMoveType.None, service.GetMoveType(gs, game, fighter, 2, 2, false, false));
			Assert.Equal(GameMoveType.None, service.GetMoveType(gs, game, fighter, 0, 1, false, false));
			Assert.Equal(GameMoveType.None, service.GetMoveType(gs, game, fighter, 1, 1, true, false));
			Assert.Equal(GameMoveType.None, service.GetMoveType(gs, game, scout, 3, 2, false, false));
			Assert.Equal(GameMoveType.None, service.GetMoveType(gs, game, enemy, 6, 5, false, false));
			Assert.Equal(GameMoveType.None, service.GetMoveType(gs, game, waiting, 5, 5, false, false));
			Assert.Equal(GameMoveType.Place, service.GetMoveType(gs, game, waiting, 1, 0, false, false));

			// After the move the fighter has no move left, so even (2,2), next to it on (1,1), is
			// refused.
			service.ApplyMove(gs, game, fighter, 1, 1, GameMoveType.Move);
			Assert.Equal(4, game.MovesRemaining);
			Assert.Equal(0, fighter.MovesRemaining);
			Assert.Equal(GameMoveType.None, service.GetMoveType(gs, game, fighter, 2, 2, false, false));
			service.EndTurn(gs, game);
			Assert.Equal(1, game.CurrentTeam);
			Assert.Equal(5, game.MovesRemaining);

			// A level 2 piece splits into two of level 1, which merge again; an attack takes the last enemy out.
			service.EndTurn(gs, game);
			fighter.Level = 2;
			Assert.Equal(GameMoveType.Split, service.GetMoveType(gs, game, fighter, 2, 2, true, false));
			service.ApplyMove(gs, game, fighter, 2, 2, GameMoveType.Split);
			Assert.Equal(1, fighter.Level);
			Assert.Equal(1, game.GetPieceAt(2, 2).Level);
			// Two more EndTurns return to team 0, since the split used the fighter's move. The
			// merge leaves the new piece on (2,2) and takes the fighter off the board.
			service.EndTurn(gs, game);
			service.EndTurn(gs, game);
			Assert.Equal(GameMoveType.Merge, service.GetMoveType(gs, game, fighter, 2, 2, false, false));
			service.ApplyMove(gs, game, fighter, 2, 2, GameMoveType.Merge);
			Assert.Equal(2, game.GetPieceAt(2, 2).Level);
			Assert.DoesNotContain(fighter, game.Pieces);
			// The enemy is moved to (1,2) with 1 health, beside the scout on (0,1), so a single
			// attack ends the game.
			game.Pieces.RemoveAll(x => x.TeamId == 1 && x != enemy);
			enemy.X = 1;
			enemy.Y = 2;
			enemy.CurrHealth = 1;
			Assert.Equal(GameMoveType.Attack, service.GetMoveType(gs, game, scout, 1, 2, false, false));
			service.ApplyMove(gs, game, scout, 1, 2, GameMoveType.Attack);
			Assert.True(game.GameIsOver);
			Assert.Equal(gs.user.Id, game.Winner);
		}

		[Fact]
		public void RulesComputerPlaysItsTurnAsSoonAsItComes()
		{
			ServerFixture srv = new ServerFixture("Combinat");
			GameState gs = srv.NewPlayer("Rules");
			CombinatService service = (CombinatService)srv.fact.GetInstance<IGameService>();
			List<CombinatTeam> teams = new List<CombinatTeam>()
			{
				new CombinatTeam() { Id = 0, AIPlayer = true },
				new CombinatTeam() { Id = 1, UserId = gs.user.Id },
			};
			// Team 0 is the computer and plays first, so CreateGame has already played its turn.
			// The player's team 1 is current, team 0 has moves recorded, and there are no more
			// moves than one turn allows.
			CombinatGame game = service.CreateGame(gs, GameRequestType.Ai, teams);
			Assert.Equal(1, game.CurrentTeam);
			Assert.NotEmpty(game.Moves.FindAll(m => m.TeamId == 0));
			Assert.True(game.Moves.Count <= CombinatService.MovesPerTurn);
		}
	}
}
