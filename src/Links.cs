/*
 * A link of a picture in the CMS data (PictureInfo.links): its label and the URL it leads to.
 */
public class Links
{
	public string label;

	public string link;
}
