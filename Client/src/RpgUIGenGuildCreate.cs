/*
 * Builds the club creation form: a red error label, a name label and input, a type list, Create
 * and Clear buttons, and cost text with an orb sprite. The screen comes from the base generator
 * and gets a close button and RpgGuildCreateScreenHandler first. Both buttons name
 * RpgGuildCreateButtonHandler.
 */
using Domain;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class RpgUIGenGuildCreate : BaseUIGen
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
    screen.AddComponent<RpgGuildCreateScreenHandler>();

    float screenwidth = 520;
    float scrnheight = DefaultScreenHeight;
    float lineheight = 45;
    // Rows start 110 units below the top of the default screen height and step down by lineheight.
    float left = -screenwidth / 2f;
    float top = top = scrnheight / 2f - 110f;
    float width2 = screenwidth;
    float height2 = lineheight;
    thisControl = factory.Create(gs, "Label", screen, "ErrorText", new Rect(0f, -300f, width2, height2), string.Empty, string.Empty, string.Empty, Color.red);
    // If the error label can't be made, the screen is returned with only its close button and
    // handler.
    if (thisControl == null)
      return screen;

    top -= lineheight;
    width2 = 150;
    // The label text takes its noun from the GuildName setting, so renaming guilds in settings
    // changes this text.
    thisControl = factory.Create(gs, "Label", screen, "GuildNameLabel", new Rect(-180f, top, width2, height2), gs.settings.Find("GuildName") + " Name:");
    width2 = 380;
    // Centre x is -90 + 380/2 = 100 and the width is 330, so the input starts right of the
    // 150-wide label at -180.
    thisControl = factory.Create(gs, "Input", screen, "GuildNameInput", new Rect(-90f + width2 / 2, top, width2 - 50f, height2 - 5));

    top -= lineheight;
    left = -screenwidth / 2f;
    left += screenwidth / 2f + 20;
    top += height2;
    height2 = 120;
    thisControl = factory.Create(gs, "List", screen, "GuildTypeInput", new Rect(-130f, 100f, 200f, height2), "Type");
    
    // The buttons are half the standard width. With ButtonWidth() = 200, w = 100 and left = -60,
    // so Create is centred at -60 and Clear at 60, leaving a 20-unit gap between them.
    var regularButtonW = ButtonWidth() / 2f;
    var regularButtonH = ButtonHeight();
    left = -regularButtonW / 2f - 10;
    top = -310f;
    thisControl = factory.Create(gs, "Button", screen, "CreateButton", new Rect(left, -50f, regularButtonW, regularButtonH), "Create", "RpgGuildCreateButtonHandler");
    thisControl = factory.Create(gs, "Button", screen, "ClearButton", new Rect(-left, -50f, regularButtonW, regularButtonH), "Clear", "RpgGuildCreateButtonHandler");
  

    thisControl = factory.Create(gs, "Label", screen, "GuildMsgLabel", new Rect(0f, -100f, 500, 40f), "Cost to create a club is 50 Orbs");
    // At x = 212 the orb sprite sits near the right end of the 500-wide cost label.
    thisControl = factory.Create(gs, "Sprite", screen, "orbsprite3", new Rect(212, -100f, 30, 30), string.Empty, string.Empty, "gui_currency_orb_00");
    thisControl = factory.Create(gs, "Label", screen, "GuildMsgLabel", new Rect(0f, -150f, 500, 40f), "Clubs are incomplete, see patch notes!");

    return screen;
  }
}
