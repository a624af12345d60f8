/*
 * Configures the Vhorse game on top of the RPG setup. It installs the Pelnevik factory services as
 * the service overrides, then adds game-specific settings after the base defaults: names, store
 * and ad keys, UI offsets, site, canvas and chat hosts per Dev, Test and Live, monster creation
 * switches and a texture asset path.
 */
using System;

using Common;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse
{
	public class VhorseSetupService : Services.Rpg.RpgSetupService
	{
		// Set the service overrides
		public override void SetupServiceOverrides(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings)
		{
			// Set the services	
			Services.Pelnevik.PelnevikFactorySetupService service = new Services.Pelnevik.PelnevikFactorySetupService();
			// All service overrides come from the Pelnevik setup, using the same factories and
			// settings passed in.
			service.Setup(fact, repoFact, settings);
		}
		
		// Override
		public override void SetupSettingsOverrides(IGameSettings settings)
		{
			if(settings == null) return;
			// The base defaults are added first, so the values below come after them, and
			// GamePrefix, which this method never adds, is read from them further down.
			base.SetupSettingsOverrides(settings);			
			
			
			// Game Specific
			settings.Add("Version", "1");			
			settings.Add("ShowOnWebsite", "false");		
			settings.Add("SaveGameDataOnDownload", "true");	
			settings.Add("NetworkName", "Username");	
			settings.Add("AdBannerAdId", "YOUR_AD_BANNER_AD_ID");	
			settings.Add("AppStoreUrl", "https://itunes.apple.com/app/idYOUR_APP_STORE_ID?mt=8");				
			settings.Add("AndroidStoreUrl", "https://play.google.com/store/apps/details?id=com.playhouse.vhorse&hl=en");
			settings.Add("DevGameName", "Vhorse Dev");	
			settings.Add("TestGameName", "Vhorse Test");	
			settings.Add("LiveGameName", "Vhorse");	
			settings.Add("DevAppleBundleId", "com.playhouse.vhorse");	
			// Test and Live reuse the Dev bundle id through Find, so the Dev entry must be added
			// before these two lines.
			settings.Add("TestAppleBundleId", settings.Find("DevAppleBundleId"));	
			settings.Add("LiveAppleBundleId", settings.Find("DevAppleBundleId"));	
			settings.Add("AppleAppId", "XXXXXXX");
			settings.Add("FullPatchNotes", "http://www.horseranch.example/patchnotes.html");
			settings.Add("TermsOfServiceURL", "http://studio.example/tos.php");
			settings.Add("StoreURL", "http://ranch.studio.example/?page_id=1097&player_id=");
			settings.Add("GCMProjectNumber", "XXXXXXXXXXXXXX");
			settings.Add("GCMProjectName", "vhorse");
			settings.Add("GuildName", "Club");
			settings.Add("DevFacebookAppId", "YOUR_DEV_FACEBOOK_APP_ID");
			settings.Add("TestFacebookAppId", "YOUR_DEV_FACEBOOK_APP_ID");	
			settings.Add("LiveFacebookAppId", "YOUR_LIVE_FACEBOOK_APP_ID");	
			settings.Add("FacebookUrl", "XXXXXXXXXXXXXXXXXXXXXXX");	
			settings.Add("ViewOrientation", "Landscape");	
			settings.Add("CreditsText", "TITLE Design And Programming\n\nNAME Alex Sample\n\n");	
			settings.Add("HelpText", "Operate your own horse ranch!\nBreed, Train and Compete your horses\nBuy, Sell and Stud horses\n\nRide your horse in 3D environments\n\nUse WASD to control your horse\nHit M to see the map and J to jump out of a ditch if you get stuck!\n\n");
			settings.Add("UITopHeight", "140");
			settings.Add("UITopButtonDx", "-10");
			settings.Add("UITopButtonDy", "10");
			settings.Add("UIPrevNextButtonDy", "35");

			// Hosting data is built from the lowercased GamePrefix and the NetworkName added
			// above, so this call has to follow both.
			this.SetupDefaultNetworkHostingData(settings, settings.Find("GamePrefix").ToLower(), settings.Find("NetworkName"));			
			
			string game = settings.Find("GamePrefix").ToLower();
			// The test host is the lowercased prefix followed by "test", the live host is the
			// prefix alone.
			settings.Add("TestSiteUrl", "http://"+game+"test.playhouse.example");
			settings.Add("LiveSiteUrl", "http://"+game+".playhouse.example");
			settings.Add("TestSiteUrl", "http://"+game+"test.cloudapp.net");
			settings.Add("LiveSiteUrl", "http://"+game+".cloudapp.net");

			settings.Add("DevCanvasPage", "http://apps.facebook.com/vhorsedev");	
			settings.Add("TestCanvasPage", "http://apps.facebook.com/vhorsetest");	
			settings.Add("LiveCanvasPage", "http://apps.facebook.com/vhorses");		
	
			// Only specific monsters are switched on with "true"; the location and random options
			// are given empty values.
			settings.Add("CreateLocationMonsters", "");
			settings.Add("CreateRandomMonsters", "");
			settings.Add("CreateSpecificMonsters", "true");
			
			// unity
			settings.Add("UnityProjectId", "YOUR_UNITY_PROJECT_ID");
			
			// Registers the folder for horse textures under the key "horsetextures".
			settings.AddAssetPath("horsetextures", "Creatures/Horses/Textures/");

			// Watching an ad grants 15 tokens and no money.
			settings.Add("AdTokenReward", "15");
			settings.Add("AdMoneyReward", "0");
			
			
			// Irc Defaults
			settings.Add("DevIRCHostName", "irc.studio.example");
			// Each environment has its own chat host, port and channel entries, all on port 6667
			// with the same channel.
			settings.Add("DevIRCPort", "6667");
			settings.Add("DevIRCChannelName", "vhr3d");
			settings.Add("TestIRCHostName", "irc.studio.example");
			settings.Add("TestIRCPort", "6667");
			settings.Add("TestIRCChannelName", "vhr3d");
			settings.Add("LiveIRCHostName", "irc.chat.example");
			settings.Add("LiveIRCPort", "6667");
			settings.Add("LiveIRCChannelName", "vhr3d");
		}
	}
}
