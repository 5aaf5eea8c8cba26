/*
 * Plain data holders that JSON responses are mapped onto: one page of purchase records with their
 * payment details, and one page of movie entries from a catalog.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmsPurchaseRecordInfo
{
	/// <summary>
	/// Paging state as the server reports it; data holds only the records of the current page.
	/// </summary>
	public int curPage = 0;
	public int curCount = 0;
	public int totalPage = 0;
	public int totalCount = 0;
	public int countOfPage = 0;
	public int from = 0;
	public int to = 0;
	public bool hasNext = false;
	public bool hasPrevious = false;
	public List<CmsPurchaseRecordInfoDataItem> data = null;
}
	
public class CmsPurchaseRecordInfoDataItem
{
    /// <summary>
    /// Codes for the status field: 1 not paid, 2 paid successfully, 3 payment failed.
    /// </summary>
    public static int STATUS_NOT_PAY	= 1;
    public static int STATUS_SUCCEED	= 2;
    public static int STATUS_FAILED		= 3;

    public int id = 0;
    public int uid = 0;
    public int productId = 0;
    public string productName;
    public int productType = 0;
    public long createTime = 0;
    public int status = 0;
    public long payTime = 0;
    public int paymentId = 0;
    public int amount = 0;
    public int currencyId = 0;
    public int channelId = 0;
    public long count = 0;
    public string symbol;
    public string paymentName;	
}

public class CmsVideoCatalogList
{
	/// <summary>
	/// Same paging shape as the search results: total across all pages, start offset, rows
	/// requested and length actually returned in list.
	/// </summary>
	public int total;
	public int start;
	public int rows;
	public int length;
	public List<MovieInfo> list;
}
