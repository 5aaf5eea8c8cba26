/*
 * Holds the values for a gallery launch, with type and index defaulting to -1.
 */
using UnityEngine;

public class GalleryLaunchParams {
	public int launchType = -1;
	public PictureInfo photoItemInfo;
	public int picIndex = -1;
	public string link = "" ;
}
