/*
 * Supplies Gallery with one prefab per app entry and styles each instance. Entries whose
 * packagename equals Custom use a separate collection prefab and skip the icon; all others share
 * one cached item prefab, get an icon loaded from the app's icon URL, and show the title. Position
 * lookups wrap negative and overlarge indices around the list. Highlight state is shown by tinting
 * the Quad between white and gray and fading the titleHalo.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GameAdapter:BaseAdapter
{
    public static readonly string Custom = "custom";
    private List<AppInfoObject> mlist;
	/// <summary>
	/// Caches the regular item prefab after the first load; the Custom prefab is loaded on each
	/// call.
	/// </summary>
	private Object typeObject;
    public GameAdapter(List<AppInfoObject> list)
    {
        mlist = list;
    }
    public override int getCount()
    {
        if (mlist == null)
        {
            return 0;
        }
        return mlist.Count;
    }

    public override Object getTypeView(int position)
    {
        BoxLog.debug("position="+position);
        // Wraps negative positions by adding the count until the value is non-negative, then takes
        // the modulo: with 4 items, -5 becomes -1, then 3.
        for (; position < 0; position += getCount()) ;
        AppInfoObject item = mlist[position % getCount()];
        if (Custom.Equals(item.packagename))
        {
			return Resources.Load("Prefab/AppDownloadCollection");
        }
        else
		{
			if (typeObject==null){
				typeObject = Resources.Load("Prefab/AppItem");
			}	
			return typeObject;
        }
    }

    public override void fillData(Transform convertTransform, int position, bool isCurrent)
    {
        if (getCount() > 0)
        {
            AppInfoObject mAppInfo = (AppInfoObject)getItemData(position);
            // Custom entries keep their prefab's own image; only the title is set for them.
            if (Custom.Equals(mAppInfo.packagename))
            {
                
            }
            else
            {
                // set icon
                string appIconImageUrl = mAppInfo.getAppIcon();
				convertTransform.FindChild("Quad").GetComponent<ImageView>().setAppIcon();
				convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(appIconImageUrl);
            } 
			convertTransform.FindChild("Title").GetComponent<TextMesh>().text= mAppInfo.title;
            if (isCurrent)
            {
				// Tweens with duration 0 apply the color at once: white for the focused slot,
				// Gray_2 for the rest.
				DOTween.To(() => convertTransform.FindChild("Quad").GetComponent<MeshRenderer>().material.color,
					(value)=>convertTransform.FindChild("Quad").GetComponent<MeshRenderer>().material.color =value,
                           Color.white, 0);
            }
            else
            {
				DOTween.To(() => convertTransform.FindChild("Quad").GetComponent<MeshRenderer>().material.color,
					(value)=>convertTransform.FindChild("Quad").GetComponent<MeshRenderer>().material.color = value,
                           UIColor.Gray_2,0);
            }

			// Sets every filled item to scale 0.8 at once, relative to the scale Gallery gave it.
			DOTween.To(()=>convertTransform.transform.localScale,(value)=>
				convertTransform.transform.localScale=value,
				new Vector3(0.8f,0.8f,0.8f),0);
        }
    }

    public override object getItemData(int position)
    {
        for (; position < 0; position += getCount()) ;
        // Same wrapping as getTypeView, so 12 is read as 2 with 5 items, and -1 as the last item.
        return mlist[position % getCount()];
    }

    public override void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool hasParentFocus)
    {
        BoxLog.debug("hasSelect=" + hasSelect);
        // Fades over 0.6 s: selected items go to white with a fully opaque halo, deselected ones
        // go to Gray_2 with the halo faded out.
        if (hasSelect)
        {
			DOTween.To(()=>mCurrentItem.transform.FindChild ("Quad").GetComponent<MeshRenderer>().material.color,(value)=>
				mCurrentItem.transform.FindChild ("Quad").GetComponent<MeshRenderer>().material.color=value,
				Color.white,0.6f);
			mCurrentItem.transform.FindChild ("titleHalo").GetComponent<MeshRenderer>().material.DOFade(1f, 0.6f);
        }
        else
        {
            DOTween.To(()=>mCurrentItem.transform.FindChild ("Quad").GetComponent<MeshRenderer>().material.color,(value)=>
				mCurrentItem.transform.FindChild ("Quad").GetComponent<MeshRenderer>().material.color=value,
				UIColor.Gray_2,0.6f);
			mCurrentItem.transform.FindChild ("titleHalo").GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
        }
    }

    public override Texture getCurrentTexture(GameObject mCurrentItem)
    {
		// Reads the shared material's main texture, which Gallery casts to Texture2D.
		return mCurrentItem.transform.FindChild("Quad").GetComponent<Renderer>().sharedMaterial.mainTexture;
    }
}
