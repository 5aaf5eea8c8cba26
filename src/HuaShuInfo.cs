/*
 * Plain data holder for a play URL with name, vid and cid.
 */
using UnityEngine;
using Newtonsoft.Json;



public class HuaShuInfo
{
	public string playUrl;
	public string name;
	public string vid;
	public string cid;

	

}
