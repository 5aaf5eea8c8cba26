/*
 * Maps a list of mixed content records (CMS entries, box APK records, app update records) onto
 * list-item prefabs, fills each item's icon and title, and animates it between selected and
 * unselected looks. The list view first calls getTypeView to pick a prefab for a position, then
 * fillData to populate the instance, then onSelectIndexChange as focus moves. Every position is
 * wrapped into the list range by getItemData, so callers may pass negative or out-of-range indices
 * for a circular list. The list passed to the constructor is held by reference and shared with the
 * caller, so removeAt changes the caller's list too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ApkListAdapter<T> : BaseAdapter {

    /// <summary>
    /// Selects which prefab getTypeView loads: HorizontalCollections uses the video item prefab,
    /// GameType the app item prefab.
    /// </summary>
    public enum ViewItemType {
        HorizontalCollections = 0,
        GameType
    };

    private IList<T> mContextItemList;

    public ApkListAdapter(IList<T> mList)
    {
        mContextItemList = mList;
    }

    /// <summary>
    /// Poster size in pixels requested from getVideoPoster for non-game CMS entries.
    /// </summary>
    private static int DEFINE_WIDTH = 600;
    private static int DEFINE_HEIGHT = 400;

    public override int getCount()
    {
        return mContextItemList.Count;
    }

    /// <summary>
    /// Matches exact runtime types with GetType() ==, so a subclass of these types falls through to
    /// the default GameType prefab. Only a CMS entry whose type is HOTWORD gets the horizontal
    /// video prefab.
    /// </summary>
    public override UnityEngine.Object getTypeView(int position)
    {
        ViewItemType type = ViewItemType.GameType;
        object item = getItemData(position);
        if (item.GetType() == typeof(CmsContextItem))
        {
            CmsContextItem cmsItem = (CmsContextItem)item;
            if (cmsItem.type.value == CmsJsonCreationConverter.HOTWORD)
            {
                type = ViewItemType.HorizontalCollections;
            }
            else
            {
                type = ViewItemType.GameType;
            }
        }
	else if (item.GetType() == typeof(BoxApkInfo))
	{
		type = ViewItemType.GameType;
	}
        else if (item.GetType() == typeof(VrsAppUpdateInfo))
        {
            type = ViewItemType.GameType;
        }

        switch (type)
        {
            case ViewItemType.HorizontalCollections:
                return Resources.Load("Prefab/Video/VideoItem3");
            case ViewItemType.GameType:
            default:
                return Resources.Load("Prefab/AppItem");
        }
    }

    /// <summary>
    /// Every instance ends in the dim state: the title tweens to white and the quad to Gray_2 over
    /// 0.6 seconds, and onSelectIndexChange brightens the selected one afterwards. An item of an
    /// unlisted type keeps a null title and an unchanged image.
    /// </summary>
    public override void fillData(Transform convertTransform, int position, bool isCurrent) 
	{
        if (getCount() > 0)
        {
            object item = getItemData(position);
            string title = null;
            string imageUrl = null;
            if (item.GetType() == typeof(CmsContextItem))
            {
                CmsContextItem cmsItem = (CmsContextItem)item;
                IResourceInfo mContent = cmsItem.content;
                title = mContent.getTitle();
                // Game and app entries show a side-by-side stereo icon looked up by content id.
                // All other CMS entries show a flat 600x400 poster.
                if (cmsItem.type.value == CmsJsonCreationConverter.TYPE_GAME || cmsItem.type.value == CmsJsonCreationConverter.TYPE_APP)
                {
                    imageUrl = TDImageWrap.getSteroAppIcon("" + mContent.getId());
                    convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(TDImageWrap.getSteroAppIcon("" + mContent.getId()), StereoMode.SDS3D_ORDER_LEFT_RIGHT, false, null);
                }
                else
                {
                    convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(TDImageWrap.getVideoPoster(cmsItem, DEFINE_WIDTH, DEFINE_HEIGHT), StereoMode.SDS2D, true, null);
                }
            }
	    else if (item.GetType() == typeof(BoxApkInfo))
	    {
		    BoxApkInfo mContent = (BoxApkInfo)item;
		    title = mContent.title;
		    imageUrl = TDImageWrap.getSteroAppIcon(mContent.appId);
		    BoxLog.debug("AppName=" + mContent.title + ",poster=" + imageUrl);
            convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(imageUrl, StereoMode.SDS3D_ORDER_LEFT_RIGHT, false, null);
	    }
            else if (item.GetType() == typeof(VrsAppUpdateInfo))
            {
                VrsAppUpdateInfo mContent = (VrsAppUpdateInfo)item;

                imageUrl = TDImageWrap.getSteroAppIcon(mContent.appId);
                convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(imageUrl, StereoMode.SDS3D_ORDER_LEFT_RIGHT, false, null);

                title = mContent.title;
            }

            convertTransform.FindChild("Title").GetComponent<TextMesh>().text = title;
            convertTransform.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOColor(Color.white,0.6f);
            convertTransform.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_2, 0.6f);
        }
    }

    /// <summary>
    /// Wraps any index into range. With 5 items, -7 becomes -2 and then 3 after repeated addition,
    /// and 12 becomes 2 through the modulo. Returns null when the list is empty.
    /// </summary>
    public override object getItemData(int position) 
	{
        if (getCount() == 0) 
		{
            return null;
        }
        while (position < 0) {
            position += getCount();
        }
        return mContextItemList[position % getCount()];
    }

    /// <summary>
    /// Uses the same wrapping as getItemData, so with 5 items, removeAt(-1) removes the last
    /// element.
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
        mContextItemList.RemoveAt(position % getCount());
    }

    /// <summary>
    /// Has three looks. Selected without parent focus: Blue_2 title, white quad, halos hidden.
    /// Selected with parent focus: Blue_1 title, white quad, halos faded in. Unselected: gray quad,
    /// Blue_2 title, halos hidden.
    /// </summary>
    public override void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool hasParentFocus) 
  {
      if (getCount() == 0 || mCurrentItem == null) 
			{
          return;
      }
      BoxLog.debug("mCurrentItem=" + mCurrentItem + ",hasSelect=" + hasSelect + ",hasParentFocus=" + hasParentFocus);

      // The halo children are optional in the prefab, so each is checked before it is faded.
      Transform imageHalo = mCurrentItem.transform.FindChild("ImageHalo");
      Transform titleHalo = mCurrentItem.transform.FindChild("titleHalo");
      if (hasSelect) 
      {
          if (!hasParentFocus) 
          {
              mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
              mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.6f);
              if (titleHalo) 
              {
                  titleHalo.GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
              }
              if (imageHalo != null) 
              {
                  imageHalo.GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
              }
          } 
          else 
          {
              mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_1;
              mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white,  0.6f);

              if (titleHalo) 
              {
                  titleHalo.GetComponent<MeshRenderer>().material.DOFade(1f, 0.6f);
              }
              if (imageHalo != null) 
              {
                  imageHalo.GetComponent<MeshRenderer>().material.DOFade(1f, 0.6f);
              }
          }
      } 
      else 
      {
		    mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_2, 0.6f);
            mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
            if (titleHalo) 
            {
                titleHalo.GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
            }
            if (imageHalo != null) 
            {
                imageHalo.GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
            }
      }
    }
}
