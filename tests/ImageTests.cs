/*
 * Builds bare quads and UI objects around the image components, starts a download or file read,
 * and pumps frames with Frames.Until until a callback, texture or flag appears. Network work gets
 * a 20-second limit. Expected sizes for downloads are read from the PNG header of the file the
 * disk cache wrote, so the checks compare the shown texture with what was actually downloaded.
 * Tests that need an unreachable server build their URLs on a closed port from DataTests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using DataSource.HttpCache;
using Debugger;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Images downloaded with the disk cache or read from a file, shown by ImageView and RawImageView,
// and PhotoCacheManager's prefetch (in the editor: the box decodes images in a native library).
public class ImageTests : SceneTest
{
    // A 12 x 10 PNG.
    static readonly byte[] LocalPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAwAAAAKCAIAAAAPTiitAAAAE0lEQVR42mM4YWREEDGMKqKeIgDtTYyhG60Y0wAAAABJRU5ErkJggg==");

    public ImageTests()
    {
        // Every image test starts from the scene built by FirstScene.Create.
        FirstScene.Create(false);
    }

    static ImageView NewImageView()
    {
        GameObject quad = new GameObject("Poster");
        // An Unlit/Texture material gives the renderer a mainTexture, which is what Shown reads
        // back.
        quad.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture"));
        return quad.AddComponent<ImageView>();
    }

    static PhotoDisplayer NewPhotoDisplayer()
    {
        GameObject quad = new GameObject("Photo");
        quad.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture"));
        quad.AddComponent<MeshFilter>();
        return quad.AddComponent<PhotoDisplayer>();
    }

    static bool HasStereoUVs(GameObject quad)
    {
        // Reads LRStereoProcessor's private static item list by reflection. A quad counts as
        // registered when any item refers to that very object.
        var items = (List<LRStereoProcessor.MeshUVItem>)typeof(LRStereoProcessor)
            .GetField("mMeshItemList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return items.Any(item => ReferenceEquals(item.gameObject, quad));
    }

    static Texture Shown(Component view)
    {
        return view.GetComponent<Renderer>().material.mainTexture;
    }

    // Width and height from the PNG header.
    static (int, int) PngSize(byte[] png)
    {
        // PNG stores width and height as big-endian 32-bit integers at byte offsets 16 and 20,
        // after the 8-byte signature and the IHDR chunk's length and type. at assembles four
        // bytes, most significant first.
        Func<int, int> at = i => png[i] << 24 | png[i + 1] << 16 | png[i + 2] << 8 | png[i + 3];
        return (at(16), at(20));
    }

    static (int, int) CachedSize(string url)
    {
        return PngSize(File.ReadAllBytes(RestHttpCache.ShareInstance().getImageCachePath(url)));
    }

    [Fact]
    public void DownloadedImageIsCachedOnDiskAndShownOnTheMaterialAndRawImage()
    {
        string poster = Cms.BaseUrl + "images/albums/1001/poster.png";
        DataSourceProxy.ShareInstance();
        // Deleting the cached file first forces a real download instead of a cache hit.
        File.Delete(RestHttpCache.ShareInstance().getImageCachePath(poster));
        ImageView view = NewImageView();
        GameObject displayed = null;
        view.setDisplay(poster, sender => displayed = sender);
        Assert.True(Frames.Until(() => displayed != null, 20));
        // The display callback hands back the view's own GameObject.
        Assert.Same(view.gameObject, displayed);
        Assert.Equal(CachedSize(poster), (Shown(view).width, Shown(view).height));

        string snapshot = Cms.BaseUrl + "images/apps/2001/snapshot1.png";
        RawImage raw = new GameObject("Snapshot").AddComponent<RawImage>();
        // RawImageView writes into the RawImage on the same object, so raw.texture is the result.
        raw.gameObject.AddComponent<RawImageView>().setDisplay(snapshot);
        Assert.True(Frames.Until(() => raw.texture != null, 20));
        Assert.Equal(CachedSize(snapshot), (raw.texture.width, raw.texture.height));
    }

    [Fact]
    public void LocalFileIsShownBySetDisplayLocal()
    {
        // A unique temp name keeps runs apart. The finally block removes the file even when an
        // assert fails.
        string path = Path.Combine(Path.GetTempPath(), "local-" + Guid.NewGuid().ToString("N") + ".png");
        File.WriteAllBytes(path, LocalPng);
        try
        {
            ImageView view = NewImageView();
            view.setDisplayLocal(path, StereoMode.DEFAULT);
            Assert.True(Frames.Until(() => Shown(view) != null, 20));
            Assert.Equal((12, 10), (Shown(view).width, Shown(view).height));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void WithNoServerAnImageComesFromTheDiskCacheOrNotAtAll()
    {
        using Socket closed = DataTests.ClosedPort();
        // Both URLs point at a closed port, so every request fails to connect. Only cached gets a
        // file in the disk cache, holding LocalPng.
        string cached = DataTests.At(closed, "/images/cached.png"), missing = DataTests.At(closed, "/images/missing.png");
        DataSourceProxy proxy = DataSourceProxy.ShareInstance();
        File.WriteAllBytes(RestHttpCache.ShareInstance().getImageCachePath(cached), LocalPng);

        var replies = new Dictionary<string, (int rtn, string errMsg, ImageInfo image)>();
        foreach (string url in new[] { cached, missing })
            proxy.requestDownloadImage(url, (rtn, errMsg, image) => replies[url] = (rtn, errMsg, image));
        // Replies are keyed by URL because the two may arrive in either order.
        Assert.True(Frames.Until(() => replies.Count == 2, 20));

        // The cached URL answers with rtn 0 and exactly the stored bytes. The missing one answers
        // with rtn -1, the error text and no image.
        Assert.Equal(0, replies[cached].rtn);
        Assert.Equal(LocalPng, replies[cached].image.imageData);
        Assert.Equal((-1, "Download Image Error", (ImageInfo)null), replies[missing]);
    }

    [Fact]
    public void PhotoCacheManagerPrefetchesAndThenAnswersFromItsCache()
    {
        PhotoCacheManager cache = new GameObject("PhotoCacheManager").AddComponent<PhotoCacheManager>();
        string url = Cms.BaseUrl + "images/pictures/3001/full.png";
        var results = new List<(int result, Texture2D texture, bool fromCache)>();
        PhotoCacheManager.OnImageLoadFinish finished = (u, result, texture, fromCache) => results.Add((result, texture, fromCache));

        cache.preFetchImageData(url, 0);
        cache.setTexture(url, finished);
        Assert.True(Frames.Until(() => results.Count == 1, 20));
        cache.setTexture(url, finished);

        // The first setTexture, issued right after the prefetch, reports success with fromCache
        // false. The second, made after that answer, must return the very same texture with
        // fromCache true.
        Assert.Equal((PhotoCacheManager.IMAGE_DATA_FETCH_SUCC, false), (results[0].result, results[0].fromCache));
        Assert.Equal(CachedSize(url), (results[0].texture.width, results[0].texture.height));
        Assert.Equal((PhotoCacheManager.IMAGE_DATA_FETCH_SUCC, results[0].texture, true), results[1]);
    }

    [Fact]
    public void PhotoDisplayerShowsOnlyItsLastUrlAndKeepsTheTexturesItIsGiven()
    {
        using Socket closed = DataTests.ClosedPort();
        string poster = Cms.BaseUrl + "images/albums/1001/poster.png", unreachable = DataTests.At(closed, "/images/poster.png");
        PhotoDisplayer photo = NewPhotoDisplayer();
        // A null URL leaves the shared DefaultTexture on the material.
        photo.setDisplay(null);
        Assert.Same(PhotoDisplayer.DefaultTexture, Shown(photo));

        var earlier = new List<int>();
        var results = new List<int>();
        // The second setDisplay replaces the first before either answers. Only the last URL's
        // callback may fire, so earlier must stay empty.
        photo.setDisplay(unreachable, 16, (sender, result) => earlier.Add(result));
        photo.setDisplay(poster, 16, (sender, result) => results.Add(result));
        bool answered = false;
        // Waiting on this separate request for the unreachable URL as well gives that failed
        // download time to come back. The extra half second then lets a stray callback reach
        // earlier before it is checked.
        DataSourceProxy.ShareInstance().requestDownloadImage(unreachable, (rtn, errMsg, image) => answered = true);
        Assert.True(Frames.Until(() => answered && results.Count == 1, 20));
        EditorLoop.RunFor(0.5f);
        Assert.Equal((PhotoDisplayer.IMAGE_DATA_FETCH_SUCC, 0), (results[0], earlier.Count));
        Texture downloaded = Shown(photo);
        Texture2D given = new Texture2D(12, 10);
        photo.setDisplay(16, given);
        // Destroying the displayer must destroy the texture it downloaded but leave the one it was
        // given. Destroy is deferred to the end of the frame, hence the tick, and the overloaded
        // == reports a destroyed object as null.
        UnityEngine.Object.Destroy(photo.gameObject);
        EditorLoop.Tick(1f / 60f);
        Assert.True(downloaded == null);
        Assert.False(given == null);
    }

    [Fact]
    public void PhotoDisplayerLaysOutTheGivenStereoModeAndUnregistersItsUVsWhenDestroyed()
    {
        PhotoDisplayer onlyLeft = NewPhotoDisplayer(), shown = NewPhotoDisplayer();
        onlyLeft.SetTexture(new Texture2D(24, 10), PhotoDisplayer.SDS3D_ORDER_ONLY_LEFT);
        LRStereoProcessor.MeshUVItem item = LRStereoProcessor.getMeshUVItem(onlyLeft.gameObject);
        // With SDS3D_ORDER_ONLY_LEFT both eyes share one UV array.
        Assert.Same(item.LUVS, item.RUVS);

        shown.setDisplay(StereoMode.SDS3D_ORDER_LEFT_RIGHT, new Texture2D(24, 10));
        GameObject quad = shown.gameObject;
        Assert.True(HasStereoUVs(quad));
        UnityEngine.Object.Destroy(quad);
        // Destroy takes effect only after the frame, so a tick runs before the registry is checked
        // again.
        EditorLoop.Tick(1f / 60f);
        Assert.False(HasStereoUVs(quad));
    }
}
