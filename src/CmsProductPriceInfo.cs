/*
 * Price data for one product, with one price entry per currency and the currency ids used to
 * choose among them. getVirtualPriceInfo finds the virtual-currency entry, while
 * getDefaultRealPriceInfo chooses a real-money entry from the language code returned by
 * CmsCommonInfoHelper. Both return null when no entry matches.
 */
using System.Collections.Generic;

/// <summary>
/// 商品价格信息
/// </summary>
public class CmsProductPriceInfo
{
	private static long serialVersionUID = 1L;

	public static int CHINA_CURRENCYID = 1;

	public static int US_CURRENCYID = 2;
	
	public static int GOLD_COIN_CURRENCYID = 3;

	public static int SD_CURRENCYID = 4;
	
	public static int TAIWAN_CURRENCYID = 5;
	
	public static int VIRTUAL_CURRENCYID = 6;
	
	/// <summary>
	/// id
	/// </summary>
	public int id;
	
	/// <summary>
	/// 产品id
	/// </summary>
	public int productId;

	/// <summary>
	/// 产品名称
	/// </summary>
	public string productName;

	/// <summary>
	/// 产品类型
	/// </summary>
	public int productType;
	
	public List<CmsProductPriceInfoPricesItem> prices;//价格信息

	/// <summary>
	/// Returns the first entry whose currencyId equals VIRTUAL_CURRENCYID (6), or null when prices
	/// is null, empty or has no such entry.
	/// </summary>
	public CmsProductPriceInfoPricesItem getVirtualPriceInfo ()
	{
		if (prices != null && prices.Count > 0) {
			foreach (CmsProductPriceInfoPricesItem info in prices) {
				if (info.currencyId == CmsProductPriceInfo.VIRTUAL_CURRENCYID) {
					return info;
				}
			}
		}

		return null;
	}

	public CmsProductPriceInfoPricesItem getDefaultRealPriceInfo ()
	{
		string languageCode = CmsCommonInfoHelper.CurrentLanguageCode ();

		int currencyId;
		// Maps the language code to a preferred currency: "zh_tw" gives 5, "zh" gives 1, and
		// anything else, including null, gives 2. For example, "en" selects the US entry.
		if (languageCode == "zh_tw") {
			currencyId = CmsProductPriceInfo.TAIWAN_CURRENCYID;	
		} else if (languageCode == "zh") {
			currencyId = CmsProductPriceInfo.CHINA_CURRENCYID;
		} else {
			currencyId = CmsProductPriceInfo.US_CURRENCYID;
		}

		if (prices != null && prices.Count > 0) {
			foreach (CmsProductPriceInfoPricesItem info in prices) {
				if (info.currencyId == currencyId) {
					return info;
				}
			}
		
			// Fallback for when no entry has the preferred currency: take the first entry in any
			// of the three real currencies, in list order. With language "zh" and prices [US,
			// TAIWAN], the first loop finds no currency 1, so this loop returns the US entry.
			foreach (CmsProductPriceInfoPricesItem info in prices) {
				if (info.currencyId == CmsProductPriceInfo.TAIWAN_CURRENCYID 
					|| info.currencyId == CmsProductPriceInfo.CHINA_CURRENCYID
					|| info.currencyId == CmsProductPriceInfo.US_CURRENCYID) {
					return info;
				}
			}
		}

		return null;
	}
}

/// <summary>
/// 价格单条信息
/// </summary>
public class CmsProductPriceInfoPricesItem
{
	/// <summary>
	/// 价格总价 = price + realPrice
	/// </summary>
	public int price;

	/// <summary>
	/// 现金
	/// </summary>
	public int realPrice;

	/// <summary>
	/// 币种展示符号
	/// </summary>
	public string symbol;
	
	/// <summary>
	/// 币种id
	/// </summary>
	public int currencyId;
	
	/// <summary>
	/// 渠道
	/// </summary>
	public int channelId;
	
	/// <summary>
	/// 这个字段用于赠送金币节日的表示，数量
	/// </summary>
	public long count;
}
