/*
 * Data holder for one CDN playback URL, with its id and description.
 */
using UnityEngine;
using Newtonsoft.Json;

public class AvailiableUrlItem
{
	public string url;
	public int cdnid;
	public string cdndesc;
}
