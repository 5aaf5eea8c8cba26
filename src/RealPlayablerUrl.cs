/*
 * Result of a CDN lookup: client ip, location, a best URL and a list of alternatives.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class RealPlayablerUrl
{
	public string ip;
	public string location;
	public string besturl;
	public List<AvailiableUrlItem> urls;
	
	/// <summary>
	/// Wraps one already-resolved URL as a lookup result, so it can go through the same handling.
	/// ip and location stay null.
	/// </summary>
	public static RealPlayablerUrl buildVirtualForHuashu(string cdnUrl){
		RealPlayablerUrl playableUrl = new RealPlayablerUrl();
		List<AvailiableUrlItem> urls = new List<AvailiableUrlItem>();
		AvailiableUrlItem item = new AvailiableUrlItem();
		item.url = cdnUrl;
		urls.Add(item);
		playableUrl.besturl = cdnUrl;
		playableUrl.urls = urls;
		return playableUrl;
	}
}
