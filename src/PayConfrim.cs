/*
 * Single-button payment confirmation: setPriceInfo stores the product and callback, and clicking
 * serializes the product to JSON and requests the purchase with pay type 1, the value PayManager
 * uses for its cash path. Focus always rests on PayNow.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Newtonsoft.Json;

public class PayConfrim : FocusGroup {


	public Text sceneTitle;

	public Text PayName;
	public Text PaySymbol;
	public Text PayAmount;
	public Text AccountSweedee;
	public GameObject PayNow;
	//消费项
	CmsProductPriceInfo mProductPriceInfo;
	Androidispacher.onPayStateChangeListener callBack;
	// Use this for initialization
	void Start () {
		
	}
		
	public void setPriceInfo(CmsProductPriceInfo price, Androidispacher.onPayStateChangeListener callBack) {
		mProductPriceInfo = price;
		this.callBack = callBack;
	}
	
	public override void OnFocusChange (bool hasFocus, GameObject focusItem) {
		base.OnFocusChange (hasFocus, focusItem);
	
	}

	public override void OnFocusItemClick (GameObject focusItem) {
		string info = JsonConvert.SerializeObject(mProductPriceInfo);
		Androidispacher.Instance.RequestBuyVideoItem (info, 1, callBack);
	}

	public override void OnFocusMenuClick (GameObject focusItem)
	{
		
	}

	public override GameObject GetCurrentFocus() {
		return PayNow;
	}

}
