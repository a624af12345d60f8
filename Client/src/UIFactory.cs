using System;
using System.Collections.Generic;
using Domain;
using UnityEngine;
using Common;

/// <summary>
/// This class populates a UIRoot container with NGUI widgets.  Each widget is created
/// through the public Create() method, which finds the panel of the given parent, resolves
/// the atlas and font and then calls the matching Create&lt;widgetType&gt; method by reflection.
/// 
/// Note that a widget may end up in a different GameObject than expected, because the
/// class builds an entire GameObject hierarchy for a widget - not just the transform
/// and rendering components.
/// </summary>
public class UIFactory  
  {
  /// <summary>
  /// The num panels.
  /// </summary>
  public static int NumPanels = 0;

  /// <summary>
  /// Initializes a new instance of the <see cref="UIFactory"/> class.
  /// </summary>
  public UIFactory ()
    {
    }

  /// <summary>
  /// Create the specified menu component based on the widgetType being one 
  /// of ('Label', 'Sprite', 'Button', 'Input', 'List', 'Texture', 'ImageButton', or 'Checkbox').
  /// The created component with all parents is returned.
  /// </summary>
  public GameObject Create (GameState gs, string widgetType, GameObject parent, string name, Rect rect, string txt = "", string components = "", string args = "", Color color = new Color (), UIWidget.Pivot pivot = UIWidget.Pivot.Center, 
                            string atlasName = "", string fontName = "")
    {
    // Returns null rather than throwing on any missing input, so callers must check the result;
    // the settings are needed below for the default font colour.
    if (gs == null || gs.settings == null || parent == null || string.IsNullOrEmpty (widgetType))
      return null;

    UIPanel panel = parent.GetComponent<UIPanel> ();
    if (panel == null)
      panel = parent.GetComponentInChildren<UIPanel> ();
    if (panel == null)
      return null;
    // The widget must be built directly under the panel's own GameObject. When the panel was found
    // on a child, the call restarts with that child as parent, so every Create<widgetType> method
    // can assume go carries a UIPanel.
    if (panel.gameObject != parent)
      return ((Create (gs, widgetType, panel.gameObject, name, rect, txt, components, args, color, pivot, atlasName, fontName)));
    panel.depthPass = false;

    // Offset the panel's depth in the z-axis by 0.01 per panel.
    Vector3 panelPos = panel.transform.localPosition;
    // NumPanels is reset to zero just before it is used, so the offset is always 0.01 * 0 and the
    // panel's z position never changes here; the counter only ends at 1.
    NumPanels = 0;
    panel.transform.localPosition = new Vector3 (panelPos.x, panelPos.y, panelPos.z + 0.01f * (NumPanels++));

    // Width or height below one pixel yields no widget. This check runs after the panel's
    // depthPass and position have already been touched.
    if (rect.width < 1 || rect.height < 1)
      return null;

    // The default Color() is (0,0,0,0), the same as Color.clear, so "no colour given" is detected
    // by equality. A caller who really wants transparent black gets the settings colour instead.
    if (color == new Color ())
      color = UITools.CreateColorFromRGBAString (gs.settings.Find ("UIFontColorName"));

    UIAtlas atlas = null;
    if (!string.IsNullOrEmpty (atlasName))
      atlas = UITools.FindAtlas (gs, atlasName);
    // The named atlas falls back to "NewUIAtlas" both when no name is given and when the name is
    // not found.
    if (atlas == null)
      atlas = UITools.FindAtlas (gs, "NewUIAtlas");
    if (atlas == null) {
      gs.Log ("Failed to find atlas to create widget! ");
      return null;
      }
  
    UIFont font = null;
    if (!string.IsNullOrEmpty (fontName))
      font = UITools.FindFont (gs, fontName);
    // Same fallback rule as the atlas, with "DefaultFont".
    if (font == null)
      font = UITools.FindFont (gs, "DefaultFont");
    if (font == null) {
      gs.Log ("Failed to find font to create widget! ");
      return null;
      }

    // Defer the actual creation of the UIWidget to a Create<widgetType> style method to 
    // create the specified UI Component.  This code below uses reflection to call the proper create UI
    // Gameobject method, so all Create<widgetType> methods must have the same parameters.
    string querycreate = "Create" + widgetType;
    // The lookup is by name only. The first public method named "Create" + widgetType is invoked
    // with a fixed twelve-argument array, so a same-named overload with another signature throws
    // inside the try and nothing is created. An unknown widgetType matches nothing and returns
    // null with no log entry.
    System.Reflection.MethodInfo[] methods = this.GetType ().GetMethods();
  
    if (string.IsNullOrEmpty (name))
      name = widgetType;
  
    GameObject cgo = null;
    // The depth comes from the panel, because parent is the panel's GameObject by this point.
    int nextDepth = GetNextDepth (parent);
    for (int i = 0; i < methods.Length; i++) {
      if (methods [i].Name == querycreate)  {
        try {
          cgo = methods [i].Invoke (this, new object[] { gs, parent, name, rect, txt, components, args, color, pivot, atlas, font, nextDepth }) as GameObject;
          } 
        catch (Exception ee) {
          // Any exception from the builder is logged with its stack trace and swallowed; the
          // caller just sees null.
          gs.Log ("Create UIWidget exception: " + ee.Message + "--\n\n--\n\n" + ee.StackTrace);
          }
        // Stops after the first name match, whether or not the call succeeded.
        break;
        }
       }
    // The builders return the GameObject that holds the new widget: the panel itself for Label,
    // Sprite and Texture, the new child for Button, ImageButton, Checkbox and Input, and the new
    // list root for List.
    GameObject go = cgo as GameObject;
    if (go != null)
      go.SetActive (true);
    return go;
    }

  /// <summary>
  /// Adds the widget as a new child with the specified scale.
  /// </summary>
  private T AddWidget<T>(GameObject go, float xscale, float yscale, string name) where T : UIWidget
    {
    // The depth is taken before the child is added, so the new widget does not count itself.
    int depth = NGUITools.CalculateNextDepth (go);
    T widget = NGUITools.AddChild<T>(go);
    widget.depth = depth;
    if (string.IsNullOrEmpty (name))
      name = typeof(T).Name;
    widget.name = name;
    Transform wt = widget.transform;
    wt.localRotation = Quaternion.identity;
    // With NGUI widgets the local scale is the widget's pixel size, so xscale and yscale are the
    // width and height in pixels.
    wt.localScale = new Vector3(xscale, yscale, 1f);

    // The child takes the parent's layer so the UI camera's culling mask, which is set per layer,
    // still renders it.
    widget.gameObject.layer = go.layer;
    return widget;
    }

  /// <summary>
  /// Simple the add widget.
  /// </summary>
  /// <returns>The add widget.</returns>
  /// <param name="go">Go.</param>
  /// <param name="xscale">Xscale.</param>
  /// <param name="yscale">Yscale.</param>
  /// <param name="name">Name.</param>
  /// <typeparam name="T">The 1st type parameter.</typeparam>
  private T SimpleAddWidget<T>(GameObject go, float xscale, float yscale, string name) where T : UIWidget
    {
    if (go == null)
      return null;
    int depth = NGUITools.CalculateNextDepth (go);
    // Unlike AddWidget, this adds the widget to go itself, not to a new child, so it renames and
    // rescales go.
    T widget = go.AddComponent<T>();
    widget.depth = depth;
    if (string.IsNullOrEmpty (name))
      name = typeof(T).Name;
    widget.name = name;
    Transform wt = widget.transform;
    wt.localRotation = Quaternion.identity;
    wt.localScale = new Vector3(xscale, yscale, 1f);

    widget.gameObject.layer = go.layer;
    return widget;
    }

  /// <summary>
  /// Add the given space delimited components to the GameObject.
  /// </summary>
  public void AddComponents (GameObject go, string components)
    {
    if (go == null || string.IsNullOrEmpty (components))
      return;
    // Only single spaces separate names. Double spaces produce empty entries, which are passed on
    // and caught as failures below.
    string[] comps = components.Split (new char[] {' '});
    foreach (string cm in comps)
      {
      try {
        // A failed name is logged and skipped, so one bad entry does not stop the rest from being
        // added.
        GameObjectUtils.AddComponent (go, cm);
        }
      catch (Exception ex) {
        Debug.Log ("Unknown component: " + cm + " -- " + ex.Message);
        }
      }
    }

  /// <summary>
  /// Gets the next depth.
  /// </summary>
  /// <returns>The next depth.</returns>
  /// <param name="obj">Object.</param>
  public int GetNextDepth (GameObject obj)
    { 
    if (obj == null)
      return 0;
    return (NGUITools.CalculateNextDepth (obj));
    }

  /// <summary>
  /// Provides the indexed argument from the space delimited string.
  /// </summary>
  /// <returns>The arg.</returns>
  /// <param name="args">Arguments.</param>
  /// <param name="index">Index.</param>
  public string GetArg (string args, int index)
    {
    if (string.IsNullOrEmpty (args))
      return string.Empty;
    string[] l = args.Split (new char[] {' '});
    // An index out of range gives an empty string, never an exception, so callers treat a missing
    // argument and an empty one the same way.
    if (index < 0 || index >= l.Length)
      return string.Empty;
    return l[index];
    }

  /// <summary>
  /// Adds the new game object as a child of the input game object and sets its starting
  /// transform position in the x and y dimensions to that of the input Rect x and y values.
  /// The new GameObject takes the given name.
  /// </summary>
  /// <returns>The new game object.</returns>
  /// <param name="goIn">Go in.</param>
  /// <param name="rect">Rect.</param>
  /// <param name="name">Name.</param>
  public GameObject AddNewGameObject (GameObject goIn, Rect rect, string name)
    {
    if (goIn == null)
      return null;
    GameObject go = NGUITools.AddChild (goIn);
    go.name = name;
    // z is forced to 0, so depth ordering within the panel relies on widget depth rather than
    // position.
    go.transform.localPosition = new Vector3 (rect.x, rect.y, 0);
    go.SetActive (true);
    return go;
    }

  /// <summary>
  /// Create the UIList.  goIn is the passed in parent GameObject.  The returned GameObject
  /// root represents the UIList Panel, showing the scrollable labels and the control buttons.
  /// </summary>
  /// <returns>The list.</returns>
  /// <param name="gs">Gs.</param>
  /// <param name="go">Goin.</param>
  /// <param name="name">Name.</param>
  /// <param name="rect">Rect.</param>
  /// <param name="txt">Text.</param>
  /// <param name="components">Components.</param>
  /// <param name="args">Arguments (each argument delimited by a space).</param>
  /// <param name="color">Color.</param>
  /// <param name="pivot">Pivot.</param>
  /// <param name="atlas">Atlas.</param>
  /// <param name="font">Font.</param>
  /// <param name="nextDepth">Next depth.</param>
  public GameObject CreateList (GameState gs, GameObject go, string name, Rect rect, string txt, string components, string args, Color color, UIWidget.Pivot pivot, 
                                UIAtlas atlas, UIFont font, int nextDepth)
    {
    // The same guard as the other builders, so List fails the same way when called directly.
    if (gs == null || go == null || rect.width < 1 || rect.height < 1 || color == Color.clear || atlas == null || font == null)
      return null;

    // Save the base GameObject.
    GameObject goIn = go;
    UIPanel baseroot = go.GetComponent<UIPanel>();
    if (baseroot == null)
      return null;

    int fontSize = 24;
    float w = 0;
    // The header row is one font height plus 3 pixels: 27 for the 24-pixel font.
    float h = fontSize + 3;
    float lrbw = 45;
    float lrbh = 35;
    float th = rect.height - h;  // Total height of the background rectangle for the Scrollable Items
    float tw = rect.width - w;   // Total width of the background rectangle for the Scrollable Items
    // Keeps room for at least two rows of text even when rect is very short.
    if (th < 2 * fontSize)
      th = 2 * fontSize;
    // An example: a rect height of 200 gives th = 173 and 173 / 24 - 0.3 ≈ 6.9, so 6 rows. Two is
    // the floor.
    int numlistrows = Math.Max (2, (int)(th / fontSize - 0.3));
    string listname = string.Empty;
    string[] larg;
    if (!string.IsNullOrEmpty (args))
      {
      larg = args.Split (new char[] {' '});
      // Only the first space-separated argument is used, as the list's name.
      listname = larg [0];
      }
    if (string.IsNullOrEmpty (listname))
      {
      if (!string.IsNullOrEmpty (txt))
        listname = txt;
      else
        listname = name;
      }

    // The new GameObject becomes the UIList GameObject root.
    // The Panel component must be added first.
    go = AddNewGameObject (go, rect, listname + "ListRoot");
    // The panel is added before the UIList so the list root renders as a panel of its own.
    UIPanel panel = go.AddComponent<UIPanel> ();
    // The root is moved from the calling panel up to that panel's parent, making it a sibling.
    // localPosition is kept, so the rect offset is now measured in the parent's space.
    go.transform.parent = baseroot.transform.parent;
    Vector3 ppos = panel.transform.localPosition;
    // Moves the list panel 10 units nearer along z than its own position.
    panel.transform.localPosition = new Vector3 (ppos.x, ppos.y, ppos.z - 10);
    UIList list = go.AddComponent<UIList> ();
    int xpad = 4;
    int ypad = 4;
    float xss;

    // Dimensions and offsets of the background grey rectangle
    float tsy = 0;
    xss = w / 2;
    float lbw = lrbw;
    float lbh = lrbh;

    // Offsets for the Up and Down buttons
    float lbxoffset = -rect.width / 2 + lrbw / 2;
    // This second assignment replaces the one above. The buttons sit at the right edge, 2 pixels
    // in.
    lbxoffset = rect.width / 2 - 2;
    float lrycoffset = 20 + lrbh / 2;
    // This also replaces the line above. The top button sits one button height below the rect's
    // top edge.
    lrycoffset = rect.height / 2 - lrbh;
    GameObject cgo = null;

    // The y of the first row: below the header and 2 * ypad, then half a row more because labels
    // are centre-pivoted.
    float lwyoffset = rect.height / 2 - h - 2 * ypad - fontSize / 2;
    xss = w / 2;
    lbw = tw - 2 * xpad;
    lbh = fontSize;
    tsy = -h / 2 - 2;

    // Create the background GameObject rectangle for the Scrollable Item
    cgo = CreateSprite (gs, go, listname + "ListBG", new Rect (xss - 1, tsy, tw + xpad, th), string.Empty, string.Empty, "TextListBG",
      color, pivot, atlas, font, nextDepth);
    // Depths step by 5 so later pieces can be slotted in between without renumbering.
    nextDepth += 5;

    // Create the background GameObject rectangle for the the Selected Label
    cgo = CreateSprite (gs, go, listname + "SelectedBG", new Rect (xss, lwyoffset, lbw, lbh), string.Empty, string.Empty, "TextListSelect",
      color, pivot, atlas, font, nextDepth);
    nextDepth += 5;

    // Create the set of UI Scrollable lists
    list.NumRows = numlistrows;
    for (int i = 0; i < numlistrows; i++)
      {
      float y = lwyoffset - i * fontSize;
      // Each row's text is passed as a "TextLabel" + i key through translation. The args set the
      // label's fixed font size, and UIListButtonHandler is attached to every row.
      cgo = CreateLabel (gs, go, listname + "Text" + i,
                         new Rect (-xpad + xss, y, lbw, lbh), "TextLabel" + i, "UIListButtonHandler", fontSize.ToString (),
                         color, UIWidget.Pivot.Left, atlas, font, nextDepth);
      nextDepth += 5;

      // CreateLabel returns the parent list root, not the label, so the row is looked up again by
      // its name.
      UILabel lbl = GameObjectUtils.GetComponentNamed<UILabel> (cgo, listname + "Text" + i);
      GameObject lblgo = GameObjectUtils.FindChild (cgo, listname + "Text" + i);
      if (lbl != null)
        {
        Vector3 lt = lbl.transform.localPosition;
        // Moves the row's pivot to the left edge of the list area, xpad pixels in.
        lbl.transform.localPosition = new Vector3 (w / 2 - tw / 2 + xpad, lt.y, lt.z);
        // Rows keep their size rather than shrinking, so long entries spill instead of shrinking.
        lbl.shrinkToFit = false;
        if (lblgo != null)
          {
          Vector3 pos = lblgo.transform.localPosition;
          Vector3 s = lblgo.transform.localScale;
          NGUITools.AddWidgetCollider (lblgo);
          BoxCollider rd = lblgo.GetComponent<BoxCollider>();
          if (rd != null)
            {
            Vector3 rtl = rd.center;
            // The collider lives in the label's scaled local space. Dividing by scale turns the
            // pixel offset into local units, so -pos.x / s.x pulls the collider's centre back to
            // the root's x origin.
            rd.center = new Vector3 (-pos.x / s.x, rtl.y, rtl.z);
            float rdw = lbl.lineWidth / s.x;
            // Width is the label's lineWidth in pixels over scale; depth 0 makes it a flat click
            // target.
            rd.size = new Vector3 (rdw, 1, 0);
            }
          }
        }
      }
  
    // Create the list's Up and Down buttons.
    lbw = lrbw;
    lbh = lrbh;
    cgo = CreateButton (gs, go, listname + "TopButton",
      new Rect (lbxoffset, lrycoffset, lbw, lbh), string.Empty, "UIListButtonHandler", "TextListUp", Color.white, UIWidget.Pivot.Center, atlas, font, nextDepth);
    nextDepth += 5;
          
    // The header text is the list name split at capital letters.
    string limage = StrUtils.SplitOnCaps (listname);
    cgo = CreateLabel (gs, go, listname + "LeftLabel", new Rect (0, rect.height / 2 - fontSize / 2, rect.width, (fontSize - 4)), 
      limage, string.Empty, string.Empty, color, pivot, atlas, font, nextDepth);
    nextDepth += 5;
  
    cgo = CreateButton (gs, go, listname + "BottomButton",
      new Rect (lbxoffset, lrycoffset - lrbh - 5, lbw, lbh), string.Empty, "UIListButtonHandler", "TextListDown", Color.white, UIWidget.Pivot.Center, atlas, font, nextDepth);
    nextDepth += 5;

    return go;
    }
  
  /// <summary>
  /// Create a label.
  /// </summary>
  /// <returns>The label.</returns>
  /// <param name="gs">Gs.</param>
  /// <param name="go">Go.</param>
  /// <param name="name">Name.</param>
  /// <param name="rect">Rect.</param>
  /// <param name="txt">Text.</param>
  /// <param name="components">Components.</param>
  /// <param name="args">Arguments (each argument delimited by a space).</param>
  /// <param name="color">Color.</param>
  /// <param name="pivot">Pivot.</param>
  /// <param name="atlas">Atlas.</param>
  /// <param name="font">Font.</param>
  /// <param name="nextDepth">Next depth.</param>
  public GameObject CreateLabel (GameState gs, GameObject go, string name, Rect rect, string txt, string components, string args, Color color, UIWidget.Pivot pivot, 
                                 UIAtlas atlas, UIFont font, int nextDepth)
    {
    if (gs == null || go == null || rect.width < 1 || rect.height < 1 || color == Color.clear || atlas == null || font == null)
      return null;
    // The label becomes a new child of go, scaled to rect; go itself is returned at the end.
    UILabel lbl = AddWidget<UILabel> (go, rect.width, rect.height, name);
    lbl.transform.localPosition = new Vector3 (rect.x, rect.y, 0);
    lbl.font = font;
    ILocalizationService ilocScrv = gs.fact.GetInstance<ILocalizationService>();
    // The text always goes through the localization service, so txt is used as the lookup key.
    lbl.text = ilocScrv.SimpleTranslate (gs, txt);
    lbl.color = color;
    lbl.depth = nextDepth;
    lbl.TextPivot = pivot;
    lbl.pivot = pivot;

    // Determine if the UI's stroke color should be set
    string strokeColor = gs.settings.Find ("UIFontStrokeName");
    Color stk;
    // An outline is drawn only when the stroke setting is present.
    if (!string.IsNullOrEmpty (strokeColor)) {
      stk = UITools.CreateColorFromRGBAString (strokeColor);
      lbl.effectColor = stk;
      lbl.effectDistance = new Vector2 (1.5f, 1.5f);
      lbl.effectStyle = UILabel.Effect.Outline;
      }

    // Does the label have a fixed pixel size? Default is 0.  If so then set it here.
    // Set the label to shrink to fit when the text overflows rect.width.
    float fxsize = 0;
    // If parsing fails, fxsize is 0 and the scale stays at 1.
    float.TryParse (GetArg (args, 0), out fxsize);
    lbl.OverrideScale = 1;
    lbl.shrinkToFit = true;
    lbl.lineWidth = (int)(rect.width);
    lbl.multiLine = false;
    lbl.supportEncoding = false;
    if (fxsize > 0 && font.size > 0)
      {
      // An example: a 24-pixel font asked to show at 18 pixels gives an OverrideScale of 0.75.
      float overrideScale = fxsize / (float)lbl.font.size;
      lbl.OverrideScale = overrideScale;
      }
    // Only centre-pivoted labels shrink to fit.
    if (lbl.pivot != UIWidget.Pivot.Center)
      lbl.shrinkToFit = false;
    // MakePixelPerfect runs after the scale and font are set, so it sizes the label from them and
    // may change the scale set from rect.
    lbl.MakePixelPerfect ();

    // Position the left side of the label at the givent x position.
    if (args != null && args.ToLower ().IndexOf ("left") >= 0)
      SetLabelLeftPivot (gs, go, name, rect);
    GameObject cgo = lbl.gameObject;
    if (cgo != null)
      AddComponents (cgo, components);
    return go;
    }

  /// <summary>
  /// Resets the label location so that  the left end of the label is at the given rect.x position.
  /// </summary>
  /// <returns>The label left pivot.</returns>
  /// <param name="gs">Gs.</param>
  /// <param name="go">Go.</param>
  /// <param name="nm">Nm.</param>
  /// <param name="rect">Rect.</param>
  public void SetLabelLeftPivot (GameState gs, GameObject go, string nm, Rect rect)
    {
    if (gs == null || go == null)
      return;

    UILabel lab = GameObjectUtils.GetComponentNamed<UILabel> (go, nm);
    if (lab == null)
      return;

    lab.pivot = UIWidget.Pivot.Left;
    // An OverrideScale of 0 would hide the text, so it is forced back to 1.
    if (lab.OverrideScale == 0)
      lab.OverrideScale = 1;
    lab.shrinkToFit = false;
    Vector3 labt = lab.transform.localPosition;
    // The left end is placed at rect.x, but z is kept.
    lab.transform.localPosition = new Vector3 (rect.x, rect.y, labt.z);
    }
  
  /// <summary>
  /// Create a Sprite.  The sprite type defaults to Filled, or to Sliced when no type is given and the
  /// sprite has a border.
  /// </summary>
  /// <returns>The sprite.</returns>
  /// <param name="gs">Gs.</param>
  /// <param name="go">Go.</param>
  /// <param name="name">Name.</param>
  /// <param name="rect">Rect.</param>
  /// <param name="txt">Text.</param>
  /// <param name="components">Components.</param>
  /// <param name="args">Arguments (each argument delimited by a space).</param>
  /// <param name="color">Color.</param>
  /// <param name="pivot">Pivot.</param>
  /// <param name="atlas">Atlas.</param>
  /// <param name="font">Font.</param>
  /// <param name="nextDepth">Next depth.</param>
  public GameObject CreateSprite (GameState gs, GameObject go, string name, Rect rect, string txt, string components, string args, Color color, UIWidget.Pivot pivot, 
                                  UIAtlas atlas, UIFont font, int nextDepth)
    {
    if (gs == null || go == null || rect.width < 1 || rect.height < 1 || color == Color.clear || atlas == null || font == null)
      return null;

    // The first parameter in args is the sprite's sprite name.  The second parameter in args are the type if needed.
    string sprName = GetArg (args, 0);
    string stype = GetArg (args, 1);
    // Filled is the default for any type name that is not recognized.
    UISprite.Type t = UISprite.Type.Filled;
    if (stype == "Filled") 
      t = UISprite.Type.Filled;
    else if (stype == "Sliced")
      t = UISprite.Type.Sliced;
    else if (stype == "Simple")
      t = UISprite.Type.Simple;
    else if (stype == "Tiled") 
      t = UISprite.Type.Tiled;

    // If no type is given and the sprite has a border, make the type Sliced
    UIAtlas.Sprite sp = atlas.GetSprite (sprName);
    // An empty type and a sprite whose inner and outer rects differ (it has a border) become
    // Sliced.
    if (string.IsNullOrEmpty (stype))
      if (sp != null && sp.inner != sp.outer)
        t = UISprite.Type.Sliced;

    // Add the Sprite component to the new GameObject.
    UISprite sprite = AddWidget<UISprite> (go, rect.width, rect.height, name);
    sprite.transform.localPosition = new Vector3 (rect.x, rect.y, 0);
    sprite.atlas = atlas;
    sprite.type = t;
    sprite.spriteName = sprName;
    sprite.depth = nextDepth;
    // MakePixelPerfect runs before the pivot is set, so the size comes from the sprite and type;
    // the pivot is applied after.
    sprite.MakePixelPerfect ();
    sprite.pivot = pivot;

    // Add other components to the new Sprite GameObject.
    GameObject cgo = sprite.gameObject;
    if (cgo != null)
      AddComponents (cgo, components);
    return go;
    }
  
  /// <summary>
  /// Create a Texture
  /// </summary>
  /// <returns>The texture.</returns>
  /// <param name="gs">Gs.</param>
  /// <param name="go">Go.</param>
  /// <param name="name">Name.</param>
  /// <param name="rect">Rect.</param>
  /// <param name="txt">Text.</param>
  /// <param name="components">Components.</param>
  /// <param name="args">Arguments (each argument delimited by a space).</param>
  /// <param name="color">Color.</param>
  /// <param name="pivot">Pivot.</param>
  /// <param name="atlas">Atlas.</param>
  /// <param name="font">Font.</param>
  /// <param name="nextDepth">Next depth.</param>
  public GameObject CreateTexture (GameState gs, GameObject go, string name, Rect rect, string txt, string components, string args, Color color, UIWidget.Pivot pivot, 
                                         UIAtlas atlas, UIFont font, int nextDepth)
    {
    if (gs == null || go == null || rect.width < 1 || rect.height < 1 || color == Color.clear || atlas == null || font == null)
      return null;

    UITexture tex = AddWidget<UITexture> (go, rect.width, rect.height, name);
    // No texture is assigned here, and color, args and txt are not used.
    tex.depth = nextDepth;
    tex.pivot = pivot;
    tex.transform.localPosition = new Vector3 (rect.x, rect.y, 0);
    GameObject cgo = tex.gameObject;
    if (cgo != null)
      AddComponents (cgo, components);
    return go;
    }
  
  /// <summary>
  /// Creates a button with a sliced background sprite.  The first argument names the background sprite;
  /// if it is 'None' then no background is created.  Otherwise the sprite defaults to the 'UIButtonName'
  /// setting or 'ButtonNormal'.
  /// </summary>
  /// <returns>The button.</returns>
  /// <param name="gs">Game State.</param>
  /// <param name="go">Parent GameObject.</param>
  /// <param name="name">Name of the button.</param>
  /// <param name="rect">Rect.</param>
  /// <param name="txt">Text displayed on the button.</param>
  /// <param name="components">Components added to the the GameObject.</param>
  /// <param name="args">Passed in arguments to the UIWidget creation method.</param>
  /// <param name="color">Color for the Button Text.</param>
  /// <param name="pivot">Pivot.</param>
  /// <param name="atlas">Atlas.</param>
  /// <param name="font">Font.</param>
  /// <param name="nextDepth">Next depth.</param>
  public GameObject CreateButton (GameState gs, GameObject go, string name, Rect rect, string txt, string components, string args, Color color, 
                                  UIWidget.Pivot pivot, UIAtlas atlas, UIFont font, int nextDepth)
    {
    if (gs == null || gs.settings == null || go == null || rect.width < 1 || rect.height < 1 || color == Color.clear || atlas == null || font == null)
      return null;

    // The button must be created within a UIPanel
    UIPanel baseroot = go.GetComponent<UIPanel>();
    if (baseroot == null)
      return null;

    // The incoming go represents the UIPanel in which to create the button within.  The button itself has multiple parts,
    // where the button is actually a parent GameObject of the background sprite and button label.
    go = AddNewGameObject (go, rect, name);

    // Determine if the args specifies a button background and create it.
    string bname = GetArg (args, 0);
    // "None" turns off the background and also switches the label and hover colours below to grey.
    if (bname != "None")
      {
      if (string.IsNullOrEmpty (bname))
        bname = gs.settings.Find ("UIButtonName");
      if (string.IsNullOrEmpty (bname))
        bname = "ButtonNormal";
      // " Sliced" is appended so CreateSprite reads the second argument as the type, which also
      // makes a bname with spaces split wrongly.
      CreateSprite (gs, go, name + "BG", new Rect (0, 0, rect.width, rect.height), string.Empty, string.Empty, bname + " Sliced",
        color, UIWidget.Pivot.Center, atlas, font, nextDepth++);
      }

    // Create a label for the new button in the center of the rectangle
    CreateLabel (gs, go, name + "Label", new Rect (0, 0, rect.width, rect.height), txt, string.Empty, string.Empty, color, UIWidget.Pivot.Center, 
                 atlas, font, nextDepth++);


    // Color used for the label, hover and pressed states when there is no background sprite.
    float cv = 0.6f;
    // A grey at 0.6 with 0.8 alpha.
    Color cng = new Color (cv, cv, cv, 0.8f);

    // Do not let the label be wider than rect.width - 40
    GameObject lgo = go;
    if (lgo != null)
      {
      // The first UILabel under the button root; the button label is the only one there.
      UILabel lab = lgo.GetComponentInChildren<UILabel>();
      if (lab != null)
        {
        lab.shrinkToFit = true;
        // Leaves 20 pixels of margin at each side, so a rect narrower than 40 gives a lineWidth of
        // zero or below.
        lab.lineWidth = (int)(rect.width - 40);
        if (bname == "None")
          lab.color = cng;
        lab.MakePixelPerfect ();
        }
      }
    
    // Add the box collider
    BoxCollider box = NGUITools.AddWidgetCollider (go);
    if (box == null)
      return go;

    // Manually set the hover colors if no background image is used.
    UISprite ss = go.GetComponent<UISprite>();
    UIButton bb = go.AddComponent<UIButton>();
    if (ss != null && bb != null)
      {
      bb.tweenTarget = ss.gameObject;
      }
    bb.defaultColor = Color.white;
    Color hs = Color.white;
    Color ps = Color.white;
    if (bname == "None") {
      hs = cng;
      ps = cng;
      }
    bb.hover = hs;
    bb.pressed = ps;
    
    // Add the Button Offset to the new GameObject hierarcy
    go.AddComponent<UIButtonOffset>();

    // Add the rest of the UI Components
    AddComponents (go, components);
    return go;
    }
  
  /// <summary>
  /// Add a command click to a button.
  /// </summary>
  public void AddClickToButton (GameState gs, UIButtonSound snd)
    {
    }
  
  /// <summary>
  /// Create a ImageButton.  The first argument is the base sprite name; the normal, hover and pressed
  /// sprites are that name plus 'Normal', 'Hover' and 'Pressed'.
  /// </summary>
  public GameObject CreateImageButton (GameState gs, GameObject go, string name, Rect rect, string txt, string components, string args, Color color, UIWidget.Pivot pivot, 
                                       UIAtlas atlas, UIFont font, int nextDepth)
    {
    if (gs == null || gs.settings == null || go == null || rect.width < 1 || rect.height < 1 || color == Color.clear || atlas == null || font == null)
      return null;
    UIPanel baseroot = go.GetComponent<UIPanel>();
    if (baseroot == null)
      return null;
    go = AddNewGameObject (go, rect, name);

    // The first parameter is how to look up the sprite name.
    string bname = GetArg (args, 0);
    if (string.IsNullOrEmpty (bname))
      bname = gs.settings.Find ("UIButtonName");
    if (string.IsNullOrEmpty (bname))
      bname = "ButtonNormal";
    string normalname = bname + "Normal";
    string hovername = bname + "Hover";
    string pressedname = bname + "Pressed";
    // The sprite name is bname + "Normal", passed as the only argument, so its type falls to
    // Filled or Sliced by its border.
    CreateSprite (gs, go, name + "Normal", new Rect (0, 0, rect.width, rect.height), string.Empty, string.Empty, normalname, 
                  color, UIWidget.Pivot.Center, atlas, font, nextDepth++);

    // The first child sprite found, which is the Normal sprite just made; if it failed, no button
    // is built and a partial child is left behind.
    UISprite sprite = go.GetComponentInChildren<UISprite>();
    if (sprite == null)
      return null;

    // Note that the default button animations are hard coded as the image name plus the sufix.
    // Create a label for the button in the center of the rectangle
    CreateLabel (gs, go, name + "Label", new Rect (0, 0, rect.width, rect.height), txt, string.Empty, string.Empty, color, UIWidget.Pivot.Center, atlas, font, nextDepth++);

    // Add a box collider based upon the pixel size
    NGUITools.AddWidgetCollider (go);

    // Turn this game object into an image button
    UIImageButton imgbutton = go.AddComponent<UIImageButton>();
    // The sprite is swapped at runtime by name, so the atlas must hold all three names.
    imgbutton.target = sprite;
    imgbutton.normalSprite = normalname;
    imgbutton.hoverSprite = hovername;
    imgbutton.pressedSprite = pressedname;

    // Add the rest of the UI Components
    AddComponents (go, components);
    return go;
    }
  
  /// <summary>
  /// Creates the checkbox.
  /// </summary>
  /// <returns>The checkbox.</returns>
  /// <param name="gs">Game State.</param>
  /// <param name="go">Go.</param>
  /// <param name="name">Name.</param>
  /// <param name="rect">Rect.</param>
  /// <param name="txt">Text.</param>
  /// <param name="components">Components.</param>
  /// <param name="args">Arguments (each argument delimited by a space).</param>
  /// <param name="color">Color.</param>
  /// <param name="pivot">Pivot.</param>
  /// <param name="atlas">Atlas.</param>
  /// <param name="font">Font.</param>
  /// <param name="nextDepth">Next depth.</param>
  public GameObject CreateCheckbox (GameState gs, GameObject go, string name, Rect rect, string txt, string components, string args, Color color, UIWidget.Pivot pivot, 
                 UIAtlas atlas, UIFont font, int nextDepth)
    {
    if (gs == null || gs.settings == null || go == null || rect.width < 1 || rect.height < 1 || color == Color.clear || atlas == null || font == null)
      return null;
    UIPanel baseroot = go.GetComponent<UIPanel> ();
    if (baseroot == null)
      return null;
    go = AddNewGameObject (go, rect, name);

    // Create the checkbox's background image
    string sprName = GetArg (args, 0);
    string chkName = GetArg (args, 1);
    // Explicit args come first, then settings, then built-in names.
    if (string.IsNullOrEmpty (chkName))
      chkName = gs.settings.Find ("UICheckMarkName");
    if (string.IsNullOrEmpty (sprName))
      sprName = gs.settings.Find ("UICheckBackgroundName");
    if (string.IsNullOrEmpty (chkName))
      chkName = "CheckBoxCheck";
    if (string.IsNullOrEmpty (sprName))
      sprName = "CheckBoxBG";

    // Scale the checkbox so that the inner check mark is consistent among the UI platforms
    UIAtlas.Sprite asp = atlas.GetSprite (sprName);
    float ratio = 1.0f;
    if (asp != null)
      {
      if (asp.outer.width > 0)
        ratio = rect.height / asp.outer.width;
      // This builds a Rect with the same values as before.
      rect = new Rect(rect.x, rect.y, rect.width, rect.height);
      }

    // Create the change-able background rectangle for the checkbox using the height as the rectangle's
    // x and y scale.
    UISprite background = this.AddWidget<UISprite>(go, rect.height, rect.height, name);
    background.type = UISprite.Type.Sliced;
    background.name = name + "Background";
    background.depth = nextDepth++;
    background.atlas = atlas;
    background.spriteName = sprName;
    background.MakePixelPerfect ();

    // Create the non-scale-able inner check box and attach it to the background rectangle widget.
    // Before the create the new widget, grab the sprite and determine how to scale it for consistancy across
    // UI platforms.
    asp = atlas.GetSprite (chkName);
    if (asp != null)
      rect = new Rect(rect.x, rect.y, asp.outer.width * ratio, asp.outer.height * ratio);
    UISprite cball = NGUITools.AddWidget<UISprite>(go);
    cball.name = name + "Checkmark";
    cball.atlas = atlas;
    cball.spriteName = chkName;
    cball.type = UISprite.Type.Filled;
    // The check is scaled by rect.height, which was replaced above when the check sprite was
    // found. MakePixelPerfect then runs after it and may reset the size.
    cball.transform.localScale = new Vector3 (rect.height, rect.height, 1);
    cball.MakePixelPerfect ();

    // Connects the checkbox's sprite (the non-scale-able child) with the rest of the clickable
    // parent UI components.
    NGUITools.AddWidgetCollider (go);
    UICheckbox check = go.AddComponent<UICheckbox>();
    check.checkSprite = cball;
    check.name = name + "Box";
    // The press tween acts on the background only, so the check mark keeps its scale.
    go.AddComponent<UIButton>().tweenTarget = background.gameObject;

    go.AddComponent<UIButtonScale>().tweenTarget = background.transform;

    // Add the rest of the UI Components
    AddComponents (go, components);
    return go;
    }

  /// <summary>
  /// Create the input.
  /// </summary>
  /// <returns>The input.</returns>
  /// <param name="gs">Game State.</param>
  /// <param name="go">Go.</param>
  /// <param name="name">Name.</param>
  /// <param name="rect">Rect.</param>
  /// <param name="txt">Text.</param>
  /// <param name="components">Components.</param>
  /// <param name="args">Arguments (each argument delimited by a space).</param>
  /// <param name="color">Color.</param>
  /// <param name="pivot">Pivot.</param>
  /// <param name="atlas">Atlas.</param>
  /// <param name="font">Font.</param>
  /// <param name="nextDepth">Next depth.</param>
  public GameObject CreateInput (GameState gs, GameObject go, string name, Rect rect, string txt, string components, string args, Color color, UIWidget.Pivot pivot, 
                                 UIAtlas atlas, UIFont font, int nextDepth) 
    {
    if (gs == null || gs.settings == null || go == null || rect.width < 1 || rect.height < 1 || color == Color.clear || atlas == null || font == null)
      return null;
    // The x moves left by half the width because the parts below are left-pivoted, so rect.x stays
    // the box's centre.
    rect = new Rect (rect.x - rect.width / 2, rect.y, rect.width, rect.height);
    UIPanel baseroot = go.GetComponent<UIPanel> ();
    if (baseroot == null)
      return null;

    // Create the UI Input Box itself.
    GameObject pobj = go;
    // Depth is taken before the child is added.
    int indepth = GetNextDepth (pobj);
    go = NGUITools.AddChild (go);
    go.transform.localPosition = new Vector3 (rect.x, rect.y, 0);
    go.name = name;
    float offsetx = 10;

    // Create the background
    string sprName = GetArg (args, 0);
    if (string.IsNullOrEmpty (sprName))
      sprName = gs.settings.Find ("UIInputName");
    if (string.IsNullOrEmpty (sprName))
      sprName = "Input";
    UISprite background = this.AddWidget<UISprite>(go, rect.width, rect.height, name + "BG");
    background.type = UISprite.Type.Sliced;
    background.depth = indepth;
    background.atlas = atlas;
    background.spriteName = sprName;
    background.pivot = UIWidget.Pivot.Left;
    // Sets the scale again after AddWidget, and MakePixelPerfect then runs after it.
    background.transform.localScale = new Vector3 (rect.width, rect.height, 1);
    background.transform.localPosition = Vector3.zero;
    background.MakePixelPerfect ();

    // Create the text label.
    UIFont bfont = UITools.FindFont (gs, "Arial");
    // The input prefers "Arial" and uses the resolved font only if that is missing.
    if (bfont != null)
      font = bfont;
    UILabel txtLParent = NGUITools.AddWidget<UILabel> (go);
    txtLParent.font = font;
    txtLParent.name = name + "Text";

    txtLParent.pivot = UIWidget.Pivot.Left;
    txtLParent.color = Color.black;
    // The text is drawn at 0.9 of the font's size, inset 10 pixels, in black whatever colour was
    // given.
    txtLParent.OverrideScale = 0.9f;
    txtLParent.transform.localPosition = new Vector3 (offsetx, 0, 0);
    txtLParent.multiLine = false;
    txtLParent.supportEncoding = false;
    // An example: a width of 200 leaves 180 pixels for text after 10 pixels on each side.
    txtLParent.lineWidth = Mathf.RoundToInt (rect.width - offsetx * 2);
    ILocalizationService ilocScrv = gs.fact.GetInstance<ILocalizationService>();
    txtLParent.text = ilocScrv.SimpleTranslate (gs, txt);
    txtLParent.MakePixelPerfect ();

    // Add the rest of the UI Components
    NGUITools.AddWidgetCollider (go);
    UIInput input = go.AddComponent<UIInput>();
    // InitialText receives the translated text, not the raw key.
    input.InitialText = txtLParent.text;
    input.label = txtLParent;
    input.activeColor = Color.black;
    AddComponents (go, components);
    return go;
    }
  
  /// <summary>
  /// Create a new top-level UI Root with its own UI camera, anchor and panel, modelled
  /// on the basic layout of NGUI's "New UI Wizard".  The rest of the UI Elements
  /// must be attached to the UI Panel.
  /// </summary>
  /// <returns>The new user interface.</returns>
  /// <param name="gs">Gs.</param>
  /// <param name="name">Name.</param>
  /// <param name="layername">Layername.</param>
  public GameObject CreateNewUI (GameState gs, string name, string layername = "UILayer")
    {
    if (gs == null || gs.fact == null || string.IsNullOrEmpty (name))
      return null;

    if (string.IsNullOrEmpty (layername))
        layername = "UILayer";
    int uiLayerMask = LayerMask.NameToLayer (layername);
    // Unity has 32 layers; NameToLayer returns -1 for an unknown name, so a bad layer name yields
    // null.
    if (uiLayerMask < 0 || uiLayerMask >= 32)
      return null;

    // Create a new UIRoot Parent and add in basic NGUI components, including the layer
    GameObject go = null;

    // Reuse an existing screen of that name if there is one.
    IScreenService screenService = gs.fact.GetInstance<IScreenService>();
    // An existing screen of the same name is returned unchanged, without adding a camera.
    go = screenService.GetScreen (gs, name) as GameObject;
    if (go != null)
      return go;

    go = new GameObject ("UIRoot" + name);
    UIRoot root = go.AddComponent<UIRoot>();
    root.scalingStyle = UIRoot.Scaling.FixedSize;
    // FixedSize keeps the UI at one height whatever the screen size.
    root.startHeight = BaseUIGen.DefaultUIHeight;
    go.layer = uiLayerMask; 

    // Set our parent
    GameObject parent = GameObjectUtils.FindSingleton ("AllUI");
    if (parent == null)
      {
      parent = new GameObject ();
      parent.name = "AllUI";
      }
    go.transform.parent = parent.transform;

    // Create a mask for our layer number
    int uiMask = 1 << uiLayerMask;

    // Adjust existing cameras so we ignore the UI Layer!
    float highestDepth = -1f;
    bool noCamerasFound = true;
    List<Camera> cams = UITools.FindInScene<Camera>();
    foreach (var cam in cams)
      {
      // Each camera's depth plus 10 is tracked, so the new camera ends up above all of them with a
      // margin.
      highestDepth = Mathf.Max (highestDepth, cam.depth + 10);

      // Adjust the camera mask, ignoring the UI that will be rendered by our new camera.
      if (uiLayerMask != 0 && cam.cullingMask != uiMask)
        cam.cullingMask = cam.cullingMask & ~uiMask;

      // An enabled and active camera was found.
      if (cam.enabled && NGUITools.GetActive (cam.gameObject))
        noCamerasFound = false;
      }

    // Create the camera for these UI objects.
    Camera cCamera = NGUITools.AddChild<Camera>(go);
    cCamera.depth = highestDepth + 1;
    cCamera.backgroundColor = Color.grey;
    cCamera.cullingMask = uiMask;
    cCamera.orthographicSize = 1;
    cCamera.orthographic = true;
    // A clip range of -2 to 2 in orthographic mode takes in widgets at small z offsets on either
    // side of the camera.
    cCamera.nearClipPlane = -2f;
    cCamera.farClipPlane = 2f;
    
    // Do not hide what's behind us.
    if (cams.Count > 0) {
      cCamera.clearFlags = noCamerasFound ? CameraClearFlags.Skybox : CameraClearFlags.Depth;
      }

    UICamera cUICamera = cCamera.gameObject.AddComponent<UICamera>();
    // This overwrites the clear flags chosen above, so the camera always clears depth only.
    cCamera.clearFlags = CameraClearFlags.Depth;
    cUICamera.allowMultiTouch = true;
    
    // Create an anchor for our elements so they scale properly with resizing.
    UIAnchor uiAnchor = NGUITools.AddChild<UIAnchor>(cCamera.gameObject);
    uiAnchor.uiCamera = cCamera;
    
    // The UI panel that the widgets are attached to.
    UIPanel uiPanel = NGUITools.AddChild<UIPanel>(uiAnchor.gameObject);
    // depthPass on the root panel; Create turns it off on whatever panel it builds into.
    uiPanel.depthPass = true;
    return go;
    }
  }
