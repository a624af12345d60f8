using System;
using System.Collections.Generic;
using Domain;

namespace Services
{
	/// <summary>
	/// Sets up settings and services for a game. SetupGame picks the game's own setup class,
	/// Services.&lt;Prefix&gt;.&lt;Prefix&gt;SetupService, by name; a game without one gets the RPG
	/// setup if it is an RPG game, else this base setup.
	/// </summary>
	public class SetupService
	{
		/// <summary>
		/// The games built on the RPG layer that have no setup class of their own.
		/// </summary>
		protected static List<string> RpgGamePrefixes = new List<string>() { "Genrpg" };

		/// <summary>
		/// Adds GamePrefix and Env ("Dev" when none is given), then the game's settings, then its
		/// services. Returns the number of services then registered.
		/// </summary>
		public int SetupGame(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings, string gamePrefix, string env)
		{
			if (fact == null || repoFact == null || settings == null || string.IsNullOrEmpty(gamePrefix))
			{
				return 0;
			}
			settings.Add("GamePrefix", gamePrefix);
			settings.Add("Env", string.IsNullOrEmpty(env) ? "Dev" : env);

			SetupService setup = CreateGameSetup(gamePrefix);
			setup.SetupSettingsOverrides(settings);
			setup.SetupServiceOverrides(fact, repoFact, settings);
			return fact.GetAllInstances().Count;
		}

		protected SetupService CreateGameSetup(string gamePrefix)
		{
			Type type = typeof(SetupService).Assembly.GetType("Services." + gamePrefix + "." + gamePrefix + "SetupService");
			if (type != null && typeof(SetupService).IsAssignableFrom(type) && !type.IsAbstract)
			{
				return (SetupService)Activator.CreateInstance(type);
			}
			if (RpgGamePrefixes.Contains(gamePrefix))
			{
				return new Services.Rpg.RpgSetupService();
			}
			return new SetupService();
		}

		/// <summary>
		/// Registers the services every game uses.
		/// </summary>
		public virtual void SetupServiceOverrides(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings)
		{
			new FactorySetupService().Setup(fact, repoFact, settings);
		}

		/// <summary>
		/// The defaults every game starts from; GamePrefix must already be set.
		/// </summary>
		public virtual void SetupSettingsOverrides(IGameSettings settings)
		{
			if (settings == null)
			{
				return;
			}
			string prefix = settings.Find("GamePrefix");
			string game = prefix.ToLower();

			settings.Add("UILayerName", "UILayer");
			settings.Add("UIBackgroundName", "UIBackground");
			settings.Add("NetworkName", "Username");
			settings.Add("WebsiteUrl", "http://www.playhouse.example/" + game);
			settings.Add("SupportUrl", "http://www.playhouse.example/" + game + "/support");
			settings.Add("PrivacyPolicyUrl", "http://www.playhouse.example/privacy.html");
			settings.Add("FacebookUrl", "http://apps.facebook.com/" + game);
			settings.Add("CreditsText", "TITLE Design And Programming\n\nNAME Alex Sample\n\n");
			settings.Add("HelpText", "Welcome to " + prefix + "!\nOpen the menu to start playing.\n\n");
			settings.Add("DevGameName", prefix + " Dev");
			settings.Add("TestGameName", prefix + " Test");
			settings.Add("LiveGameName", prefix);

			// Team colours of the board game, by team id (0 to 3).
			settings.Add("TeamColorName0", "Red");
			settings.Add("TeamColorName1", "Blue");
			settings.Add("TeamColorName2", "Green");
			settings.Add("TeamColorName3", "Yellow");

			SetupDefaultNetworkHostingData(settings, game, settings.Find("NetworkName"));
		}

		/// <summary>
		/// Where each environment finds the game's site, realtime server and art. Dev is this
		/// machine: the site (commands) on port 8080, the realtime server on 8081. Players reach
		/// the game at the Facebook canvas page when the login network is Facebook, else at the site.
		/// </summary>
		public void SetupDefaultNetworkHostingData(IGameSettings settings, string game, string networkName)
		{
			if (settings == null || string.IsNullOrEmpty(game))
			{
				return;
			}
			settings.Add("DevSiteUrl", "http://127.0.0.1:8080");
			settings.Add("TestSiteUrl", "http://" + game + "test.playhouse.example");
			settings.Add("LiveSiteUrl", "http://" + game + ".playhouse.example");

			settings.Add("DevRealtimeHost", "127.0.0.1");
			settings.Add("DevRealtimePort", "8081");
			settings.Add("TestRealtimeHost", game + "test.playhouse.example");
			settings.Add("TestRealtimePort", "8081");
			settings.Add("LiveRealtimeHost", game + ".playhouse.example");
			settings.Add("LiveRealtimePort", "8081");

			foreach (string env in new string[] { "Dev", "Test", "Live" })
			{
				settings.Add(env + "ArtUrl", settings.Find(env + "SiteUrl") + "/art/");
				if (networkName == "Facebook")
				{
					settings.Add(env + "CanvasPage", "http://apps.facebook.com/" + game + (env == "Live" ? "" : env.ToLower()));
				}
				else
				{
					settings.Add(env + "CanvasPage", settings.Find(env + "SiteUrl"));
				}
			}
		}
	}
}
