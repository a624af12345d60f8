/*
 * Shows a text message on the "Message" screen. If the message is null or empty, it closes the top
 * screen instead.
 */
using Common;
using Domain;
namespace UnityEngine {
	public class MessageScreenHandler : ScreenHandler {
		public MessageScreenHandler()
		{
		}
		public override string GetScreenName()
		{
			return "Message";
		}
		public override void ShowData(object obj = null)
		{
			if(obj == null) {
				CloseMe();
				return;
			}
			string message = obj.ToString();
			if(string.IsNullOrEmpty(message)) {
				CloseMe();
				return;
			}
            // The text is wrapped by StrUtils.InsertCharAtIntervals at an interval of 30, then the
            // label is capped at three lines and allowed to shrink to fit.
            message = StrUtils.InsertCharAtIntervals(message, 30, ' ', '\n');
			SetText("MessageText", message);
            UILabel messageNow = GameObjectUtils.GetComponentNamed<UILabel>(GetParent(), "MessageText");
            if (messageNow != null) {
                messageNow.maxLineCount = 3;
                messageNow.shrinkToFit = true;
                messageNow.MakePixelPerfect();
            }
		}
		/// <summary>
		/// Removes whatever screen is on top through IScreenService, not a screen chosen by name.
		/// </summary>
		public void CloseMe()
		{
	        if (gs.fact == null) {
	            return;
	        }
	        IScreenService screenService = gs.fact.GetInstance<IScreenService>();
			screenService.RemoveTopScreen(gs, false, null);
		}
	}
}
