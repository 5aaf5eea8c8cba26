/*
 * Payment screen offering a virtual-balance option and a cash option. setPriceInfo must run before
 * Start, which requests the account, shows the poster, fills the price labels and subscribes
 * checkSweedee to balance changes until OnDestroy. The balance decides the focused option and
 * whether left may reach it. A click is blocked for 1 s after the last one, and the cash path asks
 * for confirmation and a countdown before payImpl sends the request.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Newtonsoft.Json;

public class PayManager : FocusGroup {
	public GameObject posterQuad;

	public Text sceneTitle;

	public Text movieName;
	public Text priceText;
	public Text shuidiText;
	public Text leftSweedee;

	public GameObject sweedeePay;
	public GameObject cashPay;
	//消费项
	CmsProductPriceInfo mProductPriceInfo;
	string picurl;
	Androidispacher.onPayStateChangeListener callBack;
	GameObject currentFocus;
	/// <summary>
	/// Virtual price from the product; it stays 0 when the product has none, so any balance counts
	/// as enough.
	/// </summary>
	int priceOfSweedee;
	private bool sweedeeEnough = true;
	/// <summary>
	/// Set on click and cleared 1 s later by resetPayTag, so a second click within that time is
	/// ignored.
	/// </summary>
	private bool isPaying = false;

	public void setPriceInfo(CmsProductPriceInfo price, string picurl, Androidispacher.onPayStateChangeListener callbacks) {
		mProductPriceInfo = price;
		this.picurl = picurl;
		callBack = callbacks;
	}

	// Use this for initialization
	void Start () {
		Androidispacher.Instance.GetVirtualAccount ();
		posterQuad.GetComponent<ImageView> ().setDisplay (picurl, 16, true);
		if (mProductPriceInfo != null) {
			initPriceUi ();
		}

		Androidispacher.Instance.RegistonAccountChangedCall (checkSweedee);
	}

	private void initPriceUi() {
		this.movieName.text = mProductPriceInfo.productName;
		CmsProductPriceInfoPricesItem priceInfo = mProductPriceInfo.getDefaultRealPriceInfo ();
		if (null != priceInfo) {
			int realprice = priceInfo.realPrice;
			// realPrice is divided by 100, so 1990 shows as the symbol followed by 19.9. A zero
			// price hides the label.
			float realPrice = realprice / 100.0f;
			if (realPrice != 0) {
				this.priceText.gameObject.SetActive(true);
				this.priceText.text = priceInfo.symbol + " " + realPrice;
			} else {
				this.priceText.gameObject.SetActive(false);
			}
		}
		CmsProductPriceInfoPricesItem virtualPriceInfo = mProductPriceInfo.getVirtualPriceInfo ();
		if (null != virtualPriceInfo) {
			this.shuidiText.gameObject.SetActive(true);
			this.shuidiText.text = (virtualPriceInfo.price) + "";
			priceOfSweedee = virtualPriceInfo.price;
		}
	}

	private void checkSweedee(int account) {
		// Picks the starting option from the balance and fades the other option's holo out at
		// once. For example, a balance of 50 against a price of 30 focuses sweedeePay, while 20
		// focuses cashPay.
		sweedeeEnough = account >= priceOfSweedee;
		leftSweedee.text = "剩余水滴 " + account;
		if (account >= priceOfSweedee) {
			currentFocus = sweedeePay;
			cashPay.transform.FindChild ("holo").GetComponent<Image> ().DOFade (0, 0);
		} else {
			currentFocus = cashPay;
			sweedeePay.transform.FindChild ("holo").GetComponent<Image> ().DOFade (0, 0);
		}
	}

	void OnDestroy() {
		Androidispacher.Instance.UnRegistonAccountChangedCall (checkSweedee);
	}
		
	public override void OnFocusChange (bool hasFocus, GameObject focusItem) {
		base.OnFocusChange (hasFocus, focusItem);
		BoxLog.debug("PayManager OnFocusChange hasFocus = " + hasFocus + " focusItem = " + focusItem);
		// Every focusable item needs a child named holo with an Image; focus fades it in or out
		// over 0.4 s.
		focusItem.transform.FindChild("holo").GetComponent<Image>().DOFade(hasFocus ? 1 : 0, 0.4f);
	
	}

	public override GameObject FindFocus (ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup) {
		if (direction == ViewFocus.NextFoucsDirection.nextLeft) {
			// Left reaches the balance option only when the balance covers the price; right always
			// reaches cash. Before checkSweedee first runs, currentFocus is null and null is
			// returned.
			if (sweedeeEnough && currentFocus == cashPay) {
				currentFocus = sweedeePay;
			}
			
		} else if (direction == ViewFocus.NextFoucsDirection.nextRight) {
			if (currentFocus == sweedeePay) {
				currentFocus = cashPay;
			}
		}
		mNextFocusGroup = this;
		return currentFocus;
	}
	
	public override void OnFocusItemClick (GameObject focusItem) {
		if (isPaying) {
			return;
		}
		isPaying = true;
		// resetPayTag is called by name after 1 s, so renaming that method would leave isPaying
		// stuck true.
		Invoke ("resetPayTag", 1);
		if (currentFocus == sweedeePay) {
			payImpl ();
		} else if (currentFocus == cashPay) {
			SceneLoader.Instance.ShowAlertDialog ("支付需要在手机上进行，现在就支付吗？", (GameObject cancelButton) => {

			}, (GameObject sureButton)=> {
				SceneLoader.Instance.ShowCountDown(() => {
					// Cancel does nothing. Confirm runs a countdown and then calls payImpl by name
					// after AnimDuration.
					Invoke("payImpl", AnimDuration);
				}, false);
			});
		}
	}

	private void payImpl() {
		// The pay type comes from currentFocus when payImpl runs, not when the click happened: 0
		// for the balance option, 1 otherwise.
		int payType = (currentFocus == sweedeePay) ? 0 : 1; // 0 = 水滴， 1 = RealPrice

		string info = JsonConvert.SerializeObject(mProductPriceInfo);
		Androidispacher.Instance.RequestBuyVideoItem (info, payType, callBack);
	}

	public override GameObject GetCurrentFocus() {
		return currentFocus;
	}

	private void resetPayTag() {
		isPaying = false;
	}

	public override void OnGazeItemClick (GameObject gazeItem) {
		// Gaze events act only on the two pay options and reuse the focus and click paths above.
		if (gazeItem == sweedeePay || gazeItem == cashPay) {
			this.OnFocusItemClick (gazeItem);
		}
	}

	public override void OnGazeItemStart(GameObject gazeItem) {
		if(gazeItem == sweedeePay || gazeItem == cashPay) {
			OnFocusChange(true, gazeItem);
		}
	}

	public override void OnGazeItemStay(GameObject gazeItem) {

	}

	public override void OnGazeItemExit (GameObject gazeItem) {
		if(gazeItem == sweedeePay || gazeItem == cashPay) {
			OnFocusChange(false, gazeItem);
		}
	}
}
