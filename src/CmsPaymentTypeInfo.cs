/// <summary>
/// 支付方式类
/// </summary>
public class CmsPaymentTypeInfo
{
	/// <summary>
	/// 支付方式id，这个字段要与服务器的对应
	/// </summary>
	public int id;
	
	/// <summary>
	/// 支付方式简称
	/// </summary>
	public string payment;

	/// <summary>
	/// 国际化支付描述
	/// </summary>
	public int paymentI18n;
	
	public int amountType;
	
	/// <summary>
	/// 状态，0为暂未开放，禁止购买，1为可使用
	/// </summary>
	public int status;
}
