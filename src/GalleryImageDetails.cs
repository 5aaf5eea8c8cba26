/*
 * Holds the title, category, from and info Text fields of an image, blanked at start and filled
 * together by SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryImageDetails : MonoBehaviour {

    public Text titleText;
    public Text categoryText;
    public Text fromText;
    public Text infoText;

	// Use this for initialization
	void Start () {
        SetData(string.Empty, string.Empty, string.Empty, string.Empty);
	}

    public void SetData(string title, string ctgr, string from, string info)
    {
        titleText.text = title;
        categoryText.text = ctgr;
        fromText.text = from;
        infoText.text = info;
    }
}
