/*
 * Pages through a typed list passed to ShowData, drawing each item on the page through the
 * subclass's ShowItem. A value that is not an IList<T> becomes an empty list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain;

public abstract class TypePageScreenHandler<T> : PageScreenHandler
	where T : class
{
	public IList<T> list;

	public abstract void ShowItem(T item, int pos);

	public abstract int GetNumPerPage();

	protected TypePageScreenHandler() : base()
	{
	}

	public virtual void InnerShowData()
	{
	}

	public override void ShowData(object obj = null)
	{
		this.list = obj as IList<T>;
		if (this.list == null)
			this.list = new List<T>();
		this.MaxNum = this.list.Count;
		this.StartPos = 0;
		this.NumPerPage = GetNumPerPage();

		// InnerShowData runs after the list and paging fields are set, but before the first page
		// is drawn.
		InnerShowData();
		ShowPage(0);
	}

	public override void ShowPage(int startPos)
	{
		GameObject pageCont = this.GetPageCont();
		GameObjectUtils.DestroyAllChildren(pageCont);
		this.StartPos = startPos;

		if (this.list == null)
			return;
		this.MaxNum = this.list.Count;
		this.StartPos =
			MathUtils.Clamp(0, this.StartPos, this.MaxNum - 1);
		int listCount = 0;
		// ShowItem gets the item's position on the page: with 3 per page, StartPos 3 and 5 items,
		// items 3 and 4 go to positions 0 and 1.
		for (int m = StartPos; m < StartPos + NumPerPage; m++)
		{
			if (m >= list.Count || m < 0)
				continue;
			T item = list[m];
			ShowItem(item, listCount);
			listCount++;
		}
		this.ShowPrevNextButtons();
	}
}
