/*
 * One stream entry: a title that UrlsManager matches against resolution names, a source constant
 * and its URLs.
 */
using UnityEngine;
using System.Collections.Generic; 
using Newtonsoft.Json;
using LitJson;

public class GLSBAlbumDataItem
{
	public const int TYPE_SPD = 0;  //水平双目码流
	public const int TYPE_HUASHU = 1;	//华数播放链接
	public string title;
	public int source;
	public List<string> url;

}
