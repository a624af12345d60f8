/*
 * Options screen that shows a single mute toggle button handled by SoundButtonHandler.
 */
using UnityEngine;
using Domain;

public class VhorseOptionsScreenHandler : PageScreenHandler 
{
		
		public VhorseOptionsScreenHandler() {}
		
		public override string GetScreenName() 
		{
			return "Options";
		}

		public override void ShowData(object obj = null) {
				base.ShowData(obj);
				SetText("ErrorText", string.Empty);
				ShowPage(0);
		}
/// <summary>
/// startPos is ignored; every call clears the page container and redraws the same button.
/// </summary>
public override void ShowPage(int startPos) 
{
				GameObject pc = GetPageCont();
				GameObjectUtils.DestroyAllChildren(pc);
				GameObject o=null;		


				
				UIFactory fact = new UIFactory();
				GameObject o2 = null;

				o2 = fact.Create(gs, "Button", pc, "ToggleSound", 
				                 new Rect(0, 200, 400, 70), 
				                 "Mute/Unmute", "SoundButtonHandler", string.Empty); 

				return;
			}

}
