/*
 * Base class for paged list screens. Subclasses implement ShowPage to fill a "PageCont" child
 * starting from StartPos and to set NumPerPage and MaxNum; they then call MoveDynamicPiecesForward
 * and ShowPrevNextButtons. NextPage and PrevPage move StartPos by one page and call ShowPage
 * again. ShowPrevNextButtons also calls CheckRefresh, which resends RefreshCommand at most once
 * every RefreshSeconds.
 */
using System;
using Common;
using Domain;
using Services;
namespace UnityEngine {
	public abstract class PageScreenHandler : ScreenHandler {
        public int StartPos;
        public int NumPerPage;
        public int MaxNum;
        public Rect PanelRect;
        public DateTime LastRefreshTime = DateTime.UtcNow;
        public int RefreshSeconds = 120;
        public string RefreshCommand = string.Empty;
        protected PageScreenHandler()
        {
        }
        public abstract void ShowPage(int startPos);
        private GameObject _pageCont = null;
        /// <summary>
        /// Moves each direct child of PageCont by −2 in z. Every call moves them again, so it
        /// belongs once per page build, after the old children are destroyed.
        /// </summary>
        public virtual void MoveDynamicPiecesForward()
        {
            GameObject parent = gameObject;
    		GameObject cont = GameObjectUtils.FindChild(parent, "PageCont");
	        if (cont == null) {
	            return;
	        }
            for (int i = 0; i < cont.transform.childCount; i++) {
                GameObject child = cont.transform.GetChild(i).gameObject;
                if (child == null) {
                    continue;
                }
                Vector3 pos = child.transform.localPosition;
                child.transform.localPosition = new Vector3(pos.x, pos.y, pos.z - 2f);
            }
        }
        /// <summary>
        /// Returns the cached PageCont, or finds it by name, or creates one next to the screen's
        /// UIPanel with its own UIPanel, unit scale and z −20. If no panel is found, a new
        /// unattached "PageScreen" object is returned on each call and nothing is cached.
        /// </summary>
        protected GameObject GetPageCont()
		{
			if(_pageCont == null) {
				_pageCont = GameObjectUtils.FindChild(gameObject, "PageCont");
			}
			if(_pageCont == null) {
				UIPanel panel = GameObjectUtils.GetComponentNamed<UIPanel>(gameObject, string.Empty);
				if(panel == null) {
					panel = GameObjectUtils.FindInParents<UIPanel>(gameObject);
				}
				if(panel != null) {
					GameObject cont = new GameObject {
						name = "PageCont"
					};
					cont.transform.parent = panel.transform.parent;
					cont.layer = LayerMask.NameToLayer("UILayer");
					cont.AddComponent<UIPanel>();
					cont.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					cont.transform.localPosition = new Vector3(0.0f, 0.0f, -20.0f);
					_pageCont = cont;
				}
			}
			if(_pageCont == null) {
				return new GameObject("PageScreen");
			}
			return _pageCont;
		}
        public virtual void ShowPrevNextButtons()
        {
            GameObject parent = GetParent();
            if (parent != null && parent.transform.parent != null) {
                parent = parent.transform.gameObject;
            }
            GameObject prevButton = GameObjectUtils.FindChild(parent, "PrevButton");
            if (prevButton != null) {
                prevButton.SetActive(StartPos > 0);
            }
            GameObject nextButton = GameObjectUtils.FindChild(parent, "NextButton");
            if (nextButton != null) {
                // Next is shown while StartPos < MaxNum − NumPerPage. For example, with MaxNum 10
                // and NumPerPage 4, StartPos 4 shows it and StartPos 8 does not.
                nextButton.SetActive(StartPos < (MaxNum - NumPerPage));
            }
            CheckRefresh();
        }
        public virtual void NextPage()
		{
			// No page is shown if the next start would be past the end of the list.
			int startPos = StartPos + NumPerPage;
			if(startPos < MaxNum) {
				ShowPage(startPos);
			}
		}
		public virtual void PrevPage()
		{
			// Going back from a start below NumPerPage clamps to 0 and redraws the first page.
			int startPos = StartPos - NumPerPage;
			if(startPos < 0) {
				startPos = 0;
			}
			ShowPage(startPos);
		}
		/// <summary>
		/// Does nothing without a RefreshCommand. RefreshSeconds is raised to at least 30. Unless
		/// force is set, a command is sent only after that many seconds have passed since
		/// LastRefreshTime, which starts at construction.
		/// </summary>
		public void CheckRefresh(bool force = false)
		{
	        if (gs.fact == null) {
	            return;
	        }
			if(string.IsNullOrEmpty(RefreshCommand)) {
				return;
			}
			if(RefreshSeconds < 30) {
				RefreshSeconds = 30;
			}
			if(!force && DateTime.UtcNow < LastRefreshTime.AddSeconds(RefreshSeconds)) {
				return;
			}
			LastRefreshTime = DateTime.UtcNow;
			Command com = new Command {
				Name = RefreshCommand
			};
			ClientCommandService commandService = gs.fact.GetInstance<ClientCommandService>();
			commandService.GetData(gs, com, false);
		}
	}
}
