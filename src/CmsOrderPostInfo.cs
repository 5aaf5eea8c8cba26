internal class CmsOrderPostInfo
{
	private const string SkyPayAppId = "YOUR_SKYPAY_APP_ID";
	
	private const string PRODUCTURL_CALLBACL= "http://www.pay.example/producturl/user/callback";
	private const string BACKURL_USER_GIVEUP = "http://www.pay.example/backupurl/user/giveup";
	
	/// <summary>
	/// 用户uid
	/// </summary>
	public long uid;

	/// <summary>
	/// 产品ID
	/// </summary>
	public long productId;

	/// <summary>
	/// 商品类型
	/// </summary>
	public int productType;

	/// <summary>
	/// 购买数量
	/// </summary>
	public int amount;

	/// <summary>
	/// 币种
	/// </summary>
	public int currencyId;

	/// <summary>
	/// 商品名称
	/// </summary>
	public string productName;

	/// <summary>
	/// 应用名称
	/// </summary>
	public string appName;

	/// <summary>
	/// 应用版本
	/// </summary>
	public int appVersion;

	/// <summary>
	/// 应用id
	/// </summary>
	public string appId = SkyPayAppId;
	
	/// <summary>
	/// 支付成功回调地址
	/// </summary>
	public string productUrl = PRODUCTURL_CALLBACL;

	/// <summary>
	/// 支付失败回调地址
	/// </summary>
	public string backUrl = BACKURL_USER_GIVEUP;
}
