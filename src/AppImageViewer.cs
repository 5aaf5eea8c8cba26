/*
 * Shows an app's screenshots on a ring of five items spaced 72 degrees apart around this object,
 * with five indicator dots for the current page. SetImageList must be called first: it fetches the
 * screenshot URLs, binds the dots, builds the ring and marks the starting page. moveToLeft and
 * moveToRight step the page index with wrap-around and update the dots at once through complete.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


using System.Collections;

public class AppImageViewer : MonoBehaviour 
{
    private const int BOOK_WIDTH = 2560;
    private const int BOOK_HEIGHT = 720;
    private List<string> imageUrlList;
    public int msCurPageIndex = 0;

    private GameObject mpage;
    public Transform GalleryCircle;
    private List<Image> mCircleList;

    private Texture2D[] mTexture2DList;
    public Sprite selectCircle;
    public Sprite commonCircle;
    public int msPageNum = 5;
    /// <summary>
    /// The five ring items, destroyed on rebuild and on destroy.
    /// </summary>
    GameObject[] pages = new GameObject[5];
    float anitime = 0.5f;
    bool animationEnd = true;

    private void computeThreeQuad()
    {
        float width = 54f;
        float height = 30f;
        createAnnulusScrshot (width, height);
    }

    /// <summary>
    /// Scales the item to half the given size and halves x. An image loads only when index is
    /// within [0, msPageNum).
    /// </summary>
    private GameObject createOnePage(float x, float z, float width,float height, int index)
    {
        GameObject one = Instantiate(Resources.Load("Prefab/AppGalleryItem")) as GameObject;
        one.transform.parent = transform;
        one.transform.localScale = new Vector3(width / 2f, height / 2f, 1f);
        one.transform.localPosition = new Vector3(x / 2f, 0, z);

        if (index >= 0 && index < msPageNum)
        {
            var view = one.GetComponentInChildren<ImageView>();
            view.setDisplay(imageUrlList[index], StereoMode.SDS2D, false, null);
        }
        return one;
    }

    private void createAnnulusScrshot(float width, float height)
    {
        // Five items at 0, 72, 144, 216 and 288 degrees make a full ring. imageUrlList must hold
        // at least five URLs.
        for (var i = 0; i < 5; i++) 
        {
            var go = Instantiate(Resources.Load("Prefab/AnnulusGameScrshot")) as GameObject;
            pages[i] = go;
            go.transform.parent = transform;
            go.transform.FindChild("AppGalleryItem").localScale = new Vector3(width / 2f, height / 2f, 1f);
            go.transform.localEulerAngles = new Vector3(0, 72 * i, 0);
            var view = go.GetComponentInChildren<ImageView>();
            view.setDisplay(imageUrlList[i], StereoMode.SDS2D, false, null);
        }
    }

    void MoveTo(GameObject obj, Vector3 destPos,float time)
    {
        Hashtable ht = new Hashtable();
        // iTween moves linearly over anitime, then calls "complete" by name on this object.
        ht.Add("easeType", iTween.EaseType.linear);
        ht.Add("time", anitime);
        ht.Add("position", destPos);
        ht.Add("oncomplete", "complete");
        ht.Add("oncompletetarget", gameObject);
        iTween.MoveTo(obj, ht);
    }

    void complete()
    {
        animationEnd = true;
        setCurIndex ();
    }

    void OnDestroy()
    {
        if (pages == null)
            return;

        for (var i = 0; i < pages.Length; i++)
        {
            Destroy(pages[i]);
        }
    }
     
    public void moveToLeft()
    {
        if (!moveToLeftAction ())
            return;
         // The index wraps forward: with five pages, 4 becomes 0.
         msCurPageIndex =  (msCurPageIndex + 1) % msPageNum;
         complete ();
    }

    private bool moveToLeftAction()
    {
        return true;
    }

    public void SetImageList(int appId, int showIndex)
    {
        imageUrlList = TDImageWrap.getAppSnapshotUrls(appId, 1920, 1080);
        mCircleList =new List<Image>();
        GalleryCircle.gameObject.SetActive(true);
        // GalleryCircle must have children "Image0" to "Image4", each with an Image.
        for (int i = 0; i < 5; i++)
        {
            mCircleList.Add(GalleryCircle.FindChild("Image"+i).GetComponent<Image>());
        }
        msCurPageIndex = showIndex;
        // Old pages are destroyed before the ring is rebuilt, so repeated calls do not stack
        // pages.
        if (pages != null && pages.Length > 0)
        {
          for (var i = 0; i < pages.Length; i++)
            {
              Destroy(pages[i]);
            }
        }
        Destroy(mpage);
        animationEnd = true;
        computeThreeQuad();
        setCurIndex();
       
    }

    void setCurIndex()
    {
        for (int i=0;i<5;i++)
        {
           // Only the dot at msCurPageIndex gets the selected sprite; the rest get the common
           // sprite.
           if (i==msCurPageIndex)
           {
            mCircleList[i].overrideSprite = selectCircle;
           }
           else
              mCircleList[i].overrideSprite = commonCircle;
        }
    }
    public void moveToRight()
    {
        if (!moveToRightAction())
            return;
         // Adding msPageNum keeps the value non-negative before the modulo: 0 becomes (0 - 1 + 5)
         // % 5 = 4.
         msCurPageIndex = (msCurPageIndex - 1 + msPageNum) % msPageNum;
         complete ();
    }

    private bool moveToRightAction()
    {
        return true;
    }

    void OnDisable()
    {
        // The dots are hidden while disabled, and SetImageList shows them again.
        GalleryCircle.gameObject.SetActive(false);
    }
}
