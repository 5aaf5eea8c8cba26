/*
 * Feeds a list of app entries to a list view. searchType picks the item prefab, fillData writes
 * icon and title, getItemData wraps positions around the list, and onSelectIndexChange animates
 * colours and halos.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
public class SearchAppResultsAdapter : BaseAdapter{
	private List<BoxApkInfo> mContextItemList;
	private static int DEFINE_WIDTH = 600;
	private static int DEFINE_HEIGHT = 400;
	private Object typeObject;

	/// <summary>
	/// 3 selects the VideoItem2 prefab; any other value selects searchAppItem.
	/// </summary>
	public int searchType = 3;
	public SearchAppResultsAdapter(List<BoxApkInfo> mList){
		mContextItemList=mList;
	}
	public override int getCount ()
	{
		return  mContextItemList.Count;
	}
	public override Object getTypeView (int position)
	{
		BoxLog.debug("position=" + position);
		if (searchType == 3) {
			return Resources.Load("Prefab/Video/VideoItem2");
		} else {
			return Resources.Load("Prefab/searchAppItem");
		}

	}
	public override void fillData (Transform convertTransform, int position,bool isCurrent)
	{
		if (getCount()>0){
			BoxApkInfo apk  = (BoxApkInfo)getItemData(position);
			convertTransform.FindChild ("Quad").GetComponent<ImageView> ().setDisplay (TDImageWrap.getSteroAppIcon(apk.appId), 0, false, null);
			convertTransform.FindChild ("Title").GetComponent<TextMesh> ().text = apk.title;
			// Zero duration resets the scale to 1 at once.
			convertTransform.transform.DOScale (1f, 0);
			convertTransform.transform.FindChild ("Title").GetComponent<TextMesh> ().color = UIColor.Blue_1;
			// Overrides the title set above: titles over 9 characters keep their first 9 plus an
			// ellipsis.
			convertTransform.FindChild ("Title").GetComponent<TextMesh> ().text = apk.title.Length <=9?apk.title:apk.title.Substring(0,9)+"...";
		}
	}
	public override object getItemData (int position)
	{
		if (getCount()==0){
			return null;
		}
		// Negative indices are raised by the count, then taken modulo count. Example with 5 items:
		// -7 becomes 3, and 12 becomes 2.
		while(position<0){
			position+=getCount();
		}

		return mContextItemList[position%getCount()];	
	}

	public override void onSelectIndexChange(GameObject mCurrentItem,bool hasSelect, bool hasParentFocus){
		if(getCount()==0 || mCurrentItem == null){
			return;
		}
		Transform imageHaloT = mCurrentItem.transform.FindChild("ImageHalo");
		Transform titleHaloT = mCurrentItem.transform.FindChild("titleHalo");
		// Selected items fade the icon to white; with parent focus the title turns Blue_1 and the
		// halos fade in. Halos are optional and skipped when absent.
		if (hasSelect) {
			mCurrentItem.transform.FindChild ("Quad").GetComponent<MeshRenderer> ().material.DOColor (Color.white, 0.6f);
			if (!hasParentFocus) {
				mCurrentItem.transform.FindChild ("Title").GetComponent<TextMesh> ().color = UIColor.Blue_2;
				if(imageHaloT!=null){
					imageHaloT.GetComponent<MeshRenderer> ().material.DOFade (0, 0.6f);
				}
				if(titleHaloT!=null){
					titleHaloT.GetComponent<MeshRenderer> ().material.DOFade (0, 0.6f);
				}
			} else {
				mCurrentItem.transform.FindChild ("Title").GetComponent<TextMesh> ().color = UIColor.Blue_1;
				if(imageHaloT!=null){
					imageHaloT.GetComponent<MeshRenderer> ().material.DOFade (1, 0.6f);
				}
				if(titleHaloT!=null){
					titleHaloT.GetComponent<MeshRenderer> ().material.DOFade (1, 0.6f);
				}
			}		
		} else {
			mCurrentItem.transform.FindChild ("Quad").GetComponent<MeshRenderer> ().material.DOColor (UIColor.Gray_2, 0.6f);
			mCurrentItem.transform.FindChild ("Title").GetComponent<TextMesh> ().color = UIColor.Blue_2;
			if(imageHaloT!=null){
				imageHaloT.GetComponent<MeshRenderer> ().material.DOFade (0, 0.6f);
			}
			if(titleHaloT!=null){
				titleHaloT.GetComponent<MeshRenderer> ().material.DOFade (0, 0.6f);
			}
		}
	}
}
