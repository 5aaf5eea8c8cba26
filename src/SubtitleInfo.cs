/*
 * Data for one subtitle choice: title, language and URL.
 */
using UnityEngine;
using Newtonsoft.Json;
/**
 *Json类，字幕项的Bean 
 **/
public class SubtitleInfo
{
	public string title; /**字幕项名称*/
	public string language;
	public string url;
	
}
