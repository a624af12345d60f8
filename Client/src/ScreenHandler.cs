/*
 * Base class for a screen: each subclass names itself, and that name ties it to a root object
 * "UIRoot" plus the name and to the screen service calls. Hide, SetText and GetText all pass that
 * name to IScreenService, and CX and CY measure the screen's "Background" child.
 */
using System;
using UnityEngine;
using Domain;
using Services;

public abstract class ScreenHandler : BaseBehaviour
{
	public abstract string GetScreenName();

	protected ScreenHandler() : base()
	{
	}


	/// <summary>
	/// Finds the screen's root by its naming rule: "Shop" gives "UIRoot" + "Shop" = "UIRootShop".
	/// </summary>
	public virtual GameObject GetParent()
	{
		return GameObjectUtils.FindSingleton("UIRoot" + GetScreenName());
	}

	public virtual void Hide()
	{
		if (gs == null || gs.fact == null)
			return;
		IScreenService service = gs.fact.GetInstance<IScreenService>();
		// Removes this screen by name through the screen service, passing false for the flag.
		service.RemoveScreen(gs, GetScreenName(), false);
	}

	/// <summary>
	/// Half the Background's x scale, cut to an int: a scale of 961 gives 480, and a missing root
	/// or Background gives 0.
	/// </summary>
	public int CX()
	{
		GameObject root = GameObjectUtils.FindSingleton("UIRoot" + GetScreenName());
		if (root == null)
			return 0;
		GameObject fg = GameObjectUtils.FindChild(root, "Background");
		if (fg == null)
			return 0;
		return (int) (fg.transform.localScale.x / 2);
	}

	public int CY()
	{
		GameObject root = GameObjectUtils.FindSingleton("UIRoot" + GetScreenName());
		if (root == null)
			return 0;
		GameObject fg = GameObjectUtils.FindChild(root, "Background");
		if (fg == null)
			return 0;
		return (int) (fg.transform.localScale.y / 2);
	}

	public string GetObjectName()
	{
		if (this.transform == null || this.transform.gameObject == null || this.transform.gameObject.name == null)
			return String.Empty;
		return this.transform.gameObject.name;
	}

	/// <summary>
	/// Empty by default; subclasses fill the screen from obj, whose type each of them sets.
	/// </summary>
	public virtual void ShowData(object obj = null)
	{
	}

	/// <summary>
	/// Sets a field on this screen through the screen service; nothing happens when the service is
	/// missing.
	/// </summary>
	public virtual void SetText(string field, string txt, params string[] args)
	{
		if (gs == null || gs.fact == null)
			return;
		IScreenService service = gs.fact.GetInstance<IScreenService>();
		if (service == null)
			return;
		service.SetText(gs, 
			GetScreenName(),
			field, 
			txt,
			args);
	}

	/// <summary>
	/// Returns an empty string instead of failing when the game state or screen service is missing.
	/// </summary>
	public virtual string GetText(string field)
	{
		if (gs == null || gs.fact == null)
			return string.Empty;
		IScreenService service = gs.fact.GetInstance<IScreenService>();
		if (service == null)
			return string.Empty;
		return service.GetText(gs, 
			GetScreenName(),
			field);
	}
}
