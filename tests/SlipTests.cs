/*
 * Two regression tests. The first passes a HuaShu album item whose link names 960P through
 * UrlsManager.transformPlayableUrl and checks the result for two platforms: by default the link
 * should land in the 720P list, and under WindowsEditor it should land in neither resolution list.
 * The second drives PhotoCacheManager through a clear-and-refetch of the same photo, then loads
 * more pages, and checks that one cache entry for that photo survives holding the second fetch's
 * texture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.pelbefen.vrlauncher;
using com.pelbefen.vrlauncher.manager;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// A HuaShu 960P link counted and dispatched as 720P; a photo fetched again after the cache was cleared.
public class SlipTests : SceneTest
{

    /// <summary>
    /// Builds a one-item album list whose only url entry is a JSON string carrying playUrl, name,
    /// vid and cid, with the title and the source taken from the arguments.
    /// </summary>
    static List<GLSBAlbumDataItem> HuaShu(string title, string link)
    {
        string playInfo = new JObject { ["playUrl"] = link, ["name"] = "Lake", ["vid"] = "70", ["cid"] = "7" }.ToString();
        return new List<GLSBAlbumDataItem>
        {
            new GLSBAlbumDataItem { title = title, source = GLSBAlbumDataItem.TYPE_HUASHU, url = new List<string> { playInfo } }
        };
    }

    [Fact]
    public void HuaShu960PLinkGoesTo720PAndCompletes()
    {
        FirstScene.Create(true);
        string link = Cms.BaseUrl + "files/media/7/70_960P_hs.mp4";
        var info = new RealPlayUrlInfo();
        bool available = false, completed = false;
        // The first callback records that a playable url was found and the second that the
        // transform finished; both must have run before the assertion, since nothing ticks in
        // between.
        new UrlsManager().transformPlayableUrl(HuaShu("960P", link), info, () => available = true, () => completed = true);
        Assert.True(available && completed);
        Assert.Equal(new[] { link }, info.getP720List());
        Assert.False(info.has1080Redition());

        // With the platform switched to WindowsEditor, the same link must still complete but add
        // no 720P or 1080P entry.
        Application.SetPlatform(RuntimePlatform.WindowsEditor);
        info = new RealPlayUrlInfo();
        completed = false;
        new UrlsManager().transformPlayableUrl(HuaShu("960P", link), info, () => { }, () => completed = true);
        Assert.True(completed);
        Assert.False(info.has720Redition() || info.has1080Redition());
    }

    [Fact]
    public void PhotoFetchedAgainAfterClearKeepsOneEntryWithTheNewTexture()
    {
        new GameObject("ExecutionManager").AddComponent<ExecutionManager>();
        PhotoCacheManager cache = new GameObject("PhotoCacheManager").AddComponent<PhotoCacheManager>();
        string[] photos = Enumerable.Range(0, 10).Select(i => Cms.BaseUrl + "images/pictures/" + (3001 + i) + "/full.png").ToArray();
        cache.setFetDataType(true);
        EditorLoop.Tick();

        // the viewer closes (clearAll) while photo 0 loads, and the next one loads it again
        cache.preFetchImageData(photos[0], 0);
        cache.clearAll();
        // The second prefetch starts again for the url whose first load was cut off by clearAll.
        cache.preFetchImageData(photos[0], 0);
        var delivered = new List<Texture2D>();
        cache.setTexture(photos[0], (url, result, texture, fromCache) => { if (url == photos[0]) delivered.Add(texture); });
        // Two deliveries are expected for photo 0, and neither may be a null texture.
        Assert.True(Frames.Until(() => delivered.Count == 2));
        Assert.DoesNotContain(null, delivered);

        // five photos fill the cache; a second entry for photo 0 would make page 6 drop page 1 (page 7 + 5)
        cache.setListMaxNum(photos.Length);
        // Each page is awaited before the next is fetched, so entries enter the cache in the order
        // 1, 2, 7, 6.
        foreach (int page in new[] { 1, 2, 7, 6 })
        {
            Texture2D loaded = null;
            cache.preFetchImageData(photos[page], page);
            cache.setTexture(photos[page], (url, result, texture, fromCache) => { if (url == photos[page]) loaded = texture; });
            Assert.True(Frames.Until(() => loaded != null));
        }
        Assert.NotNull(Cached(cache, photos[1]));
        // Assert.Same ties the surviving photo-0 entry to the texture from the second fetch, not
        // the cut-off first one.
        Assert.Same(delivered[1], Cached(cache, photos[0]));
    }

    /// <summary>
    /// Returns null unless setTexture invokes the callback before it returns, because the local is
    /// only set inside the callback.
    /// </summary>
    static Texture2D Cached(PhotoCacheManager cache, string url)
    {
        Texture2D cached = null;
        cache.setTexture(url, (u, result, texture, fromCache) => cached = texture);
        return cached;
    }
}
