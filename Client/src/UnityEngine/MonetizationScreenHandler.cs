/*
 * Lists the products that can be bought on the "Monetization" screen, four per page, using the
 * paging state from PageScreenHandler. ShowPage clears the PageCont child and fetches products
 * from IMonetizationService, skipping any that CanBuyItem rejects. For each product it builds a
 * name label, a buy button bound to MonetizationButtonHandler, a description label and an optional
 * icon, laid out on a two-column grid. Afterwards it moves the new pieces forward in depth and
 * updates the prev/next buttons.
 */
using Common;
using Domain;
using System.Collections.Generic;
namespace UnityEngine {
	public class MonetizationScreenHandler : PageScreenHandler {
        public MonetizationScreenHandler() {}
		public override string GetScreenName()
		{
			return "Monetization";
		}
        public override void ShowData(object obj)
        {
            // ShowData always starts at the first page and ignores obj.
            NumPerPage = 4;
			ShowPage(0);
        }
        /// <summary>
        /// The header reads "Get More " plus the name of currency type 2 when game data has it, and
        /// "Get More Coins" otherwise.
        /// </summary>
        public virtual string GetHeaderText(GameState gs)
        {
            string ret = "Coins";
            if (gs.data != null) {
                CurrencyType ct = gs.data.Get<CurrencyType>(2);
                if (ct != null) {
                    ret = ct.Name;
                }
            }
            return "Get More " + ret;
        }
        public override void ShowPage(int startPos)
        {
            if (gs.user == null || gs.ch == null || gs.fact == null || gs.data == null) {
                return;
            }
            ILocalizationService locService = gs.fact.GetInstance<ILocalizationService>();
			GameObject parent = GameObjectUtils.FindChild(gameObject, "PageCont");
			if(parent == null) {
				return;
			}
            // The old page contents are destroyed before the rebuild, so repeated calls do not
            // stack controls.
            GameObjectUtils.DestroyAllChildren(parent);
            if (startPos < 0) {
                startPos = 0;
            }
            StartPos = startPos;
            int count = 0;
            float x = -200.0f;
            float y = BaseUIGen.YStart();
            float xIncr = 270.0f;
            float yIncr = 250.0f;
            IMonetizationService service = gs.fact.GetInstance<IMonetizationService>();
            IList<MonetizationItem> items = service.GetProducts(gs);
            // MaxNum counts every product, including ones that CanBuyItem later skips, so paging
            // works on raw list positions.
            MaxNum = items.Count;
			UIFactory fact = new UIFactory();
            GameObject ctrl = null;
            GameObject cmp = null;
            int cnt = 0;
            string appearance;
            float width;
            float scaleOverride;
            float off;
            MonetizationItem item;
            // i walks the raw product list from StartPos, while count tracks only the items placed
            // on this page. The loop stops once NumPerPage items are placed.
            for (int i = StartPos; i < items.Count; i++) {
                item = items[i];
                if (count >= NumPerPage) {
                    break;
                }
                if (!service.CanBuyItem(gs, item.ProductId)) {
                    continue;
                }
                // The grid slot comes from count: the column is count % 2 and the row is count /
                // 2. For example, count 3 gives x = −200 + 270 = 70 and y = YStart − 250.
                float xNow = x + ((count % 2) * xIncr);
                float yNow = y - ((count / 2) * yIncr);
                cnt++;
                width = 180.0f;
                scaleOverride = 0.75f;
                float widthNow = width / scaleOverride;
                widthNow = width;
                // The name label is named item id + "Text" so the lookup on the next line can find
                // its UILabel.
                cmp = fact.Create(gs, "Label",  parent, item.Id + "Text", new Rect(xNow + 55.0f, yNow + 2.0f, widthNow, 50.0f), item.Name, string.Empty, string.Empty, Color.clear, UIWidget.Pivot.Center, string.Empty, "Arial");
                UILabel comp = GameObjectUtils.GetComponentNamed<UILabel>(cmp, item.Id + "Text");
                if (comp != null) {
                    comp.OverrideScale = scaleOverride;
                    comp.multiLine = true;
                    comp.maxLineCount = 3;
                    comp.shrinkToFit = false;
                    comp.effectColor = Color.white;
                    comp.effectStyle = UILabel.Effect.Outline;
                    off = 0.1f;
                    comp.effectDistance = new Vector2(off, off);
                    // Line width is divided by the override scale so text drawn at 0.75 still
                    // fills the width; for example, 180 becomes 240.
                    comp.lineWidth = (int)(comp.lineWidth / comp.OverrideScale);
                    comp.MakePixelPerfect();
                }
                appearance = item.RealMoneyCostAppearance;
                string buyText = locService.SimpleTranslate(gs, "Buy") + " " + appearance;
                // The caption is the translated "Buy" plus the price text. The name "Button" + id
                // is what MonetizationButtonHandler strips back to the id.
                ctrl = fact.Create(gs, "Button", parent, "Button" + item.Id, new Rect(xNow + 120.0f, yNow - 78.0f, 130.0f, BaseUIGen.ButtonHeight()), buyText, "MonetizationButtonHandler", string.Empty, Color.clear, UIWidget.Pivot.Center, string.Empty, "Arial");
                // If the button or the icon cannot be created, the item is skipped before count++,
                // so the next product takes its grid slot.
                if(ctrl == null) {
					continue;
                }
                cmp = fact.Create(gs, "Label", parent, item.Id + "Desc", new Rect(xNow, yNow - 160.0f, 135.0f, 110.0f), item.Description, string.Empty, string.Empty, Color.clear, UIWidget.Pivot.Center, string.Empty, string.Empty);
                comp = GameObjectUtils.GetComponentNamed<UILabel>(cmp, item.Id + "Desc");
                if(comp != null) {
                    // The description is drawn at half scale, in black and aligned left, so its
                    // line width is doubled.
                    comp.OverrideScale = 0.5f;
                    comp.multiLine = true;
                    comp.maxLineCount = 3;
                    comp.color = Color.black;
                    comp.effectStyle = UILabel.Effect.None;
                    comp.effectDistance = new Vector2(1.0f, 1.0f);
                    comp.shrinkToFit = false;
                    comp.pivot = UIWidget.Pivot.Left;
                    comp.lineWidth = (int)(comp.lineWidth / comp.OverrideScale);
                    comp.MakePixelPerfect();
                }
                if(!string.IsNullOrEmpty(item.IconUrl)) {
                    Rect imgRect = new Rect(xNow - 10.0f, yNow - 83.0f, 96.0f, 96.0f);
                    GameObject imgCtrl = fact.Create(gs, "Sprite", parent, "Image" + item.Id, imgRect, string.Empty, string.Empty, item.IconUrl, default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
                    if(imgCtrl == null) {
						continue;
                    }
                }
                count++;
            }
            // The depth shift runs once, after every piece exists, so all PageCont children move
            // forward together.
            MoveDynamicPiecesForward();
            ShowPrevNextButtons();
        }
	}
}
