/*
 * Turns stream entries into playable URLs, sorted into the 720P and 1080P buckets of a
 * RealPlayUrlInfo. transformPlayableUrl first counts the URLs each bucket expects, then resolves
 * each one. Entries whose source is TYPE_HUASHU are resolved synchronously through
 * NativeInterfaceHelper; the rest go through asynchronous DataSourceProxy requests, whose task ids
 * are kept for cancelAll. Every answer, success or failure, passes through onGotCDN, which
 * advances the counters, fires the available callback at most once and fires completion when both
 * buckets are done. The counters are never reset, so a second call on the same instance adds to
 * the earlier totals.
 */
using UnityEngine;
using System; 
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Collections.Generic;
using InitializeSingleton;


public class UrlsManager
{
	/// <summary>
	/// Count fields hold how many answers each bucket expects; Index fields count the answers
	/// received so far.
	/// </summary>
	private int r720PUrlCount;
	private int r720PUrlIndex;

	private int r1080PUrlCount;
	private int r1080PUrlIndex;

	/// <summary>
	/// Makes sure the available callback fires only once.
	/// </summary>
	private bool avaliableActioned = false;

	private bool mDownloadingCanceled = false;
	private List<int> mDownloadingTaskId = new List<int>();

	private enum DEFINITION
	{
		P720,
		P1080
	}


	public delegate void OnPlayableUrlAvalible();

	public delegate void OnPlayableUrlCompletion();
	


	public UrlsManager()
	{		
	}

	/// <summary>
	/// An empty list issues no lookups, so neither callback ever fires.
	/// </summary>
	public void transformPlayableUrl(List<GLSBAlbumDataItem> albumDataItems,RealPlayUrlInfo realPlayUrlInfo,OnPlayableUrlAvalible avaliable,OnPlayableUrlCompletion completion)
	{
		BoxLog.debug("albumDataItems   " + albumDataItems);
		foreach (GLSBAlbumDataItem item in albumDataItems)
		{
			// Titles other than 720P, 960P, 1080P and 1920P are counted with 1080P, which matches
			// where their results are stored below.
			if (item.title.Equals("720P") || item.title.Equals("960P"))
				r720PUrlCount+= item.url.Count;
			else if (item.title.Equals("1080P") || item.title.Equals("1920P"))
				r1080PUrlCount+= item.url.Count;
			else
				r1080PUrlCount += item.url.Count;
		}
		
		foreach (GLSBAlbumDataItem item in albumDataItems)
		{

			bool isHuaShuItem=item.source==GLSBAlbumDataItem.TYPE_HUASHU;
			if (isHuaShuItem){
				//如果是华数链接的话
				foreach (string urlItem in item.url)
				{
					
					// Resolved synchronously, so onGotCDN, and possibly both callbacks, can run
					// before this method returns. A null result is reported as NETWORK_EXCEPTION
					// and adds no URL.
					string cdnUrl = NativeInterfaceHelper.getInstance().GetHuaShuCDNUrl(urlItem);
					DEFINITION definition =item.title.Equals("720P") || item.title.Equals("960P") ? DEFINITION.P720 : DEFINITION.P1080;
					RealPlayablerUrl realPlayableUrl=RealPlayablerUrl.buildVirtualForHuashu(cdnUrl);
					int rtn = cdnUrl!=null?(int)BoxResponse.RTN.OK:(int)BoxResponse.RTN.NETWORK_EXCEPTION;
					BoxLog.debug("getHuashuUrl result = "+cdnUrl+"rtn = "+rtn);
					onGotCDN(rtn,definition,realPlayUrlInfo,realPlayableUrl,avaliable,completion);
				}
				continue;

			}

			if (item.title.Equals("720P") || item.title.Equals("960P")) {
				foreach (string playAddt in item.url) {
					int taskId = DataSourceProxy.ShareInstance().requestCommonCmsData<RealPlayablerUrl>(playAddt, 
					delegate(int rtn, string errMsg, RealPlayablerUrl playableUrl) {
						onGotCDN(rtn, DEFINITION.P720, realPlayUrlInfo, playableUrl, avaliable, completion);
					}
					);
					
					// Only valid task ids are kept, for cancelAll to cancel.
					if (taskId != DataSourceProxy.INVALID_TASK_ID)
					{
						mDownloadingTaskId.Add(taskId);
					}
				}
			} else if (item.title.Equals("1080P") || item.title.Equals("1920P")) {
				foreach (string playAddt in item.url) {
					int taskId = DataSourceProxy.ShareInstance().requestCommonCmsData<RealPlayablerUrl>(playAddt, 
					              delegate(int rtn, string errMsg, RealPlayablerUrl playableUrl) {
						onGotCDN(rtn, DEFINITION.P1080, realPlayUrlInfo, playableUrl, avaliable, completion);
					}
					              );
					
					if (taskId != DataSourceProxy.INVALID_TASK_ID)
					{
						mDownloadingTaskId.Add(taskId);
					}
				}
			} else {
				foreach (string playAddt in item.url) {
					int taskId = DataSourceProxy.ShareInstance().requestCommonCmsData<RealPlayablerUrl>(playAddt, 
					              delegate(int rtn, string errMsg, RealPlayablerUrl playableUrl) {
						onGotCDN(rtn, DEFINITION.P1080, realPlayUrlInfo, playableUrl, avaliable, completion);
					}
					              );
					
					if (taskId != DataSourceProxy.INVALID_TASK_ID)
					{
						mDownloadingTaskId.Add(taskId);
					}
				}
			}

		}
	}

