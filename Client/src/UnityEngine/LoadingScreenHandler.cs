/*
 * Animates the loading bar on the "Loading" screen. ShowData resets barPercent to zero. Each
 * Update frame then adds the elapsed time divided by BarTime, so with BarTime 60 the bar fills in
 * sixty seconds. The "LoadingBarFG" sprite is scaled to barPercent × BarWidth and shifted so that
 * its left edge stays put.
 */
using Common;
using Domain;
namespace UnityEngine {
	public class LoadingScreenHandler : ScreenHandler {
        public static float BarWidth = 400.0f;
        public static float StartXPos = 0.0f;
        public static float BarTime = 60.0f;
        public float barPercent = 0f;
        private float startWidth = 0f;
        public LoadingScreenHandler()
        {
        }
        public override string GetScreenName()
        {
            return "Loading";
        }
        public override void ShowData(object data = null)
        {
            gs.Message("ClearMessages");
            barPercent = 0f;
        }
        private void Update()
        {
            float x = Time.deltaTime;
            barPercent += x / BarTime;
            float barWidth = barPercent * BarWidth;
            UISprite barFront = GameObjectUtils.GetComponentNamed<UISprite>(GetParent(), "LoadingBarFG");
            if (barPercent >= 1f) {
                barPercent = 1f;
            }
            if (barFront != null) {
	            Vector3 scale = barFront.transform.localScale;
                // The sprite's starting x scale is read once, on the first frame the sprite is
                // found, and is kept as the anchor for the left edge.
                if (startWidth == 0f) {
                    startWidth = scale.x;
                }
	            Vector3 pos = barFront.transform.localPosition;
	            // The centre is StartXPos − startWidth/2 + barWidth/2. For example, startWidth 400
	            // and barWidth 100 give −150, which keeps the left edge at −200.
	            float newX = LoadingScreenHandler.StartXPos - startWidth / 2f + barWidth / 2f;
	            barFront.transform.localPosition = new Vector3(newX, pos.y, pos.z);
                if (barWidth > LoadingScreenHandler.BarWidth) {
                    barWidth = LoadingScreenHandler.BarWidth;
                }
	            barFront.transform.localScale = new Vector3(barWidth, scale.y, scale.z);
            }
        }
	}
}
