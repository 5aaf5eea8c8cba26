/*
 * Turns a list of mixed content items into list cells and keeps those cells' look in step with
 * selection. getTypeView picks a prefab from each item's exact runtime type. fillData then writes
 * a poster into the cell's "Quad" child and text into its "Title" child. onSelectIndexChange and
 * setAsDetailPoster tween those same children and the optional halo children with DOTween.
 * Positions are circular: getItemData and removeAt wrap any integer, including negative ones, onto
 * the list, so a carousel can index past either end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
/// <summary>
/// HomeMovieAdapter for HomeMovieListObject
///
/// </summary>
public class HomeMovieAdapter<T> : BaseAdapter
{
    /// <summary>
    /// The three cell layouts; getTypeView maps each to one prefab, VideoItem0, VideoItem2 or
    /// VideoItem3.
    /// </summary>
    public enum ViewItemType
    {
        VerticalType = 0,
        HorizontalType = 1,
        HorizontalCollections = 2
    }
    /// <summary>
    /// The list passed to the constructor is kept as is, so removeAt removes from the caller's list
    /// and getCount sees changes made outside.
    /// </summary>
    private IList<T> mContextItemList;
    public HomeMovieAdapter(IList<T> mList)
    {
        mContextItemList = mList;
    }

    /// <summary>
    /// Width and height handed to every TDImageWrap poster lookup in fillData.
    /// </summary>
    private static int DEFINE_WIDTH = 600;
    private static int DEFINE_HEIGHT = 400;
    public override int getCount()
    {
        return mContextItemList.Count;
    }

    /// <summary>
    /// Types are compared exactly, so a subclass of any listed type matches no branch and keeps the
    /// VerticalType default.
    /// </summary>
    public override UnityEngine.Object getTypeView(int position)
    {
        ViewItemType whichType = ViewItemType.VerticalType;
        UnityEngine.Object result;
        object o = getItemData(position);
        if (o.GetType() == typeof(CmsContextItem))
        {
            CmsContextItem cci = (CmsContextItem)o;
            // A HOTWORD context item uses the collection layout; every other context item uses the
            // vertical one.
            if (cci.type.value == CmsJsonCreationConverter.HOTWORD)
            {
                whichType = ViewItemType.HorizontalCollections;
            }
            else
            {
                whichType = ViewItemType.VerticalType;
            }
        }
        else if (o.GetType() == typeof(CmsModuleInfoItem))
        {
            whichType = ViewItemType.HorizontalCollections;
        }
        else if (o.GetType() == typeof(MovieInfo))
        {
            whichType = ViewItemType.HorizontalType;
        }
        else if (o.GetType() == typeof(PictureInfo))
        {
            whichType = ViewItemType.HorizontalType;
        }
        else if (o.GetType() == typeof(VideoInfoObject))
        {
            VideoInfoObject video = (VideoInfoObject)o;
            // Any negative vType returns the download-collection prefab at once and skips the
            // switch below.
            if(video.vType < 0)//LOCAL_FRAME
            {
                result = Resources.Load("Prefab/Video/VideoDownloadCollection");
                return result;
            }
            whichType = ViewItemType.HorizontalType;
        }
        else if (o.GetType() == typeof(global::Download.Data.GalleryDownloadInfo))
        {
            whichType = ViewItemType.HorizontalType;
        }
        else if (o.GetType() == typeof(PhotoInfoObject)) {
            whichType = ViewItemType.HorizontalType;
        }

        switch (whichType)
		{
            case ViewItemType.VerticalType:
                result = Resources.Load("Prefab/Video/VideoItem0");
                break;
            case ViewItemType.HorizontalType:
                result = Resources.Load("Prefab/Video/VideoItem2");
                break;
            case ViewItemType.HorizontalCollections:
                result = Resources.Load("Prefab/Video/VideoItem3");
                break;
            default:
                result = Resources.Load("Prefab/Video/VideoItem0");
                break;
        }

        return result;
    }
    //isCurrent is the flag which represent current select object;
    public override void fillData(Transform convertTransform,int position, bool isCurrent = false)
    {
        if (getCount() > 0)
        {
            object o = getItemData(position);

            if (o.GetType() == typeof(CmsContextItem))
            {
                CmsContextItem item = (CmsContextItem)o;
                IResourceInfo info = item.content;
                string title = info.getTitle();
                convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(TDImageWrap.getVideoPoster(item, DEFINE_WIDTH, DEFINE_HEIGHT), StereoMode.SDS2D, true, null);
                convertTransform.FindChild("Title").GetComponent<TextMesh>().text = title;
            }
            else if (o.GetType() == typeof(CmsModuleInfoItem))
            {
                CmsModuleInfoItem cmsModuleInfoItem = (CmsModuleInfoItem)o;
                // The poster comes only from the first content entry and only when one exists; the
                // title is set in either case.
                if (cmsModuleInfoItem.contents != null && cmsModuleInfoItem.contents.Count > 0 && cmsModuleInfoItem.contents[0] != null)
                {
                    convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(TDImageWrap.getVideoPoster(cmsModuleInfoItem.contents[0], DEFINE_WIDTH, DEFINE_HEIGHT), StereoMode.SDS2D, true, null);

                }
                convertTransform.FindChild("Title").GetComponent<TextMesh>().text = cmsModuleInfoItem.title;
            }
            else if (o.GetType() == typeof(MovieInfo))
            {
                MovieInfo item = (MovieInfo)o;
                convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(TDImageWrap.getShortVideoPoster(item.getId() + string.Empty, DEFINE_WIDTH, DEFINE_HEIGHT), StereoMode.SDS2D, true, null);
                string name = item.getTitle();
                // Title is shortened by ellipsize with a limit of 16 and a "..." suffix.
                name = ellipsize(name, 16, "...");
                convertTransform.FindChild("Title").GetComponent<TextMesh>().text = name;
            }
            else if (o.GetType() == typeof(PictureInfo))
            {
                PictureInfo item = (PictureInfo)o;
                convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(item.image, StereoMode.SDS2D, true, null);
                convertTransform.FindChild("Title").GetComponent<TextMesh>().text = item.title;
            }
            else if (o.GetType() == typeof(VideoInfoObject))
            {
                VideoInfoObject video = (VideoInfoObject)o;
                

                string name = video.vName;
                // Only one trailing, case-sensitive extension is removed: "clip.mp4" becomes
                // "clip", "a.mp4.mkv" becomes "a.mp4", and "clip.MP4" stays unchanged.
                name = System.Text.RegularExpressions.Regex.Replace(name, @"(\.mp4|\.mkv|\.mov|\.avi|\.3gp|\.mpg|\.rmvb|\.flv|\.wmv|\.dts|\.m4v|\.rmf|\.ts)$", string.Empty);
                name = ellipsize(name, 16, "...");
                convertTransform.FindChild("Title").GetComponent<TextMesh>().text = name;
                BoxLog.debug("VideoInfoObject position =" + position + ",vName=" + video.vName + ",vType=" + video.vType + ",albumId=" + video.albumnId + ",path="
                    + video.videoPath + ",postUrl=" + video.postUrl);
                // With vType -1 the poster is left as it was and only the title is written.
                if (video.vType != -1)//LOCAL_FRAME
                {
                    // A null or empty album id marks a local video: a remote one gets its poster
                    // by album id, a local one loads postUrl through setDisplayLocal.
                    bool islocal = string.Empty.Equals(video.albumnId) || video.albumnId == null;
                    BoxLog.debug("local islocal = " + islocal + " type: " + video.vType + " name:" + video.vName + "  albumnId:" + video.albumnId + " poster:" + video.postUrl);
                    if (!islocal)
                    {
                        convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(TDImageWrap.getShortVideoPoster(string.Empty + video.albumnId, DEFINE_WIDTH, DEFINE_HEIGHT), StereoMode.SDS2D, true, null);
                    }
                    else
                    {
                        convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplayLocal(video.postUrl, StereoMode.SDS2D);
                    }
                }
            }
            else if (o.GetType() == typeof(global::Download.Data.GalleryDownloadInfo))
            {
                global::Download.Data.GalleryDownloadInfo item = (global::Download.Data.GalleryDownloadInfo)o;
                convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(item.poster, StereoMode.SDS2D, true, null);
                convertTransform.FindChild("Title").GetComponent<TextMesh>().text = item.mTitle;
            }
            else if (o.GetType() == typeof(PhotoInfoObject)) {
                PhotoInfoObject item = (PhotoInfoObject)o;
                // comeFrom 2 loads the poster through setDisplay, 1 through setDisplayLocal, and
                // any other value leaves the Quad unchanged; no title is written and the title
                // halo is hidden.
                if (item.comeFrom == 2)
                {
                    convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(item.poster, StereoMode.SDS2D, true, null);
                }
                else if (item.comeFrom == 1) {
                    convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplayLocal(item.poster, StereoMode.SDS2D);
                }
                convertTransform.FindChild("titleHalo").gameObject.SetActive(false);
            }
        }

        // A duration of 0 applies the highlight at once; Title's color is set only for the current
        // cell, so other cells keep whatever color they had.
        if (isCurrent == true)
        {
            convertTransform.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
            convertTransform.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(new Color(1, 1, 1), 0);
        }
        else
        {
            convertTransform.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_2, 0);
        }
    }

    /// <summary>
    /// Wraps the position onto the list: with 5 items, -7 becomes -2 and then 3, giving index 3,
    /// and 12 gives index 2. An empty list returns null.
    /// </summary>
    public override object getItemData(int position)
    {
        if (getCount() == 0) {
            return null;
        }
        while (position < 0)
        {
            position += getCount();
        }
        int index = position % getCount();
        return mContextItemList[index];
    }
    
    /// <summary>
    /// Uses the same wrapping as getItemData; after removal, items past the index shift down by
    /// one.
    /// </summary>
    public override void removeAt(int position)
    {
        if (getCount() == 0)
        {
            return;
        }
        while (position < 0)
        {
            position += getCount();
        }
        int index = position % getCount();
        this.mContextItemList.RemoveAt(index);
    }

    /// <summary>
    /// Does nothing when the list is empty, the item is null, or it lacks a Quad or Title child.
    /// Each change tweens over 0.6 seconds.
    /// </summary>
    public override void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool hasParentFocus) {
		if (getCount() == 0 || mCurrentItem == null) {
			return;
		}
		if (mCurrentItem.transform.FindChild ("Quad") == null || mCurrentItem.transform.FindChild ("Title") == null) {
			return;
		}

		Transform haloTrans = mCurrentItem.transform.FindChild ("ImageHalo");
		Transform titleHalotrans = mCurrentItem.transform.FindChild ("titleHalo");
		// When selected, the Quad fades to white. Without parent focus the title is Blue_2 and the
		// halos fade out; with parent focus the title is Blue_1 and the halos fade in.
		if (hasSelect) {
			mCurrentItem.transform.FindChild ("Quad").GetComponent<MeshRenderer> ().material.DOColor (new Color (1, 1, 1), 0.6f);
			if (!hasParentFocus) {
				mCurrentItem.transform.FindChild ("Title").GetComponent<TextMesh> ().color = UIColor.Blue_2;
				// Uses Unity's implicit bool on the transform, which is false for a missing or
				// destroyed object, matching the null check on haloTrans.
				if (titleHalotrans) {
					titleHalotrans.GetComponent<MeshRenderer> ().material.DOFade (0, 0.6f);
				}
				if (haloTrans != null) {
					haloTrans.GetComponent<MeshRenderer> ().material.DOFade (0, 0.6f);
				}
			} else {
				mCurrentItem.transform.FindChild ("Title").GetComponent<TextMesh> ().color = UIColor.Blue_1;
				if (titleHalotrans) {
					titleHalotrans.GetComponent<MeshRenderer> ().material.DOFade (1, 0.6f);
				}
				if (haloTrans != null) {
					haloTrans.GetComponent<MeshRenderer> ().material.DOFade (1, 0.6f);
				}
			}
		} else {
			// When not selected, the poster dims to Gray_2, the title returns to Blue_2 and both
			// halos fade out.
			mCurrentItem.transform.FindChild ("Quad").GetComponent<MeshRenderer> ().material.DOColor (UIColor.Gray_2, 0.6f);
			mCurrentItem.transform.FindChild ("Title").GetComponent<TextMesh> ().color = UIColor.Blue_2;
			if (titleHalotrans) {
				titleHalotrans.GetComponent<MeshRenderer> ().material.DOFade (0, 0.6f);
			}
			if (haloTrans != null) {
				haloTrans.GetComponent<MeshRenderer> ().material.DOFade (0, 0.6f);
			}
		}
    }

    /// <summary>
    /// Fades the title and both halos to 0 when moving into the detail view and back to 1 when
    /// leaving it. Title, titleHalo and ImageHalo are all looked up without null checks.
    /// </summary>
    public override void setAsDetailPoster(GameObject mCurrentItem, bool isToDetail) {
        mCurrentItem.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOFade(isToDetail ? 0 : 1, 0.6f);

        mCurrentItem.transform.FindChild("titleHalo").GetComponent<MeshRenderer>().material.DOFade(isToDetail ? 0 : 1, 0.6f);
        mCurrentItem.transform.FindChild("ImageHalo").GetComponent<MeshRenderer>().material.DOFade(isToDetail ? 0 : 1, 0.6f);
    }

    /// <summary>
    /// Reads sharedMaterial rather than material, so this call does not create a new material
    /// instance for the Quad.
    /// </summary>
    public override Texture getCurrentTexture(GameObject mCurrentItem) {
        Renderer render = mCurrentItem.transform.FindChild("Quad").GetComponent<Renderer>();
        return render.sharedMaterial.mainTexture;

    }
}
