using Domain;
using Services;
using UnityEngine;


/// <summary>
/// Builds the loading screen. It creates a window without the shared background, switches its
/// UIRoot to pixel-perfect scaling, and adds a full-size splash texture, a two-sprite loading bar
/// and a LoadingScreenHandler on the root. It also stops all audio and starts a "Music" track
/// chosen by a random number. Subclasses can move the bar by overriding GetLoadingBarYPos. The
/// result is null on bad input, a missing base window or panel, or when the bar's foreground sprite
/// is not created.
/// </summary>
public class BaseUIGenLoading : BaseUIGen
{
    // constructor
    //
    public BaseUIGenLoading()
        : base()
    {
        
    }
    
    /// <summary>
    /// Places the bar 80% of the way from the centre to the bottom edge: with DefaultScreenHeight
    /// 800, -800 / 2 * 0.8 = -320.
    /// </summary>
    public virtual float GetLoadingBarYPos()
    {
        return -DefaultScreenHeight / 2 * 0.8f;
    }
    
    
    // create UI
   //
   public override GameObject CreateUI(GameState gs, 
                                       string name, 
                                       string header,  
                                       float width, 
                                       float height, 
                                       string layerName = "",
                                       UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
   {
      UIRoot root;
       
       if(null == gs ||
           string.IsNullOrEmpty(name))
         return null;

      // default is to create a background at startup
      // but we are creating here directly and we dont want that
      // other screens to have a type of bg
      //
      CreateBackground = false;

      GameObject parent = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);

      // The UIRoot found on the new window is switched to pixel-perfect scaling; if none is found,
      // the scaling is left unchanged.
      root = GameObjectUtils.GetComponentNamed<UIRoot>(parent, string.Empty);
      if (null != root)
      {
          root.scalingStyle = UIRoot.Scaling.PixelPerfect;
      }



      if(null == parent)
         return null;

      GameObject panel = UITools.GetPanel(parent);
      if(null == panel)
         return null;

      UIFactory uiFactory = new UIFactory();
       
       parent.AddComponent<LoadingScreenHandler>();
       
       // bg control
       //
       GameObject go = null;
       float bgWidth;
       bgWidth = (ScaledWidth( )* DefaultUIHeight)/DefaultScreenHeight;
       float bgHeight = (DefaultScreenHeight * DefaultUIHeight)/DefaultScreenHeight;
       
       // The background ends up ScaledWidth() wide and DefaultScreenHeight high.
       bgWidth = ScaledWidth();
       bgHeight = DefaultScreenHeight;

       go = uiFactory.Create(gs, 
                 "Texture",
                 parent, 
                 "LoadingScreenBG",
                  new Rect(0,0,bgWidth,bgHeight));
       UITexture bgTexture = GameObjectUtils.GetComponentNamed<UITexture>(go, string.Empty);
       if(null != bgTexture)
       {
           // BGSplashScreen is loaded from Resources; if it is not found, the texture component
           // keeps its current image.
           Texture loadingImage = Resources.Load("BGSplashScreen") as Texture;
           if(null != loadingImage)
               bgTexture.mainTexture = loadingImage;
       }
       
       // loading bar
       // 
       int n = 0;
       // The bar starts at LoadingScreenHandler.StartXPos, and its background is BarWidth plus the
       // 2-unit border wide.
       float xPos = LoadingScreenHandler.StartXPos;

       float yPos = GetLoadingBarYPos();
       float border = 2;
       
       float xLength = LoadingScreenHandler.BarWidth + border;
       float yLength = 60;
      
       // assign a random song
       //
       MyRandom rng = new MyRandom();

       // Everything already playing is stopped before the loading track starts.
       IAudioService audioService = gs.fact.GetInstance<IAudioService>();
       audioService.StopAllAudio(gs);

       // The number from rng.Next(2, 4) is appended to "Music" to form the track name, so 3 gives
       // "Music3".
       n = rng.Next(2,4);
       string song = "Music" + n.ToString();
       audioService.PlaySound(gs, song);

       // bar
       //
       Rect rect = new Rect(xPos, yPos, xLength, yLength);
       go = uiFactory.Create(gs, 
                             "Sprite",
                             parent, 
                             "LoadingBarBG",
                             rect, string.Empty, string.Empty, "lvlbar_empty");
       
       UISprite sprite = GameObjectUtils.GetComponentNamed < UISprite >(go, "LoadingBarBG");
       if(null != sprite)
       {
           Vector3 pos = sprite.transform.localPosition;
           // The empty-bar sprite moves 1 unit along negative z and the green sprite 2 units,
           // which leaves the two sprites at different depths.
           sprite.transform.localPosition = new Vector3( pos.x,
                                            pos.y,
                                            pos.z - 1);
       }
       // The green bar is inset from the background. With StartXPos 0, yPos -320 and BarWidth 500,
       // it sits at (50, -315) and measures 502 - 2 - 25 = 475 by 60 - 2 - 15 = 43.
       rect = new Rect(xPos+50, yPos+5, xLength - border - 25, yLength - border - 15);

       go = uiFactory.Create(gs, 
                             "Sprite",
                             parent, 
                             "LoadingBarFG",
                             rect, string.Empty, string.Empty, "lvlbar_green");
       
       sprite = GameObjectUtils.GetComponentNamed < UISprite >(go, "LoadingBarFG");
       if(null != sprite)
       {
           Vector3 pos = sprite.transform.localPosition;
           sprite.transform.localPosition = new Vector3( pos.x,
                                                         pos.y,
                                                         pos.z - 2);
       }
       
       
      // go is the green bar here; if it was not created, the method returns null even though the
      // window already exists.
      if(null == go)
         return null;
       
      return parent;
   }
}
