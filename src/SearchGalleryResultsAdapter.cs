/*
 * Feeds gallery search results to the Gallery cover flow. It reports the count, builds each item
 * from the VideoItem2 prefab, fills in its poster and title, and animates highlight state when the
 * selection changes. The list is held by reference, so each call reflects whatever the caller's
 * list holds at that moment.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class SearchGalleryResultsAdapter : BaseAdapter
{
	private static int DEFINE_WIDTH = 600;
	private static int DEFINE_HEIGHT = 400;
	private List<PictureInfo> mContextItemList;
	private Object typeObject;
	/// <summary>
	/// Set by the caller after construction; the gallery search sets it to 2.
	/// </summary>
	public int searchType = 3;
	public SearchGalleryResultsAdapter(List<PictureInfo> mList)
	{
		this.mContextItemList = mList;
   }

	public override int getCount()
	{
		return mContextItemList.Count ;
	}
	
	public override Object getTypeView(int position)
	{
		return Resources.Load("Prefab/Video/VideoItem2");
	}
    
	public override void fillData (Transform convertTransform, int position, bool isCurrent)
	{
		if (getCount() <= 0) {
			return;	
		}
		PictureInfo pictureInfo = (PictureInfo)getItemData (position);
		//background
		convertTransform.FindChild("Quad").GetComponent<ImageView> ().setDisplay (TDImageWrap.getPhotoPoster (pictureInfo.id, DEFINE_WIDTH, DEFINE_HEIGHT), StereoMode.SDS2D, true, null);
		//title
		convertTransform.FindChild("Title").GetComponent<TextMesh>().text = pictureInfo.title;
		// Titles longer than 9 characters are cut to their first 9 characters plus "...", so a
		// 12-character title shows 9 characters and the ellipsis.
		convertTransform.FindChild ("Title").GetComponent<TextMesh> ().text = pictureInfo.title.Length <= 9 ? pictureInfo.title : pictureInfo.title.Substring (0, 9) + "...";
			
	}
	
    public override object getItemData(int position)
    {
        if (getCount() == 0)
        {
            return null;
        }
        // Positions wrap around the list in both directions: with 5 items, -2 becomes 3 and 7
        // becomes 2.
        while (position < 0)
        {
            position = position + this.getCount();
        }
        return mContextItemList[position % this.getCount()];
    }

    public override void onSelectIndexChange (GameObject mCurrentItem, bool hasSelect, bool hasParentFocus)
	{
		if (getCount () == 0 || mCurrentItem == null) {
			return;	
		}
		Transform halo = mCurrentItem.transform.FindChild ("ImageHalo");
		Transform titleHalo =mCurrentItem.transform.FindChild ("titleHalo");
		// A selected item gets a white poster and an opaque title, and hasParentFocus picks the
		// title color and whether the halos fade in (true) or out (false). A deselected item only
		// fades its halos out.
		if (hasSelect) {
			mCurrentItem.transform.FindChild ("Quad").GetComponent<MeshRenderer>().material.DOColor (Color.white, 0.6f);
			mCurrentItem.transform.FindChild ("Title").GetComponent<MeshRenderer>().material.DOFade (1f, 0.6f);
			if(!hasParentFocus)
			{
				mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color=UIColor.Blue_2;
				if(halo!=null)
					halo.GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
				if(titleHalo!=null){
					titleHalo.GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
				}
			}
			else
			{
				mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color=UIColor.Blue_1;
				if(halo!=null)
					halo.GetComponent<MeshRenderer>().material.DOFade(1f, 0.6f);
				if(titleHalo!=null){
					titleHalo.GetComponent<MeshRenderer>().material.DOFade(1f, 0.6f);
				}
			}
		} else {
			if(halo!=null)
				halo.GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
			if(titleHalo!=null){
				titleHalo.GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
			}
		}
	}
	
}
