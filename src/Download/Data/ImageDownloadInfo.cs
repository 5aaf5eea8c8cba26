/*
 * Declares an image-specific DownloadInfo subtype that adds only empty Start and Update methods.
 */
using UnityEngine;
using Download.Data;
namespace Download.Data
{
	public class ImageDownloadInfo : DownloadInfo
	{
	

		void Start () {
		
		}
	
		void Update () {
		
		}
	}
}
