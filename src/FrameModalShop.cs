/*
 * Builds and runs a three-tab shop modal whose tabs are cash items, gold items and packages. Awake
 * creates five package rows up front and one row per active shop table entry, putting productType
 * 0 rows in the cash grid and all others in the gold grid. OnEnter refreshes the shop data and
 * starts setPackageItem, which fills the package rows from the available packages one per frame,
 * then opens the package tab. MoveCategory shows one scroll view and restyles the three tab
 * buttons, and OnLeave sets the cash view as the visible one for the next opening.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class FrameModalShop : FrameBase
{
	public GameObject PrefabItem;
	public GameObject PackagePrefabItem;
	private List<ShopListItem> m_listCashItem = new List<ShopListItem>();
	private List<ShopListItem> m_listGoldItem = new List<ShopListItem>();
	private List<ShopListItem> m_listPackageItem = new List<ShopListItem>();
	/// <summary>
	/// Pool of package rows, reused by index in setPackageItem; it grows through
	/// createShopPackageListItem and is never trimmed.
	/// </summary>
	private List<ShopPackageListItem> m_packageListItem = new List<ShopPackageListItem>();
	
	/// <summary>
	/// Label colours used by MoveCategory: the selected tab's label gets NORMAL, the other two get
	/// DISABLE.
	/// </summary>
	private static Color NORMAL_BUTTON_COLOR = new Color (0.19f, 0.39f, 0.58f);
	private static Color DISABLE_BUTTON_COLOR = new Color (0.15f, 0.15f, 0.15f);

	/// <summary>
	/// Adds one package row under the package grid and registers it in the pool; its scale is reset
	/// to 1 after reparenting, and clearing AvailableActionData leaves it with no package assigned
	/// until setPackageItem fills it.
	/// </summary>
	private ShopPackageListItem createShopPackageListItem(){
		GameObject t = GameObject.Instantiate(PackagePrefabItem) as GameObject;
		t.transform.parent = transform.FindChild("scrollViewPackage/grid");
		t.transform.localScale = new Vector3(1,1,1);
		
		ShopPackageListItem l = t.GetComponent<ShopPackageListItem>();
		l.AvailableActionData = null;
		m_packageListItem.Add(l);
		return l;
	}
	private void Awake()
	{
		//pool
		for(int i=0;i<5;i++){
			createShopPackageListItem();
		}
		
		List<ShopTableData> list = MgrTable.GetList<ShopTableData>();
		for(int i = 0 ; i < list.Count ; i++)
		{
			// Rows whose active value is not 1 are skipped on both branches, so they get no row at
			// all.
			if(list[i].productType == 0)
			{
				if(list[i].active == 1)
				{
					GameObject t = GameObject.Instantiate(PrefabItem) as GameObject;
					t.transform.parent = transform.FindChild("scrollViewCash/grid");
					t.transform.localScale = new Vector3(1,1,1);
					
					ShopListItem l = t.GetComponent<ShopListItem>();
					l.SetData(list[i]);
					m_listCashItem.Add(l);
				}
			}
			else
			{
				if(list[i].active == 1)
				{
					GameObject t = GameObject.Instantiate(PrefabItem) as GameObject;
					t.transform.parent = transform.FindChild("scrollViewGold/grid");
					t.transform.localScale = new Vector3(1,1,1);
					
					ShopListItem l = t.GetComponent<ShopListItem>();
					l.SetData(list[i]);
					m_listGoldItem.Add(l);
				}
			}
		}
		
	}
	
	public override void OnInit(RootBase root)
	{
		base.OnInit (root);
		
		m_Name = FRAME_NAME.ModalShop;
		m_Type = FRAME_TYPE.Modal;
	}
	
	public override void OnEnter()
	{
		base.OnEnter ();
		
		gameObject.SetActive(true);
		
		// StartCoroutine runs setPackageItem at once up to its first yield, so the pool is hidden
		// and getAvailableShopData is read here, right after checkAvailableShop.
		BaseSingleton<IAMData>.Instance.checkAvailableShop();
		StartCoroutine("setPackageItem");
		transform.FindChild("swayShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-1_on(nomal)-white";
		transform.FindChild("goldShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-2_click";
		transform.FindChild("cashShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-2_click";
		// repositionNow makes each UIGrid lay out its children again.
		transform.FindChild("scrollViewCash/grid").GetComponent<UIGrid>().repositionNow = true;
		transform.FindChild("scrollViewGold/grid").GetComponent<UIGrid>().repositionNow = true;
		
		// The package tab (category 0) is the tab shown on opening.
		MoveCategory(0);
		
		m_Root.Notify(NOTIFICATION_TYPE.ShowIAMPopup,POSITION_KEYWORD.SHOP_POPUP,null);
	}
	
	/// <summary>
	/// Linear search of the package list by uid; returns null when no uid equals sku_id, which
	/// setPackageItem treats as "skip this entry".
	/// </summary>
	private ShopPackageData getAllowShopPackageData(string sku_id){
		for(int i=0;i<BaseSingleton<IAMData>.Instance.shopPackageDataList.Count;i++){
			if(BaseSingleton<IAMData>.Instance.shopPackageDataList[i].uid.Equals(sku_id)){
				return BaseSingleton<IAMData>.Instance.shopPackageDataList[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Hides and clears every pooled row, then fills rows in order for each available entry that
	/// has matching package data.
	/// </summary>
	private IEnumerator setPackageItem(){
		// Hide all list
		foreach(ShopPackageListItem item in m_packageListItem){
			item.AvailableActionData = null;
			item.gameObject.SetActive(false);
		}
		List<JsonData> availablePackages = BaseSingleton<IAMData>.Instance.getAvailableShopData();
		int showItemIndex = 0;
		// showItemIndex counts only matched entries, so shown rows stay packed from index 0.
		// Example: 3 entries where the second has no match fill rows 0 and 1, and rows 2 to 4 stay
		// hidden.
		for(int i=0; i< availablePackages.Count; i++){
			JsonData availablePackageData = availablePackages[i];
			ShopPackageData shopPackageData = getAllowShopPackageData((string)availablePackageData["sku_id"]);
			if(shopPackageData !=null){
				ShopPackageListItem item = null;
				if (showItemIndex < m_packageListItem.Count){
					item = m_packageListItem[showItemIndex];	
				}else{
					item = createShopPackageListItem();
				}
				item.AvailableActionData = availablePackageData;
				item.ShopPackageData = shopPackageData;
				item.SetData();
				item.gameObject.SetActive(true);
				showItemIndex ++;
			}
			// The grid is repositioned and one frame yielded for every entry, including unmatched
			// ones, so rows appear one frame apart.
			transform.FindChild("scrollViewPackage/grid").GetComponent<UIGrid>().repositionNow = true;
			yield return new WaitForEndOfFrame();
			
		}
		
	}
	
	
	/// <summary>
	/// Restores the menu and class-up effect through the root view and makes the cash scroll view
	/// the visible one.
	/// </summary>
	public override void OnLeave()
	{
		base.OnLeave ();

		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.ShowMenu,MenuType.None,null);
		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.EffectClassUp,null,null);
		
		transform.FindChild("scrollViewCash").gameObject.SetActive(true);
		transform.FindChild("scrollViewGold").gameObject.SetActive(false);
		transform.FindChild("scrollViewPackage").gameObject.SetActive(false);
		
	}
	
	public void OnClickClose()
	{
		// The frame is detached before the click sound is played on the popup layer.
		m_Root.DetachFrame(m_Name);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
	}
	
	public void OnClickCash()
	{
		MoveCategory(1);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0);

	}
	
	public void OnClickGold()
	{
		MoveCategory(2);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0);

	}
	public void OnClickPackage()
	{
		MoveCategory(0);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_0);

	}
	
	/// <summary>
	/// type 1 selects cash, type 2 selects gold, and any other value selects packages. The chosen
	/// tab gets the first sprite, font size 45 and NORMAL colour; the other two get the second
	/// sprite, size 40 and DISABLE colour.
	/// </summary>
	public void MoveCategory(int type)
	{		
		if(type == 1)
		{
			transform.FindChild("scrollViewCash").gameObject.SetActive(true);
			transform.FindChild("scrollViewGold").gameObject.SetActive(false);
			transform.FindChild("scrollViewPackage").gameObject.SetActive(false);
			
			transform.FindChild("cashShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-1_on(nomal)-white";
			transform.FindChild("swayShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-2_click";
			transform.FindChild("goldShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-2_click";

			transform.FindChild("cashShop/label").GetComponent<UILabel>().fontSize = 45;			
			transform.FindChild("swayShop/label").GetComponent<UILabel>().fontSize = 40;
			transform.FindChild("goldShop/label").GetComponent<UILabel>().fontSize = 40;

			transform.FindChild("cashShop/label").GetComponent<UILabel>().color = NORMAL_BUTTON_COLOR;			
			transform.FindChild("swayShop/label").GetComponent<UILabel>().color = DISABLE_BUTTON_COLOR;
			transform.FindChild("goldShop/label").GetComponent<UILabel>().color = DISABLE_BUTTON_COLOR;

		}else if(type == 2)
		{
			transform.FindChild("scrollViewCash").gameObject.SetActive(false);
			transform.FindChild("scrollViewPackage").gameObject.SetActive(false);
			transform.FindChild("scrollViewGold").gameObject.SetActive(true);

			transform.FindChild("goldShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-1_on(nomal)-white";
			transform.FindChild("swayShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-2_click";
			transform.FindChild("cashShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-2_click";
			
			transform.FindChild("goldShop/label").GetComponent<UILabel>().fontSize = 45;
			transform.FindChild("swayShop/label").GetComponent<UILabel>().fontSize = 40;
			transform.FindChild("cashShop/label").GetComponent<UILabel>().fontSize = 40;

			transform.FindChild("goldShop/label").GetComponent<UILabel>().color = NORMAL_BUTTON_COLOR;
			transform.FindChild("swayShop/label").GetComponent<UILabel>().color = DISABLE_BUTTON_COLOR;
			transform.FindChild("cashShop/label").GetComponent<UILabel>().color = DISABLE_BUTTON_COLOR;

		}else
		{
			transform.FindChild("scrollViewCash").gameObject.SetActive(false);
			transform.FindChild("scrollViewPackage").gameObject.SetActive(true);
			transform.FindChild("scrollViewGold").gameObject.SetActive(false);
			
			transform.FindChild("swayShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-1_on(nomal)-white";
			transform.FindChild("goldShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-2_click";
			transform.FindChild("cashShop").GetComponent<UIButton>().normalSprite = "[DV]popup-05_[btn]-2_click";
			
			transform.FindChild("swayShop/label").GetComponent<UILabel>().fontSize = 45;
			transform.FindChild("cashShop/label").GetComponent<UILabel>().fontSize = 40;
			transform.FindChild("goldShop/label").GetComponent<UILabel>().fontSize = 40;
			
			transform.FindChild("swayShop/label").GetComponent<UILabel>().color = NORMAL_BUTTON_COLOR;
			transform.FindChild("cashShop/label").GetComponent<UILabel>().color = DISABLE_BUTTON_COLOR;
			transform.FindChild("goldShop/label").GetComponent<UILabel>().color = DISABLE_BUTTON_COLOR;
		}
	}
}
