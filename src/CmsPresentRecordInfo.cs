/*
 * One page of currency stock records: paging counters and flags, plus a list of items, each
 * describing a single inbound or outbound movement with its amount, currency and direction.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

public class CmsPresentRecordInfo
{
	public int curPage;

	public int curCount;

	public int totalPage;

	public int totalCount;

	public int countOfPage;

	public int from;

	public int to;

	public bool hasNext;

	public bool hasPrevious;

	public List<CmsPresentRecordInfoDataItem> data;
}

public class CmsPresentRecordInfoDataItem
{
	public int id;

	public int uid;

	public long createTime;

	public int status;//出库或入库类型，0:未补充，1:已补充

	public int count;//购买或是补充的数量

	public long amount;//当前操作的数量

	public int currencyId;//经费类型 1:人民币 2:美元 3：金币 4：SD币

	public string currencyName;//经费类型缩写

	/// <summary>
	/// With NullValueHandling.Ignore, a JSON null for channelId is skipped, so the int keeps its
	/// default of 0 instead of failing conversion.
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public int channelId;//支付类型 0:其他 1:支付宝 2:支付宝wap；3:财付通；4:支付平台，5:在线支付兑换券兑换经费，6:苹果支付，7:充值赠送

	public int clientId;//客户端id

	public int presentType;//出库或入库 1:入库;-1:出库
	
	public string username;

	public string @operator;
}
