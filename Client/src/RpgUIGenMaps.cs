/*
 * Builds the world map and zone map screens, which share one layout and differ only in the screen
 * handler component they attach. Each creates the base window, requires its panel and adds a close
 * button. It then places a map texture whose size and offset come from RpgZoneMapScreenHandler's
 * static values, and puts a 32-unit PlayerArrow texture, loaded from the ArrowUp resource, at the
 * same offset in front of the map. A button handler here reopens the Achievements screen on the
 * achievement currently held by the achievement message queue.
 */
using System;
using Domain;
using UnityEngine;

/// <summary>
/// Script to draw up a world map on screen.
/// </summary>
public class RpgUIGenWorldMap : BaseUIGen
{
    public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
    {
        // Early out if no GS, invalid string.
        if (gs == null || String.IsNullOrEmpty(name))
        {
            // Returns null when the window or panel cannot be made, so callers get either nothing
            // or a window with a close button.
            return null;
        }

        // Create the main parent, then the panel.
        GameObject parent = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
        if (parent == null)
        {
            return null;
        }
        GameObject panel = UITools.GetPanel(parent);
        if (panel == null)
        {
            return null;
        }

        AddCloseButton(gs, parent, "");

        UIFactory fact = new UIFactory();
        // The world map attaches RpgWorldMapScreenHandler but still takes its map offset and size
        // from RpgZoneMapScreenHandler.
        RpgWorldMapScreenHandler x = parent.AddComponent<RpgWorldMapScreenHandler>();

        float xShift = RpgZoneMapScreenHandler.ZoneMapXShift;
        float yShift = RpgZoneMapScreenHandler.ZoneMapYShift;

        GameObject zonePanel = fact.Create(gs, "Texture", parent, "ZoneMapTexture", new Rect(xShift, yShift, RpgZoneMapScreenHandler.MapTextureSize, RpgZoneMapScreenHandler.MapTextureSize));
        if (zonePanel == null)
        {
            // If the map texture cannot be made, the window is still returned, with no map and no
            // arrow.
            return parent;
        }

        // Move slightly forward.
        UITexture tex = GameObjectUtils.GetComponentNamed<UITexture>(zonePanel, "");
        if (tex != null)
        {
            Vector3 pos = tex.transform.localPosition;
            // Only z changes, so the texture keeps the x and y the factory gave it.
            tex.transform.localPosition = new Vector3(pos.x, pos.y, -10);
        }

        // Add an up arrow that we'll rotate later.
        zonePanel = fact.Create(gs, "Texture", parent, "PlayerArrow", new Rect(xShift, yShift, 32, 32), "", "", "ArrowUp");

        // The arrow starts at the same xShift and yShift corner as the map.
        UITexture arrow = GameObjectUtils.GetComponentNamed<UITexture>(zonePanel, "PlayerArrow");
        if (arrow != null)
        {
            Vector3 pos = arrow.transform.localPosition;
            // A z of -20 is further forward than the map's -10, which keeps the arrow drawn over
            // the map.
            arrow.transform.localPosition = new Vector3(pos.x, pos.y, -20);

            // Loaded from Resources by name and assigned only if found; otherwise whatever texture
            // the factory set stays.
            Texture xtex = Resources.Load("ArrowUp") as Texture;
            if (xtex != null)
            {
                arrow.mainTexture = xtex;
            }
        }

        return parent;
    }
}

/// <summary>
/// Script to draw up a zone map on screen.
/// </summary>
public class RpgUIGenZoneMap : BaseUIGen
{
    public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
    {
        // Early out if no GS, invalid string.
        if (gs == null || String.IsNullOrEmpty(name))
        {
            return null;
        }

        // Create the main parent, then the panel.
        GameObject parent = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
        if (parent == null)
        {
            return null;
        }
        GameObject panel = UITools.GetPanel(parent);
        if (panel == null)
        {
            return null;
        }

        AddCloseButton(gs, parent, "");

        UIFactory fact = new UIFactory();
        // Same layout as the world map, but with RpgZoneMapScreenHandler attached.
        parent.AddComponent<RpgZoneMapScreenHandler>();

        float xShift = RpgZoneMapScreenHandler.ZoneMapXShift;
        float yShift = RpgZoneMapScreenHandler.ZoneMapYShift;

        GameObject zonePanel = fact.Create(gs, "Texture", parent, "ZoneMapTexture", new Rect(xShift, yShift, RpgZoneMapScreenHandler.MapTextureSize, RpgZoneMapScreenHandler.MapTextureSize));
        if (zonePanel == null)
        {
            return parent;
        }

        // Move slightly forward.
        UITexture tex = GameObjectUtils.GetComponentNamed<UITexture>(zonePanel, "");
        if (tex != null)
        {
            Vector3 pos = tex.transform.localPosition;
            tex.transform.localPosition = new Vector3(pos.x, pos.y, -10);
        }

        // Add an up arrow that we'll rotate later.
        zonePanel = fact.Create(gs, "Texture", parent, "PlayerArrow", new Rect(xShift, yShift, 32, 32), "", "", "ArrowUp");

        UITexture arrow = GameObjectUtils.GetComponentNamed<UITexture>(zonePanel, "PlayerArrow");
        if (arrow != null)
        {
            Vector3 pos = arrow.transform.localPosition;
            arrow.transform.localPosition = new Vector3(pos.x, pos.y, -20);

            Texture xtex = Resources.Load("ArrowUp") as Texture;
            if (xtex != null)
            {
                arrow.mainTexture = xtex;
            }
        }

        return parent;
    }
}

/// <summary>
/// Needs an AchievementMessageQueue on the game state that holds a current achievement; otherwise
/// the click does nothing.
/// </summary>
public class AchievementPopupButtonHandler: BaseBehaviour
{
    protected override void InnerOnClick(string nm)
    {
        if (gs.fact == null)
        {
            return;
        }

        AchievementMessageQueue amq = gs.GetComponent<AchievementMessageQueue>();
        if (amq == null)
        {
            return;
        }

        AchievementType ach = amq.GetCurrentAchievement();
        if (ach == null)
        {
            return;
        }

        IScreenService screensvc = gs.fact.GetInstance<IScreenService>();
        // All screens are cleared, then the achievement is passed as the data for the Achievements
        // screen; AchievementsScreenHandler.ShowData accepts such an achievement and opens on the
        // page that holds it.
        screensvc.RemoveAllScreens(gs);
        screensvc.ShowScreen(gs, "Achievements", true, ach);
    }
}
