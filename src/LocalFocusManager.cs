/*
 * Sets the local page's name, title path and four localized tab labels, then registers its tabs.
 */
using UnityEngine.UI;

public class LocalFocusManager : BasePageController<LocalContentManager>
{

	public Text panoramicVideo;
	public Text video;
	public Text panoramicImage;
	public Text threeDImage;

	protected override void pageParameterInit() {
		mName = "LocalFocusManager";
		mTitle = "LocalPanel/Canvas/TopTitleTab";
		panoramicVideo.text = LanguageTool.Instance.GetValue("Panoramic_Video");
		video.text          = LanguageTool.Instance.GetValue("Video_Video");
		panoramicImage.text = LanguageTool.Instance.GetValue("Panoramic_Image");
		threeDImage.text    = LanguageTool.Instance.GetValue("Local_3dImage");
	}

	protected override void afterStart() {
		// The tab order must match LocalContentManager's indexes 0 to 3.
		addTab("PanoramicVideo");
		addTab("Video");
		addTab("PanoramicImage");
		addTab("3dImage");
		base.afterStart();
	}
}
