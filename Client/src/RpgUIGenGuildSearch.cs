/*
 * Builds the guild search form: a red error label, name and owner rows with inputs, a type list,
 * and Search, Clear, Create and My-guilds buttons. All four buttons name
 * RpgGuildSearchButtonHandler. The base screen, close button and RpgGuildSearchScreenHandler come
 * first.
 */
using Domain;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class RpgUIGenGuildSearch : BaseUIGen
{
  public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
  {
    if (gs == null || string.IsNullOrEmpty(name))
      return null;
    var screen = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
    if (screen == null)
      return null;
    var panelRoot = UITools.GetPanel(screen);
    if (panelRoot == null)
      return null;
    var factory = new UIFactory();
    GameObject thisControl = null;
    AddCloseButton(gs, screen);
    screen.AddComponent<RpgGuildSearchScreenHandler>();

    float screenwidth = 520;
    float scrnheight = DefaultScreenHeight;
    float lineheight = 45;

    float left = -screenwidth / 2f;
    // Each row steps down 45 units and is drawn a further 50 lower. If DefaultScreenHeight were
    // 768, top would start at 274, the name row would be drawn at 179 and the owner row at 134.
    float top = scrnheight / 2f - 110f;
    float width2 = screenwidth;
    float height2 = lineheight;
    thisControl = factory.Create(gs, "Label", screen, "ErrorText", new Rect(0f, 300f, width2, height2), string.Empty, string.Empty, string.Empty, Color.red);

    top -= lineheight;
    width2 = 150;
    thisControl = factory.Create(gs, "Label", screen, "GuildNameLabel", new Rect(-180f, top - 50f, width2, height2), gs.settings.Find("GuildName") + " Name/Id:");
    // If the name label fails, the screen is returned with only the error label, the close button
    // and the handler.
    if (thisControl == null)
      return screen;
    width2 = 380;
    // The input is centred at -90 + 190 = 100 and is 330 wide, placed right of the label.
    thisControl = factory.Create(gs, "Input", screen, "GuildNameInput", new Rect(-90f + width2 / 2, top - 50f, width2 - 50f, height2 - 5));

    top -= lineheight;
    width2 = 150;
    thisControl = factory.Create(gs, "Label", screen, "OwnerNameLabel", new Rect(-180f, top - 50f, width2, height2), "Owner Name/Id:");
    width2 = 380;
    thisControl = factory.Create(gs, "Input", screen, "OwnerNameInput", new Rect(-90f + width2 / 2, top - 50f, width2 - 50f, height2 - 5));

    left = -screenwidth / 2f;
    left += screenwidth / 2f + 20;
    top += height2;
    height2 = 140;
    thisControl = factory.Create(gs, "List", screen, "GuildTypeInput", new Rect(-130f, 0f, 200f, height2), "Type");

    var regularButtonW = ButtonWidth() / 2f;
    var regularButtonH = ButtonHeight();
    left = -regularButtonW / 2f - 10;
    top = -310f;
    // The buttons sit at y = -310 + 150 = -160 and mirror each other around x = 0, 20 units apart.
    thisControl = factory.Create(gs, "Button", screen, "SearchGuildsButton", new Rect(left, top + 150, regularButtonW, regularButtonH), "Search", "RpgGuildSearchButtonHandler");
    thisControl = factory.Create(gs, "Button", screen, "ClearButton", new Rect(-left, top + 150, regularButtonW, regularButtonH), "Clear", "RpgGuildSearchButtonHandler");
    // These two smaller buttons go near the top: Create is 0.45 of the half width and My-guilds is
    // 0.55, both at 70% height.
    thisControl = factory.Create(gs, "Button", screen, "CreateButton", new Rect(-50, 240, regularButtonW * 0.45f, regularButtonH * 0.7f), "Create", "RpgGuildSearchButtonHandler");
    // The caption pluralises the GuildName setting by adding "s".
    thisControl = factory.Create(gs, "Button", screen, "UserGuildsButton", new Rect(-190, 240, regularButtonW * 0.55f, regularButtonH * 0.7f), "My " + gs.settings.Find("GuildName") + "s", "RpgGuildSearchButtonHandler");

    return screen;
  }
}
