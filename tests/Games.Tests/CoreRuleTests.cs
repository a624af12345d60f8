/*
 * Unit tests for the shared engine rules: parameter checks before a command runs, the dispatcher
 * that turns a command into a list of results, the object factory that holds services, settings,
 * case-free command variables, the seeded random source and the deep copy of domain objects. Most
 * tests build the pieces directly; only the first goes through a full server fixture and its Run1
 * helper.
 */
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Vhorse;
using Services;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// The core rules the commands rest on.
	/// </summary>
	public class CoreRuleTests
	{
		/// <summary>
		/// Handlers the dispatcher finds by command name: the tests send "Echo" and "Named" and get
		/// these results back.
		/// </summary>
		public class EchoService
		{
			public Result EchoComm(GameState gs, Command comm)
			{
				// An extra result added to the shared result set, so the test can check that it
				// ends up after the handler's own result.
				gs.rs.AddResult(new Result("extra", true) { Name = "Extra" });
				return new Result("echo", true);
			}

			public Result NamedComm(GameState gs, Command comm)
			{
				return new Result("named", true) { Name = "Other" };
			}
		}

		[Fact]
		public void Params_BadWithoutUserOrCharacter()
		{
			ServerFixture srv = new ServerFixture("Vhorse");
			GameState gs = srv.NewPlayer("Max");
			Command comm = new Command() { Name = "LoadMyBuddys" };
			// With both a user and a character present, the command passes the check.
			Assert.False(Params.Bad(gs, comm));
			gs.ch = null;
			Assert.True(Params.Bad(gs, comm));
			Result res = srv.Run1(gs, "LoadMyBuddys");
			Assert.False(res.Ok);
			// Once the character is gone the command is refused with a message instead of running.
			Assert.Equal("No character found", res.Msg);
			gs.user = null;
			// The character is still null here, yet the user check wins, so it is tested before
			// the character check.
			Assert.Equal("Not logged in", srv.Run1(gs, "LoadMyBuddys").Msg);
		}

		[Fact]
		public void Dispatcher_StampsEmptyNamesKeepsOthersAppendsExtras()
		{
			ObjectFactory fact = new ObjectFactory();
			fact.Inject(new EchoService());
			GameState gs = new GameState() { fact = fact, rs = new ResultSet() };
			CommandDispatcher disp = new CommandDispatcher();

			IList<Result> res = disp.Execute(gs, new Command() { Name = "Echo" });
			// The echo result had no name and gets the command's name; the extra result comes
			// after it, and the shared set is then left empty.
			Assert.Equal(new[] { "Echo", "Extra" }, new[] { res[0].Name, res[1].Name });
			Assert.Empty(gs.rs.Results);
			Assert.Equal("Other", disp.Execute(gs, new Command() { Name = "Named" })[0].Name);
			// A command with no handler still gives one result, failed and named after the
			// command.
			Result unknown = disp.Execute(gs, new Command() { Name = "Nope" })[0];
			Assert.False(unknown.Ok);
			Assert.Equal("Nope", unknown.Name);
		}

		[Fact]
		public void ObjectFactory_LastInjectWinsRemoveAndAutoCreate()
		{
			ObjectFactory fact = new ObjectFactory();
			GameSettings first = new GameSettings();
			GameSettings second = new GameSettings();
			fact.Inject<IGameSettings>(first);
			// A second Inject for the same type replaces the first.
			fact.Inject<IGameSettings>(second);
			Assert.Same(second, fact.GetInstance<IGameSettings>());
			fact.Remove<IGameSettings>();
			Assert.Null(fact.GetInstance<IGameSettings>());

			// A concrete class never injected is made on first request, kept, and returned again;
			// after Remove, the interface above gives null rather than a new object.
			CurrencyService made = fact.GetInstance<CurrencyService>();
			Assert.NotNull(made);
			Assert.Same(made, fact.GetInstance<CurrencyService>());
			Assert.Contains(made, fact.GetAllInstances());
		}

		[Fact]
		public void Settings_AddOverwritesFindMissingIsNull()
		{
			GameSettings settings = new GameSettings();
			settings.Add("Key", "1");
			settings.Add("Key", "2");
			Assert.Equal("2", settings.Find("Key"));
			Assert.Equal(2, settings.FindInt("Key"));
			Assert.Null(settings.Find("Missing"));
		}

		[Fact]
		public void Command_VarsIgnoreCase()
		{
			Command comm = new Command();
			comm.SetVar("AnimalId", "42");
			Assert.Equal("42", comm.GetVar("animalid"));
			Assert.Equal(42, comm.GetLong("ANIMALID"));
			// A missing variable reads as an empty string, not null.
			Assert.Equal("", comm.GetVar("other"));
		}

		[Fact]
		public void MyRandom_SameSeedSameSequence()
		{
			MyRandom a = new MyRandom(7), b = new MyRandom(7), c = new MyRandom(8);
			int[] sa = { a.Next(), a.Next(0, 100), a.Next() };
			Assert.Equal(sa, new[] { b.Next(), b.Next(0, 100), b.Next() });
			// Three draws from seed 8 differ from seed 7 in at least one place.
			Assert.NotEqual(sa, new[] { c.Next(), c.Next(0, 100), c.Next() });
		}

		[Fact]
		public void DomainSerializer_MakeCopyIsDeepAndSameType()
		{
			VhorseCharacter ch = new VhorseCharacter() { Id = "c1" };
			ch.Currencies.Add(new CharacterCurrency() { CurrencyTypeId = CurrencyTypeId.Primary, Quantity = 5 });
			object copy = DomainSerializer.MakeCopy(ch);
			Assert.IsType<VhorseCharacter>(copy);
			VhorseCharacter vc = (VhorseCharacter)copy;
			// Changing the copy's nested currency leaves the original at 5, so nested lists are
			// copied too.
			vc.Currencies[0].Quantity = 9;
			Assert.Equal("c1", vc.Id);
			Assert.Equal(5, ch.Currencies[0].Quantity);
		}
	}
}
