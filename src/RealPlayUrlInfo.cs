/*
 * Collects playable URLs in two resolution buckets, 720P and 1080P, and keeps a cursor into each
 * bucket so a caller can step through the alternatives. The add methods append a URL. getCurrent
 * returns the URL at the cursor, or null once the cursor passes the end. The increment methods
 * move the cursor forward. UrlsManager fills an instance as its lookups return.
 */
using UnityEngine;
using System; 
using System.Collections.Generic;


public class RealPlayUrlInfo  
{
	//720P的序数
	//默认是没有720P的
	private int mCurrent720PIndex;
	//1080P的序数
	//默认是没有1080P的
	private int mCurrent1080PIndex;

	/// <summary>
	/// Both lists are created here and never replaced, so the add methods need no null checks.
	/// </summary>
	private List<string> m720PList = new List<string>();
	private List<string> m1080PList = new List<string>();
	public RealPlayUrlInfo()
	{

	}
	
	/**
	 * 判断是否有720P的
	 */
	public bool has720Redition()
	{
		
		return  !(m720PList == null || m720PList.Count == 0);
		
	}
	
	public bool has1080Redition()
	{
		
		return  !(m1080PList == null || m1080PList.Count == 0);
		
	}
	
	public List<string> getP720List()
	{
		
		return m720PList;
		
	}
	
	// 返回当前序数的720链接


	public string getCurrent720P()
	{
		// The >= test also covers an empty list, returning null instead of throwing; two URLs and
		// index 2 give null.
		if (mCurrent720PIndex >= m720PList.Count)
			return null;
		return m720PList[mCurrent720PIndex];
	}
	
	public void incrementCurrent720PIndex()
	{
		
		mCurrent720PIndex++;
		
	}
	
	public List<string> getP1080List()
	{
		
		return m1080PList;
		
	}
	
	
	public string getCurrent1080P()
	{
		if (mCurrent1080PIndex >= m1080PList.Count)
			return null;
		return m1080PList[mCurrent1080PIndex];
	}
	
	public void incrementCurrent1080PIndex()
	{
		
		mCurrent1080PIndex++;
		
	}
	
	public void add720Redition(string playableUrl)
	{
		
		m720PList.Add(playableUrl);
		
	}
	
	public void add1080Redition(string playableUrl)
	{
		m1080PList.Add(playableUrl);
	}
	
	/// <summary>
	/// True only when neither bucket holds a URL, for example after every lookup has failed.
	/// </summary>
	public bool isEmpty()
	{
		return !this.has720Redition() && !this.has1080Redition();
	}
}
