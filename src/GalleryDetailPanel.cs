/*
 * Fills a gallery detail panel from a PhotoInfoObject and animates it in or out with a DOTween
 * sequence. The sequence slides the panel 20 units and fades every Text in texts at the same time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class GalleryDetailPanel : MonoBehaviour {
	private const float anitime = 0.2f;
	public Text title;
	public Text tag;
	public Text tFrom;
	public Text tDesc;
	public Text[] texts;
	public Image[] images;
	private Sequence showSequence;
	/// <summary>
	/// Sentinel meaning the rest height is not captured yet; the first display call stores the
	/// current local y here.
	/// </summary>
	private float positiony = -100000;

	// Use this for initialization
	void Start () {
	
	}
	public void setInfo(PhotoInfoObject info){
		title.text = info.title;
		string tagLine = info.tags;
		if(info.mAuthorName != string.Empty){
			tagLine = tagLine+"   来源："+info.mAuthorName;
		}
		tag.text = tagLine;
		tDesc.text = info.mDescription;
	}

	public void display(bool flag){

		// A running show or hide is killed and the panel snapped back to its rest y, so offsets
		// never build up.
		if(showSequence != null){
			showSequence.Kill();
			showSequence = null;
			this.transform.localPosition = new Vector3(this.transform.localPosition.x,positiony,this.transform.localPosition.z);
		}
		if(positiony < -1000){		
			positiony = this.transform.localPosition.y;
		}

		showSequence = DOTween.Sequence ();
		if (flag) {
			this.gameObject.SetActive (true);
			showSequence.Append (this.transform.DOLocalMoveY(positiony - 20f, anitime).From());
		} else {
			showSequence.Append (this.transform.DOLocalMoveY(positiony-20f, anitime).OnComplete (delegate() {
				if(!flag){
					this.gameObject.SetActive(false);			
					this.transform.localPosition = new Vector3(this.transform.localPosition.x,positiony,this.transform.localPosition.z);
				}
			}));
		}
		foreach(Text text in texts)
		{
			showSequence.Join (text.DOFade (flag ? 1f : 0f, anitime));
		}
	}


}
