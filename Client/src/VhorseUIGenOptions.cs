/*
 * Builds the options screen. The base class creates it with the fixed title Options, then a close
 * button and VhorseOptionsScreenHandler are attached. The only widget placed is an off-screen red
 * error label.
 */
using UnityEngine;
using Common;
using Domain;
using Services;

public class VhorseUIGenOptions : BaseUIGen
{
	public VhorseUIGenOptions() : base()
	{
		return;
	}

	public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
	{
		if (gs == null || string.IsNullOrEmpty(name) == true)
		{
			return null;
		}

		// The caller's header is not used; width, height, layer and pivot are passed through.
		GameObject screenUI = base.CreateUI(gs, name, "Options", width, height, layerName, headerPivot);
		if (screenUI == null)
		{
			return null;
		}

		GameObject panel = UITools.GetPanel(screenUI);
		if (panel == null)
		{
			return null;
		}

		UIFactory factory = new UIFactory();
		GameObject ui = null;

		AddCloseButton(gs, screenUI, string.Empty);
		screenUI.AddComponent<VhorseOptionsScreenHandler>();

		// sw is a fixed 520 rather than the width argument, so the error label keeps that width on
		// any screen size.
		float sw = 520;
		float sh = BaseUIGen.DefaultScreenHeight;
		float contentHeight = sh - 100;

		// error message, we may not use this, it stays off screen
		ui = factory.Create(gs, "Label", screenUI, "ErrorText", new Rect(0f, -300, sw, 30f), string.Empty, string.Empty,
				string.Empty, Color.red, UIWidget.Pivot.Center, string.Empty, string.Empty);

		// Both branches return the screen, so a failed label does not abort it.
		if (ui == null)
		{
			return screenUI;
		}

		return screenUI;
	}
}
