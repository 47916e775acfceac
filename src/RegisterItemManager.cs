/*
 * Shows a scrolling pick list of cities, regions or companies and reuses a small pool of row
 * objects. Initial sets the list type, returns every row to the pool and unhooks the scroll
 * handler. It then counts the rows through RegisterManager, and InitialScrollable fills the pool
 * if it is empty, redraws and hooks OnScroll again. UpdateListGraphics keeps cachedContentItems as
 * a run of consecutive rows starting at firstCachedItem, moving rows between it and
 * unusedContentItems as the view scrolls. A separate panel lets the user type a new company; its
 * name is checked every frame and added through RegisterManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class RegisterItemManager : MonoBehaviour {

	/// <summary>
	/// Release clears this field no matter which instance it holds.
	/// </summary>
	public static RegisterItemManager Instance;

	[SerializeField]
	private tk2dUIScrollableArea scrollableArea;
	/// <summary>
	/// The scroll position in content units, worked out from the normalized scroll Value in
	/// UpdateListGraphics.
	/// </summary>
	private float previousOffset = 0f;
	private int firstVisibleItem;
	private float newContentLength;
	private int lastVisibleItem;
	/// <summary>
	/// Active rows in order, for data indices firstCachedItem onward. unusedContentItems holds the
	/// hidden pooled rows.
	/// </summary>
	private List<Transform> cachedContentItems = new List<Transform>();
	private List<Transform> unusedContentItems = new List<Transform>();

	/// <summary>
	/// -1 means no rows are cached, which makes UpdateListGraphics rebuild the whole visible run
	/// from firstVisibleItem.
	/// </summary>
	private int firstCachedItem = -1;
	[SerializeField]
	private int maxVisibleItems = 3;
	/// <summary>
	/// Vertical spacing per row: row i is placed at y = -i * itemStride.
	/// </summary>
	public float itemStride = 220f;
	public float offsetY =-35f;
	/// <summary>
	/// Holds indices 0..n-1 for the current list; only its Count is ever read.
	/// </summary>
	private List<int> itemDatas;
	private GameObject itemPrefab;

	private RegisterManager.eSelectType selectType;

	[SerializeField]
	private RegisterManager registerManager;
	[SerializeField]
	private GameObject itemMask;
	[SerializeField]
	private tk2dSlicedSprite itemBackground;

	[SerializeField]
	private GameObject buttonInputCompany;
	[SerializeField]
	private GameObject inputCompany;
	[SerializeField]
	private tk2dUIDynamicTextInput textInputCompany;
	[SerializeField]
	private tk2dDynamicText textInputCompanyPrompt;

	/// <summary>
	/// With the defaults, (3 - 2) * 220 - 35 = 185. This amount is taken off the full row height
	/// when the content length is computed.
	/// </summary>
	private float GetOffsetY()
	{
		return (maxVisibleItems - 2) * itemStride + offsetY;
	}

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The order matters. ResetScrollable removes OnScroll before GetItemDatas leads to
	/// RegeditEvent adding it back, so one handler stays subscribed after each call. The list
	/// background is made wider than the rows it holds: 305 against 286, and 757 against 740.
	/// </summary>
	public void Initial(RegisterManager.eSelectType selectType)
	{
		itemMask.SetActive (true);
		itemBackground.gameObject.SetActive (true);

		this.selectType = selectType;
		ResetScrollable();
		scrollableArea.enabled = false;
		scrollableArea.enabled = true;
		GetItemDatas ();

		switch (selectType) {
		case RegisterManager.eSelectType.City:
			itemBackground.dimensions = new Vector2 (305, itemBackground.dimensions.y);
			break;
		case RegisterManager.eSelectType.Region:
			itemBackground.dimensions = new Vector2 (305, itemBackground.dimensions.y);
			break;
		case RegisterManager.eSelectType.Company:
			itemBackground.dimensions = new Vector2 (757, itemBackground.dimensions.y);
			break;
		}
		// The add-company button appears only for the company list.
		buttonInputCompany.SetActive(selectType == RegisterManager.eSelectType.Company);
	}

	/// <summary>
	/// Creates maxVisibleItems rows from the prefab only when the pool is empty. Later calls reuse
	/// the existing rows.
	/// </summary>
	private void InitialScrollable()
	{
		if (unusedContentItems == null || unusedContentItems.Count == 0) 
		{
			if(itemPrefab == null)
			{
				// The prefab is loaded once and kept for any later pool creation.
				itemPrefab = ResourcesManager.Instance.LoadObject("Prefab/Login/Register/Item");
			}
			for(int i = 0; i < maxVisibleItems; i++)
			{
				var contentItem = GameObject.Instantiate(itemPrefab);
				contentItem.transform.parent = scrollableArea.contentContainer.transform;
				contentItem.transform.localScale = Vector3.one;
				contentItem.transform.localPosition = Vector2.zero;
				DoSetActive (contentItem.transform, false);
				this.unusedContentItems.Add(contentItem.transform);
			}
		}

		// Resets the scroll state so the first UpdateListGraphics starts from row 0 with nothing
		// cached.
		firstCachedItem = -1;
		previousOffset = 0f;
		firstVisibleItem = 0;
		newContentLength = 0;
		lastVisibleItem = 0;
		UpdateListGraphics();

		RegeditEvent ();
	}

	/// <summary>
	/// Moves every cached row back to the pool, hidden.
	/// </summary>
	private void ResetScrollable()
	{
		if(cachedContentItems != null && cachedContentItems.Count > 0) 
		{
			foreach(var item in cachedContentItems) 
			{
				DoSetActive(item, false);
				unusedContentItems.Add(item);
			}
		}
		cachedContentItems.Clear();
		scrollableArea.ResetContentContainer();

		RemoveEvent ();
	}

	private void RegeditEvent()
	{
		scrollableArea.OnScroll += OnScroll;
	}

	private void RemoveEvent()
	{
		scrollableArea.OnScroll -= OnScroll;
	}

	/// <summary>
	/// Fetches the list again by the current parent id on each call, so itemIndex must lie within
	/// the count taken by GetItemDatas. For example, index 3 with stride 220 is placed at y -660.
	/// </summary>
	private void UpdateItem(Transform itemContent, int itemIndex)
	{
		switch (selectType) {
		case RegisterManager.eSelectType.City:
			itemContent.GetComponent<RegisterItem> ().Initial (registerManager.GetCitys(registerManager.provinceId) [itemIndex].id, registerManager.GetCitys(registerManager.provinceId) [itemIndex].name, selectType);
			break;
		case RegisterManager.eSelectType.Region:
			itemContent.GetComponent<RegisterItem> ().Initial (registerManager.GetRegions(registerManager.cityId) [itemIndex].id, registerManager.GetRegions(registerManager.cityId) [itemIndex].name, selectType);
			break;
		case RegisterManager.eSelectType.Company:
			itemContent.GetComponent<RegisterItem> ().Initial (registerManager.GetCompanys(registerManager.regionId) [itemIndex].id, registerManager.GetCompanys(registerManager.regionId) [itemIndex].name, selectType);
			break;
		}

		itemContent.localPosition = new Vector3(0, itemIndex * -itemStride, 0);
	}

	/// <summary>
	/// Must run after selectType is set, because it counts the list for that type. It ends by
	/// building the pool and redrawing through InitialScrollable.
	/// </summary>
	private void GetItemDatas()
	{
		if(itemDatas == null)
		{
			itemDatas = new List<int>();
		}
		itemDatas.Clear();

		switch (selectType) {
		case RegisterManager.eSelectType.City:
			for (int i = 0; i < registerManager.GetCitys (registerManager.provinceId).Count; i++) {
				itemDatas.Add (i);
			}
			break;
		case RegisterManager.eSelectType.Region:
			for (int i = 0; i < registerManager.GetRegions (registerManager.cityId).Count; i++) {
				itemDatas.Add (i);
			}
			break;
		case RegisterManager.eSelectType.Company:
			for (int i = 0; i < registerManager.GetCompanys (registerManager.regionId).Count; i++) {
				itemDatas.Add (i);
			}
			break;
		}

		InitialScrollable ();
	}

	private void OnScroll(tk2dUIScrollableArea scrollableArea)
	{
		UpdateListGraphics();
	}

	private void UpdateListGraphics()
	{
		// Value runs from 0 to 1 across the scrollable range. For example, Value 0.25 with content
		// 2015 and view 600 gives an offset of 353.75, so firstVisibleItem = floor(353.75 / 220) =
		// 1.
		previousOffset = scrollableArea.Value * (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
		firstVisibleItem = Mathf.FloorToInt(previousOffset / itemStride);

		// With the defaults and 10 rows: 10 * 220 - 185 = 2015. An empty or very short list falls
		// back to 15, so the length stays positive.
		newContentLength = (itemDatas.Count * itemStride) - GetOffsetY();
		newContentLength = newContentLength > 0 ? newContentLength : 15f;

		if (!Mathf.Approximately(newContentLength, scrollableArea.ContentLength))
		{
			// When all the content fits in the view, scrolling goes back to the top and every row
			// returns to the pool, so the rows are laid out again from index 0.
			if (newContentLength < scrollableArea.VisibleAreaLength)
			{
				scrollableArea.Value = 0;
				for(int i = 0; i < cachedContentItems.Count; i++) {
					DoSetActive(cachedContentItems[i], false);
					this.unusedContentItems.Add(cachedContentItems[i]);
				}
				cachedContentItems.Clear();

				firstCachedItem = -1;
				firstVisibleItem = 0;
			}

			scrollableArea.ContentLength = newContentLength;
			if (scrollableArea.ContentLength > 0)
			{
				// Turns the old offset back into a normalized Value against the new length, so the
				// view keeps its place.
				scrollableArea.Value = previousOffset / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
			}
		}

		// Exclusive end index of the visible rows, capped at the row count. For example, first row
		// 1 with 3 slots gives 4.
		lastVisibleItem = Mathf.Min(firstVisibleItem + this.maxVisibleItems, this.itemDatas.Count);

		// Drops rows that have scrolled above the view from the front of the cache, moving
		// firstCachedItem forward each time.
		while (this.firstCachedItem >= 0 && this.firstCachedItem < this.firstVisibleItem) 
		{
			if(this.cachedContentItems.Count != 0) 
			{
				++this.firstCachedItem;
				DoSetActive(this.cachedContentItems[0], false);
				this.unusedContentItems.Add(this.cachedContentItems[0]);
				this.cachedContentItems.RemoveAt(0);
			}
			else
			{
				this.firstCachedItem = -1;
			}
		}

		// Drops rows past lastVisibleItem from the back of the cache. If the cache empties,
		// firstCachedItem becomes -1 and the loop ends.
		while (this.firstCachedItem >= 0 && this.firstCachedItem + this.cachedContentItems.Count > lastVisibleItem)
		{
			if(this.cachedContentItems.Count != 0) 
			{
				DoSetActive(this.cachedContentItems[this.cachedContentItems.Count - 1], false);
				this.unusedContentItems.Add(this.cachedContentItems[this.cachedContentItems.Count - 1]);
				this.cachedContentItems.RemoveAt(this.cachedContentItems.Count - 1);
			}
			else
			{
				this.firstCachedItem = -1;
			}
		}

		// Nothing is cached, so the run is filled from firstVisibleItem with rows taken from the
		// front of the pool.
		if (this.firstCachedItem < 0)
		{
			this.firstCachedItem = this.firstVisibleItem;

			for(int i = this.firstCachedItem, dl = Mathf.Min(this.firstCachedItem + this.maxVisibleItems, this.itemDatas.Count); i < dl; ++i) 
			{
				var firstContentItem = this.unusedContentItems[0];
				this.cachedContentItems.Add(firstContentItem);
				this.unusedContentItems.RemoveAt(0);
				this.UpdateItem(firstContentItem, i);
				DoSetActive(firstContentItem, true);
			}
		}
		else
		{
			// After scrolling up, rows are prepended for the indices just above the cache.
			while (this.firstCachedItem > this.firstVisibleItem)
			{
				--this.firstCachedItem;
				var firstContentItem = this.unusedContentItems[0];
				this.unusedContentItems.RemoveAt(0);
				this.cachedContentItems.Insert(0, firstContentItem);
				this.UpdateItem(firstContentItem, this.firstCachedItem);
				DoSetActive(firstContentItem, true);
			}

			// Appends rows until the cache reaches lastVisibleItem. Each new row's index is taken
			// before the row is added to the cache.
			while (this.firstCachedItem + this.cachedContentItems.Count < lastVisibleItem)
			{
				var lastContentItem = this.unusedContentItems[0];
				this.unusedContentItems.RemoveAt(0);
				this.UpdateItem(lastContentItem, this.firstCachedItem + this.cachedContentItems.Count);
				this.cachedContentItems.Add(lastContentItem);
				DoSetActive(lastContentItem, true);
			}
		}
	}

	private void DoSetActive(Transform t, bool stateSwitch)
	{
		t.gameObject.SetActive (stateSwitch);
	}

	/// <summary>
	/// Redraws from the current scroll position. Rows already cached keep their content; only rows
	/// added during this call are filled.
	/// </summary>
	public void Refresh()
	{
		UpdateListGraphics ();
	}

	/// <summary>
	/// Close also runs CloseInputCompany, so the input panel is hidden and then shown again here
	/// with empty text.
	/// </summary>
	private void OpenInputCompany()
	{
		Close ();
		inputCompany.SetActive (true);
		textInputCompany.SetInputText (string.Empty);
	}

	private void CloseInputCompany()
	{
		inputCompany.SetActive (false);
		registerManager.CloseSelect ();
	}

	/// <summary>
	/// Accepts a name of 1 to 16 characters, the same range CheckCompany prompts for. The new
	/// company is added under the current region and then selected, which also closes the list
	/// through RegisterManager.Select.
	/// </summary>
	private void ConfirmInputCompany()
	{
		string companyName = textInputCompany.GetInputText ();
		if (!string.IsNullOrEmpty (companyName) && textInputCompany.GetInputText().Length <= 16) {
			CloseInputCompany ();
			var newCompany = registerManager.AddCompany (registerManager.GetIncrementIndex().ToString (), companyName, registerManager.regionId);
			registerManager.SelectCompany (newCompany.id);

			DebugManager.LogError (textInputCompany.GetInputText ());
		}
	}

	/// <summary>
	/// Hides the list and clears all three open flags in RegisterManager, so the next press of a
	/// select button opens a list rather than closing one.
	/// </summary>
	public void CloseSelect()
	{
		Close ();
		registerManager.CloseSelect ();
	}

	/// <summary>
	/// Hides every pooled row, cached or not, without moving rows between the lists. Initial later
	/// returns the cached rows to the pool.
	/// </summary>
	public void Close()
	{
		itemMask.SetActive (false);
		itemBackground.gameObject.SetActive (false);
		foreach(var item in cachedContentItems)
		{
			item.gameObject.SetActive (false);
		}
		foreach(var item in unusedContentItems)
		{
			item.gameObject.SetActive (false);
		}

		buttonInputCompany.SetActive (false);
		CloseInputCompany ();
	}

	/// <summary>
	/// Checks run every frame, so the prompt follows the text as it is typed.
	/// </summary>
	private void LateUpdate()
	{
		CheckCompany ();
	}

	/// <summary>
	/// An empty name or one longer than 16 characters shows a prompt line; otherwise the prompt is
	/// hidden.
	/// </summary>
	private void CheckCompany()
	{
		if (string.IsNullOrEmpty (textInputCompany.GetInputText ())) {
			textInputCompanyPrompt.transform.parent.gameObject.SetActive (true);
			textInputCompanyPrompt.SetText ("单位不能为空");
		} else if (textInputCompany.GetInputText ().Length > 16) {
			textInputCompanyPrompt.transform.parent.gameObject.SetActive (true);
			textInputCompanyPrompt.SetText ("长度不能超过16个字符");
		} else {
			textInputCompanyPrompt.transform.parent.gameObject.SetActive (false);
		}
	}

	public void Release()
	{
		if (Instance != null) {
			Instance = null;
		}
	}

	private void OnDestroy()
	{
		Release ();
	}
}