	private void onGotCDN(int rtn, DEFINITION definition,RealPlayUrlInfo realPlayUrlInfo, RealPlayablerUrl playableUrl,OnPlayableUrlAvalible avaliable,OnPlayableUrlCompletion completion)
	{
		// Once cancelled, answers are dropped without being counted, so neither callback fires
		// after cancelAll.
		if (mDownloadingCanceled) 
		{
			return;
		}

		if (definition == DEFINITION.P720)
		{
			if (rtn == (int)BoxResponse.RTN.OK){
				foreach (AvailiableUrlItem urlItem in playableUrl.urls){
					realPlayUrlInfo.add720Redition(urlItem.url);
				}
			}
			r720PUrlIndex++;
			// Fires when both buckets have at least one answer, or when one bucket is complete and
			// the other has one. With counts 0 and 2, the first 1080P answer already meets 0 == 0
			// with r1080PUrlIndex > 0. Failed answers count too, so this can fire before any URL
			// is stored.
			if (!avaliableActioned
				&& ((r720PUrlCount == r720PUrlIndex && r1080PUrlIndex > 0)
		    	|| (r1080PUrlCount == r1080PUrlIndex && r720PUrlIndex > 0)
		    	|| (r720PUrlIndex > 0 && r1080PUrlIndex > 0)))
			{
				avaliable();
				avaliableActioned = true;
			}
			
			// Fires once every expected answer has arrived, even if every one failed, so
			// realPlayUrlInfo.isEmpty() tells whether anything can play.
			if(r1080PUrlIndex == r1080PUrlCount && r720PUrlIndex == r720PUrlCount)
			{
				completion();
			}
		}
		else
		{
			// Mirrors the 720P branch for the 1080P bucket.
			if(rtn == (int)BoxResponse.RTN.OK){
				foreach (AvailiableUrlItem urlItem in playableUrl.urls){
					realPlayUrlInfo.add1080Redition(urlItem.url);
				}
			}
			r1080PUrlIndex++;
			if (!avaliableActioned
				&& ((r720PUrlCount == r720PUrlIndex && r1080PUrlIndex > 0)
				    || (r1080PUrlCount == r1080PUrlIndex && r720PUrlIndex > 0)
				    || (r720PUrlIndex > 0 && r1080PUrlIndex > 0)))
			{
				avaliable();
				avaliableActioned = true;
			}

			if(r1080PUrlIndex == r1080PUrlCount && r720PUrlIndex == r720PUrlCount)
			{
				completion();
			}
		}
	}

	/// <summary>
	/// Cancels the tracked requests and sets a flag so that answers still arriving are ignored. The
	/// flag is never cleared, so this instance reports nothing afterwards.
	/// </summary>
	public void cancelAll()
	{
		foreach (int taskId in mDownloadingTaskId)
		{
			if (taskId != DataSourceProxy.INVALID_TASK_ID)
			{
				DataSourceProxy.ShareInstance().cancelTask(taskId);
			}
		}
		mDownloadingTaskId.Clear();
		mDownloadingCanceled = true;
	}
}
