/// <summary>
/// 购买信息
/// </summary>
public class CmsIsPurchasedInfo
{
	/// <summary>
	/// 用户id
	/// </summary>
	public int uid;
	/// <summary>
	/// 商品id
	/// </summary>
	public int productId;
	/// <summary>
	/// 商品类型
	/// </summary>
	public int productType;
	/// <summary>
	/// 是否购买
	/// </summary>
	public bool valid;
}
