using UnityEngine;
using System.Collections.Generic; // list
using Domain;

/// <summary>
/// Vhorse UI gen main menu.
/// </summary>
public class VhorseUIGenMainMenu : BaseUIGen
{
	/// <summary>
	/// Initializes a new instance of the <see cref="VhorseUIGenMainMenu"/> class.
	/// </summary>
	public VhorseUIGenMainMenu() : base()
	{
		return;
	}

	/// <summary>
	/// Creates the UI.
	/// </summary>
	/// <returns>The UI.</returns>
	/// <param name="gs">The game state we are generating for.</param>
	/// <param name="name">Name given to the screen.</param>
	/// <param name="header">The title to display at the top.</param>
	/// <param name="width">The width we should use for our content.</param>
	/// <param name="height">The height we should use for our content.</param>
	/// <param name="layerName">Layer name the screen should be on.</param>
	/// <param name="headerPivot">How the title be aligned.</param>
	public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
	{
		if (gs == null || string.IsNullOrEmpty(name) == true)
		{
			return null;
		}

		// create the screen
		GameObject screenUI = base.CreateUI(gs, name, "Main Menu", width, height, layerName, headerPivot);
		if (screenUI == null)
		{
			return null;
		}

		// get the inner panel for convenience
		GameObject panel = UITools.GetPanel(screenUI);
		if (panel == null)
		{
			return null;
		}

		AddCloseButton(gs, screenUI, string.Empty);

		UIFactory factory = new UIFactory();
		GameObject ui = null;

		// our controller for this screen
		screenUI.AddComponent<VhorseMainMenuScreenHandler>();

	    float cx = 0;
		// Buttons start at YStart and step down by 90 percent of YSkip, so they sit a little
		// closer than the default spacing.
		float ux = BaseUIGen.YStart();		
		float w = BaseUIGen.ButtonWidth();
		float h = BaseUIGen.ButtonHeight();
		float sy = BaseUIGen.YSkip() * 0.9f;

		string ch = "VhorseMainMenuButtonHandler";

		ui = factory.Create(gs, "Button", screenUI, "NewGameButton", new Rect(cx, ux, w, h), "Go Riding", ch, string.Empty , default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ux -= sy;
		// When any button fails to build, the screen is returned with only the buttons made so
		// far.
		if (ui == null)
		{
			return screenUI;
		}
		ui = factory.Create(gs, "Button", screenUI, "RanchesButton", new Rect(cx, ux, w, h), "My Ranches", ch, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ux -= sy;
		if (ui == null)
		{
			return screenUI;
		}
		 ui = factory.Create(gs, "Button", screenUI, "EventsButton", new Rect(cx, ux, w, h), "Events", ch, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ux -= sy;
		if (ui == null)
		{
		     return screenUI;
		}
		ui = factory.Create(gs, "Button", screenUI, "RanchButton", new Rect(cx, ux, w, h), "Ranch", ch, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ux -= sy;
		if (ui == null)
		{
		    return screenUI;
		}
		ui = factory.Create(gs, "Button", screenUI, "StablesButton", new Rect(cx, ux, w, h), "Stables", ch, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ux -= sy;
		if (ui == null)
		{
			return screenUI;
		}

		// Its label is scaled up by 1.2 when a UILabel is found; with no label the button keeps
		// its default size.
		ui = factory.Create(gs, "Button", screenUI, "DiscordButton", new Rect(cx, ux, w, h), "Join Discord", ch, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		UILabel label;
		if (ui != null)
		{
			label = ui.GetComponent<UILabel>();
			if (label != null)
			{
				label.OverrideScale = 1.2f;
			}
		}
		ux -= sy * 1;
		// Logout and Quit share one row, each half a button wide less 10; with w = 200 they are
		// centred at -50 and +50.
		float uw = w / 2;
		// Logout has its own handler, LogoutButtonHandler; every other button goes through ch.
		ui = factory.Create(gs, "Button", screenUI, "LogoutButton", new Rect(cx-(uw/2), ux, uw-10, h), "Logout", "LogoutButtonHandler", string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ui = factory.Create(gs, "Button", screenUI, "QuitButton", new Rect(cx+uw-(uw/2), ux, uw-10, h), "Quit", ch, string.Empty, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ux -= sy;

		// The free-horse claim (NewGameButton with no animals) reports here.
		factory.Create(gs, "Label", screenUI, "HowToPlayText", new Rect(cx, ux, w * 2, h), string.Empty);

		return screenUI;
	}
}
