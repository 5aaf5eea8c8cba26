/*
 * Keeps up to five decoded photo textures in memory, keyed by URL, and loads missing ones either
 * from the network or from local files through DataSourceProxy. A caller first asks
 * preFetchImageData to load a URL, which marks it as in flight and, one frame later, starts the
 * download or local load. Each finished load is decoded into a Texture2D, stored in the cache
 * (evicting one entry once five are held), and reported to the single callback registered through
 * setTexture. setTexture answers at once from the cache, or registers its callback when the URL is
 * still loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.IO;

/// <summary>
/// 相册图片管理类.
/// 缓存当前页以及顺序的 5 张图片.
/// </summary>
public class PhotoCacheManager : MonoBehaviour
{
    /// <summary>
    /// Pairs a cached texture with the view index that was passed when its load was requested;
    /// getFarestIndex uses that index to choose what to evict.
    /// </summary>
    private struct PhotoCacheModle
    {
        public int index;
        public Texture2D texture;

        public PhotoCacheModle(int index, Texture2D texture)
        {
            this.index = index;
            this.texture = texture;
        }
    }

    /// <summary>
    /// Result codes passed as the result argument of OnImageLoadFinish.
    /// </summary>
    public const int IMAGE_DATA_FETCH_SUCC = 0;                   //load secceed
    public const int IMAGE_DATA_NETWORKERR = 1;                   //Network error
    public const int IMAGE_DATA_FETCH_EMPTY = 2;                  //data null
    public const int IMAGE_DATA_FETCH_TEXERR = 3;                 //CreateTexture error

    private const int MAX_CACHE_NUM = 5;

    public delegate void OnImageLoadFinish(string url, int result, Texture2D texture, bool isFromCache);

    private static string DATA_PATH;
    static PhotoCacheManager __instance;

    /// <summary>
    /// Total photo count used to wrap view indices in getFarestIndex; while it is 0, eviction
    /// always removes the oldest entry.
    /// </summary>
    private int mListMax = 0;
    private int mRequestTaskId = DataSourceProxy.INVALID_TASK_ID;
    /// <summary>
    /// mCacheList and mCacheListKey are parallel lists: the URL at position i in mCacheListKey
    /// belongs to the entry at position i in mCacheList, so every add and remove touches both.
    /// </summary>
    private List<PhotoCacheModle> mCacheList = new List<PhotoCacheModle>();
    private List<string> mCacheListKey = new List<string>();
    private OnImageLoadFinish mOnImageLoadFinish;
    /// <summary>
    /// URLs whose load has started but has not yet reached fetchDataFinish; they block duplicate
    /// prefetches.
    /// </summary>
    private Dictionary<string, bool> fetchingMap = new Dictionary<string, bool>();
    private bool isOnline = true;

    void Start()
    {
        // getInstance returns null until this Start has run.
        __instance = this;
    }

    public static PhotoCacheManager getInstance()
    {
        return __instance;
    }

    public void setListMaxNum(int num)
    {
        mListMax = num;
    }

    public void setFetDataType(bool online)
    {
        isOnline = online;
    }

    //预缓存数据
    public void preFetchImageData(string url, int curentViewIndex)
    {
        // Requests are ignored when the URL is empty, already loading, or already cached, so
        // repeated prefetches of one page start only one load.
        if (url == null || url == string.Empty)
        {
            return;
        }

        if (fetchingMap.ContainsKey(url))
        {
            return;
        }

        if (mCacheListKey.IndexOf(url) > -1)
        {
            return;
        }
        fetchingMap.Add(url, true);
        StartCoroutine(fetchRoutinImageData(url, curentViewIndex));
    }

    IEnumerator fetchRoutinImageData(string url, int curentViewIndex)
    {
        // Waiting one frame means a setTexture call made in the same frame still sees the URL in
        // fetchingMap and registers its callback before the load begins.
        yield return null;
        if (isOnline)
        {
            fetchNetImageData(url, curentViewIndex);
        }
        else
        {
            fetchLocalImageData(url, curentViewIndex);
        }
    }

    private void fetchNetImageData(string url, int curentViewIndex)
    {
        mRequestTaskId = DataSourceProxy.ShareInstance().requestDownloadImage(url, (rtn, errMsg, imageInfo) =>
        {
            
            BoxLog.debug("The rtn : " + rtn + " errMsg : + " + errMsg + " image data : " + imageInfo);
            if (rtn != 0)
            {
                fetchDataFinish(url, IMAGE_DATA_NETWORKERR, null, false);
                return;
            }
            if (imageInfo == null || imageInfo.imageData == null || imageInfo.imageData.Length == 0)
            {
                fetchDataFinish(url, IMAGE_DATA_FETCH_EMPTY, null, false);
                return;
            }

            // On Android the bytes are loaded as raw RGBA32 pixels of the reported size, so
            // imageData must hold width*height*4 bytes. Elsewhere LoadImage decodes an encoded
            // image and resizes the texture to match it.
            Texture2D texture = new Texture2D(imageInfo.imageWidth, imageInfo.imageHeight, TextureFormat.RGBA32, false);
            if (Application.platform == RuntimePlatform.Android)
            {
                texture.LoadRawTextureData(imageInfo.imageData);
                texture.Apply();
            }
            else
            {
                texture.LoadImage(imageInfo.imageData);
            }
            BoxLog.debug("texture=" + texture.width + ",height=" + texture.height);
            // A texture that is 8 pixels or smaller on a side is treated as a decode failure.
            if (texture.width <= 8 || texture.height <= 8)
            {
                fetchDataFinish(url, IMAGE_DATA_FETCH_TEXERR, null, false);
                return;
            }
            //success
            putToCache(url, texture, curentViewIndex);
            fetchDataFinish(url, IMAGE_DATA_FETCH_SUCC, texture, false);
        });
    }

    private void fetchLocalImageData(string url, int curentViewIndex)
    {
        if (DATA_PATH == null)
        {
            // The cache directory is created only on the first local load, and DATA_PATH is
            // static, so this runs once per process.
            DATA_PATH = Androidispacher.IMAGE_CACHE_PATH;
            BoxLog.debug("DATA_PATH=" + DATA_PATH);
            DirectoryInfo di = Directory.CreateDirectory(DATA_PATH);
            if (!di.Exists)
            {
                di.Create();
            }
        }
        string localPath = url;
        // Files ending in .mpo or .MPO are reported as IMAGE_DATA_FETCH_EMPTY without any load
        // being attempted.
        if (localPath.EndsWith(".mpo") || localPath.EndsWith(".MPO"))
        {
            //MPO path skip
            fetchDataFinish(url, IMAGE_DATA_FETCH_EMPTY, null, false);
        }
        else
        {
            DataSourceProxy.ShareInstance().requestLoadLocalImage(localPath, (rtn, errMsg, imageInfo) =>
            {
                if (rtn != 0 || imageInfo == null || imageInfo.imageData == null || imageInfo.imageData.Length == 0)
                {
                    fetchDataFinish(url, IMAGE_DATA_FETCH_EMPTY, null, false);
                    return;
                }

                Texture2D texture = new Texture2D(imageInfo.imageWidth, imageInfo.imageHeight, TextureFormat.RGBA32, false);
                if (Application.platform == RuntimePlatform.Android)
                {
                    texture.LoadRawTextureData(imageInfo.imageData);
                    texture.Apply();
                }
                else
                {
                    texture.LoadImage(imageInfo.imageData);
                }
                //success
                putToCache(url, texture, curentViewIndex);
                fetchDataFinish(url, IMAGE_DATA_FETCH_SUCC, texture, false);
            });
        }
    }

    //单独加载本地图片
    private static byte[] loadLocalByte(string filepath)
    {
        // Reads the whole file into one array; the cast to int limits it to files under 2 GB.
        FileStream fsRead = new FileStream(filepath, FileMode.Open, FileAccess.Read);
        fsRead.Seek(0, SeekOrigin.Begin);

        byte[] buffer = new byte[fsRead.Length];
        fsRead.Read(buffer, 0, (int)fsRead.Length);

        fsRead.Close();
        fsRead.Dispose();
        fsRead = null;
        return buffer;
    }

    private void putToCache(string url, Texture2D texture, int curentViewIndex)
    {
        int cacheIndex = mCacheListKey.IndexOf(url);
        if (cacheIndex > -1)
        {
            // The struct is copied out, changed and written back, because the List indexer returns
            // a copy, and changing that copy alone would leave the cache unchanged.
            PhotoCacheModle cacheMode = mCacheList[cacheIndex];
            cacheMode.texture = texture;
            mCacheList[cacheIndex] = cacheMode;
        }
        else
        {
            BoxLog.debug("mCacheList count:" + mCacheList.Count);
            // At five entries one texture is removed from both lists and destroyed before the new
            // one is appended, so the cache never holds more than MAX_CACHE_NUM.
            if (mCacheList.Count >= MAX_CACHE_NUM)
            {
                int removeIndex = getFarestIndex(curentViewIndex);
                Texture2D removeTexture = mCacheList[removeIndex].texture;
                mCacheListKey.RemoveAt(removeIndex);
                mCacheList.RemoveAt(removeIndex);
                DestroyImmediate(removeTexture);
            }
            mCacheListKey.Add(url);
            mCacheList.Add(new PhotoCacheModle(curentViewIndex, texture));
        }
    }

    /// <summary>
    /// Picks the cache slot to evict. When the page after cIndex is cached, the user is taken to be
    /// moving backward, so the page five ahead is dropped. When the previous page is cached, the
    /// page five behind is dropped. With mListMax=20 and cIndex=2, a cached page 1 gives target
    /// 2-5+20=17. A cached page 3 gives target 7. If neither neighbour is cached, or no entry
    /// matches the target, slot 0 is returned.
    /// </summary>
    private int getFarestIndex(int cIndex)
    {
        if (mListMax == 0)
        {
            return 0;
        }
        int returnIndex = 0;
        int targetId = 0;
        int i = 0;
        bool nextFlags = false;
        bool preFlags = false;
        for (i = 0; i < mCacheList.Count; i++)
        {
            int cachedIndex = mCacheList[i].index;
            int nextId = cIndex + 1;
            if (nextId >= mListMax)
            {
                nextId = 0;
            }
            int preId = cIndex - 1;
            if (preId < 0)
            {
                preId = mListMax - 1;
            }

            // The first cached neighbour in list order decides the direction, so only one flag can
            // be set.
            if (cachedIndex == nextId)
            {
                nextFlags = true;
                break;
            }
            else if (cachedIndex == preId)
            {
                preFlags = true;
                break;
            }
        }
        if (preFlags)
        {
            targetId = cIndex - 5;
            if (targetId < 0)
            {
                targetId += mListMax;
            }
        }
        if (nextFlags)
        {
            targetId = cIndex + 5;
            if (targetId >= mListMax)
            {
                targetId -= mListMax;
            }
        }
        BoxLog.debug("get targetId index :" + targetId);

        for (i = 0; i < mCacheList.Count; i++)
        {
            int cachedIndex = mCacheList[i].index;
            if (cachedIndex == targetId)
            {
                returnIndex = i;
                break;
            }
        }
        BoxLog.debug("get Farest index :" + returnIndex + " current:" + cIndex);
        return returnIndex;
    }

    private void fetchDataFinish(string url, int result, Texture2D texture, bool isFromCache)
    {
        BoxLog.debug("mOnImageLoadFinish :" + mOnImageLoadFinish + " fetchingMap.ContainsKey(url):" + fetchingMap.ContainsKey(url));
        // The stored callback is not cleared here, so it also receives the results of later loads;
        // listeners tell them apart by the url argument.
        if (mOnImageLoadFinish != null)
        {
            mOnImageLoadFinish(url, result, texture, isFromCache);
        }
        if (fetchingMap.ContainsKey(url))
        {
            fetchingMap.Remove(url);
        }
    }

    /// <summary>
    /// Registers at most one pending callback, and each call replaces the previous one. A URL that
    /// is neither loading nor cached produces no callback, so preFetchImageData must come first.
    /// </summary>
    public void setTexture(string url, OnImageLoadFinish imageLoadFinishCall)
    {
        int cacheIndex = mCacheListKey.IndexOf(url);
        BoxLog.debug("setTexture url:" + url + " isFetching data:" + fetchingMap.ContainsKey(url) + " hasTexture index:" + cacheIndex);
        if (fetchingMap.ContainsKey(url))
        {
            mOnImageLoadFinish = imageLoadFinishCall;
        }
        else if (cacheIndex > -1)
        {
            imageLoadFinishCall(url, IMAGE_DATA_FETCH_SUCC, mCacheList[cacheIndex].texture, true);
        }
    }

    public void clearAll()
    {

        // Loads that are still in flight are not cancelled. Their callbacks will still run later
        // and put their textures back into the emptied cache.
        foreach (PhotoCacheModle pm in mCacheList)
        {
            DestroyImmediate(pm.texture);
        }
        mCacheList.Clear();
        mCacheListKey.Clear();
        fetchingMap.Clear();
        mOnImageLoadFinish = null;
    }

    void Update()
    {
    }
}
