/*
 * Shows a photo as the texture of this object's renderer and maps it onto the mesh for left/right
 * stereo viewing. Images arrive by three routes: setDisplay downloads a URL through the
 * DataSourceProxy singleton, setLocalImage loads a local file through the same proxy or a
 * Resources asset, and setDisplay(int, Texture2D) and SetTexture take a ready Texture2D. Once a
 * texture is in place, fitImage rescales the transform to the picture's aspect or setUVMesh crops
 * the UVs to height_aspect. Both then register a MeshUVItem with LRStereoProcessor that holds
 * separate left and right eye UVs. mUrl and mRequestTaskId track the one pending request, which
 * each new load cancels, and hasChangedTexture marks textures this component created so they are
 * destroyed when replaced and in OnDestroy.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System;
using System.Net;
using System.Security.Cryptography;
using System.Collections.Generic;
using Debugger;

public class PhotoDisplayer : MonoBehaviour {
    /// <summary>
    /// Result codes passed as the second argument of OnImageLoadFinish: success, a nonzero return
    /// from the request, missing or empty image bytes, and a decoded texture too small to use.
    /// </summary>
    public const int IMAGE_DATA_FETCH_SUCC = 0;
    public const int IMAGE_DATA_NETWORKERR = 1;
    public const int IMAGE_DATA_FETCH_EMPTY = 2;
    public const int IMAGE_DATA_FETCH_TEXERR = 3;

    public delegate void OnImageLoadFinish(GameObject gameobject, int result);

    /// <summary>
    /// Negative modes, kept apart from the modes &gt;= 0 that addMeshItem registers with the
    /// processor's own UVs; ONLY_LEFT gives both eyes the left UVs, and NULL registers nothing.
    /// </summary>
    public const int SDS3D_ORDER_NULL = -1;
    public const int SDS3D_ORDER_ONLY_LEFT = -2;

    /// <summary>
    /// Query string added to a download URL when setDisplay is called with appendBaseurl true.
    /// </summary>
    const string append_url = "?width=700";

    private bool isCurrent = false;

    public string mUrl;

    private Renderer renderer;
    public int mode;
    /// <summary>
    /// Static image cache directory shared by all instances, set and created by the first
    /// setLocalImage call that starts a load.
    /// </summary>
    private static string DATA_PATH = null;
    private Vector3 localScale;
    private bool hasReflect;
    public static Texture2D mask;

    private GameObject reflect;
    /// <summary>
    /// The item this component last registered with LRStereoProcessor; OnDestroy removes it.
    /// </summary>
    private LRStereoProcessor.MeshUVItem mMeshUVItem;
    /// <summary>
    /// Set in OnDestroy so that a download callback arriving afterwards returns before touching the
    /// destroyed object.
    /// </summary>
    private bool isDestroy;

    /// <summary>
    /// True only while mainTexture is a texture this component built from downloaded or loaded
    /// bytes; such a texture is destroyed before being replaced and in OnDestroy, while default,
    /// resource and caller-supplied textures are not.
    /// </summary>
    private bool hasChangedTexture = false;

    /// <summary>
    /// Id of the pending proxy request, or INVALID_TASK_ID when none is pending; cancelTask and
    /// OnDestroy cancel it and reset it.
    /// </summary>
    private int mRequestTaskId = DataSourceProxy.INVALID_TASK_ID;

    public static int maxThreads = 4;

    /// <summary>
    /// Copied into every MeshUVItem built by fitImage and setUVMesh.
    /// </summary>
    public float textureOffset = 0f;
    /// <summary>
    /// Chooses fitImage (rescale the transform, keep the whole eye image) over setUVMesh (keep the
    /// transform, crop the UVs).
    /// </summary>
    public bool isFitImage = false;
    /// <summary>
    /// Its x/y ratio is the target aspect that fitImage compares the image against.
    /// </summary>
    public Vector3 quadScale;
    private static Texture2D defaultTexture;
    /// <summary>
    /// Loaded from Resources on first use and cached in a static field for all instances; shown
    /// when a null URL is set.
    /// </summary>
    public static Texture2D DefaultTexture {
        get {
            if (defaultTexture == null) {
                defaultTexture = Resources.Load ("UIImages/default_poster3d", typeof(Texture2D)) as Texture2D;
            }
            return defaultTexture;
        }

    }

    /// <summary>
    /// Target height-to-width ratio of one eye's view, used by setUVMesh to decide how much to
    /// crop; loadResource overwrites it from the transform's scale.
    /// </summary>
    float height_aspect = 0.7f;

    public void setHeightAspect (float value)
    {
        height_aspect = value;
    }

    public void setHasReflect (bool value)
    {
        hasReflect = value;
    }

    void Start ()
    {

    }

    /// <summary>
    /// The shorter overloads default to mode 0, no callback and no query suffix.
    /// </summary>
    public void setDisplay (string url)
    {
        setDisplay (url, 0, null, false);
    }

    public void setDisplay (string url, bool appendBaseurl)
    {
        setDisplay (url, 0, null, appendBaseurl);
    }

    public void setDisplay (string url, int mode, OnImageLoadFinish onImageLoadFinish)
    {
        setDisplay (url, mode, onImageLoadFinish, false);
    }

    /// <summary>
    /// A download starts only when the final URL differs from mUrl, so repeating the current URL
    /// does nothing, even with a different mode.
    /// </summary>
    public void setDisplay (string url, int mode, OnImageLoadFinish onImageLoadFinish, bool appendBaseurl)
    {
        BoxLog.debug ("setDisplay url=" + url + ",mode=" + mode);
        // A null URL cancels any pending request and shows the default texture; mUrl becomes null,
        // so the next non-null URL always starts a download.
        if (url == null) {
            if (renderer == null) {
                renderer = this.GetComponent<Renderer> ();
            }
            cancelTask ();
            renderer.material.mainTexture = DefaultTexture;
            mUrl = url;
        }
        // The suffix is added before the comparison with mUrl, so mUrl stores the suffixed form.
        if (appendBaseurl) {
            url += append_url;
            BoxLog.debug ("url " + url);
        } 
        if (mUrl != url) {
            cancelTask ();
            mUrl = url;
            this.mode = mode;
            // The callback checks, in order, a destroyed component, a nonzero rtn, missing or
            // empty bytes and an undersized texture; each case reports its code and returns
            // without changing the display.
            mRequestTaskId = DataSourceProxy.ShareInstance ().requestDownloadImage (mUrl, (int rtn, string errMsg, ImageInfo imageInfo) => {
                BoxLog.debug ("The rtn : " + rtn + " errMsg : + " + errMsg + " image data : " + imageInfo);
                // The object can be destroyed while the download is pending; returning here keeps
                // the callback away from the destroyed renderer.
                if (isDestroy) {
                    return;
                }
                if (rtn != 0) {
                    if (onImageLoadFinish != null) {
                        onImageLoadFinish (this.gameObject, IMAGE_DATA_NETWORKERR);
                    }
                    return;
                }

                if (imageInfo == null || imageInfo.imageData == null || imageInfo.imageData.Length == 0) {
                    if (onImageLoadFinish != null) {
                        onImageLoadFinish (this.gameObject, IMAGE_DATA_FETCH_EMPTY);
                    }
                    return;
                }

                // On Android the bytes are loaded as raw RGBA32 pixels into a texture of the
                // reported size and uploaded with Apply; elsewhere LoadImage decodes them as an
                // encoded image and resizes the texture to the decoded size.
                Texture2D texture = new Texture2D (imageInfo.imageWidth, imageInfo.imageHeight, TextureFormat.RGBA32, false);
                if (Application.platform == RuntimePlatform.Android) {
                    texture.LoadRawTextureData(imageInfo.imageData);
                    texture.Apply();
                } else {
                    texture.LoadImage (imageInfo.imageData);
                }

                BoxLog.debug ("texture2=" + texture.width + ",height=" + texture.height);
                // A texture of 8 pixels or less on either side counts as a failed decode and is
                // reported as IMAGE_DATA_FETCH_TEXERR; the current texture stays on screen.
                if (texture.width <= 8 || texture.height <= 8) {
                    if (onImageLoadFinish != null) {
                        onImageLoadFinish (this.gameObject, IMAGE_DATA_FETCH_TEXERR);
                    }
                    return;
                }
                if (renderer == null) {
                    renderer = this.GetComponent<Renderer> ();
                }
                // Only a texture created here earlier is destroyed; the default texture or a
                // caller's texture must survive the swap.
                if (hasChangedTexture) {
                    UnityEngine.GameObject.DestroyImmediate (renderer.material.mainTexture);
                }
                renderer.material.mainTexture = texture;
                hasChangedTexture = true;

                // Panoramas keep the mesh's current UVs; every other mode is fitted or cropped to
                // the new texture's size.
                if (mode == StereoMode.PANORAMA_2D) {
                    
                } else if (isFitImage) {
                    fitImage (texture);
                } else {
                    setUVMesh (texture);
                }
                if (onImageLoadFinish != null) {
                    onImageLoadFinish (this.gameObject, IMAGE_DATA_FETCH_SUCC);
                }
            });
        }
    }

    /// <summary>
    /// Swaps in a caller's texture and destroys the previous one only if this component created it.
    /// Clearing hasChangedTexture treats the new texture as the caller's, so a later swap or
    /// OnDestroy does not destroy it.
    /// </summary>
    void setTexture (Texture2D texture)
    {
        if (renderer == null) {
            renderer = this.GetComponent<Renderer> ();
        }
        if (hasChangedTexture) {
            UnityEngine.GameObject.DestroyImmediate (renderer.material.mainTexture);
        }
        renderer.material.mainTexture = texture;
        hasChangedTexture = false;
    }

    /// <summary>
    /// Shows a ready texture and applies the same mode-dependent fit or crop as a finished
    /// download; no request is made and mUrl is unchanged.
    /// </summary>
    public void setDisplay (int mode, Texture2D texture)
    {
        this.mode = mode;
        setTexture (texture);
        if (mode == StereoMode.PANORAMA_2D) {

        } else if (isFitImage) {
            fitImage (texture);
        } else {
            setUVMesh (texture);
        }
    }

    /// <summary>
    /// Resources.Load returns null when no asset exists at the path, and the as cast gives null for
    /// a non-Texture2D asset, so the material can end with no texture. The UVs and
    /// hasChangedTexture are not touched.
    /// </summary>
    public void renderResourceImage (string path)
    {
        if (path != null) {
            if (renderer == null) {
                renderer = this.GetComponent<Renderer> ();
            }
            BoxLog.debug (" renderResourceImage " + renderer.material.mainTexture);
            {
                renderer.material.mainTexture = Resources.Load (path) as Texture2D;
            }
        }
    }
    /// <summary>
    /// Reads the whole file into a buffer sized to the stream's length and closes the stream before
    /// returning.
    /// </summary>
    private static byte[] loadLocalByte (string filepath)
    {
        FileStream fs = new FileStream (filepath, FileMode.Open, FileAccess.Read);
        fs.Seek (0, SeekOrigin.Begin);
        byte[] bytes = new byte[fs.Length];
        fs.Read (bytes, 0, (int)fs.Length);
        fs.Close ();
        fs.Dispose ();
        fs = null;
        return bytes;
    }
    /// <summary>
    /// Does nothing when no request is pending; resetting the id means repeated calls cancel a
    /// request at most once.
    /// </summary>
    public void cancelTask ()
    {
        if (mRequestTaskId != DataSourceProxy.INVALID_TASK_ID) {
            DataSourceProxy.ShareInstance ().cancelTask (mRequestTaskId);
            mRequestTaskId = DataSourceProxy.INVALID_TASK_ID;
        }

    }
    /// <summary>
    /// Cancels the request and sets isDestroy before releasing resources, so a late callback cannot
    /// install a new texture. Removing the mesh item stops the processor from updating this object.
    /// </summary>
    void OnDestroy ()
    {
        if (mRequestTaskId != DataSourceProxy.INVALID_TASK_ID) {
            DataSourceProxy.ShareInstance ().cancelTask (mRequestTaskId);
            mRequestTaskId = DataSourceProxy.INVALID_TASK_ID;
        }
        isDestroy = true;
        if (mMeshUVItem != null) {
            LRStereoProcessor.removeMesh (mMeshUVItem);
        }
        if (renderer == null) {
            renderer = this.GetComponent<Renderer> ();
        }
        // renderer.material is this renderer's own material instance; it is destroyed along with
        // the created texture, with allowDestroyingAssets set to true.
        if (hasChangedTexture) {
            UnityEngine.GameObject.DestroyImmediate (renderer.material.mainTexture, true);
            UnityEngine.GameObject.DestroyImmediate (renderer.material, true);
        }
    }

    /// <summary>
    /// Recrops for the texture already on the material; a mainTexture that is not a Texture2D
    /// reaches setUVMesh as null through the as cast.
    /// </summary>
    public void SetUVMeshDefalut ()
    {
        setUVMesh (this.gameObject.GetComponent<Renderer> ().material.mainTexture as Texture2D);
    }

    /// <summary>
    /// Registers the processor's default LUVS/RUVS without cropping. Modes &gt;= 0 use them
    /// unchanged, SDS3D_ORDER_ONLY_LEFT gives both eyes LUVS, and any other negative mode, such as
    /// SDS3D_ORDER_NULL, registers nothing and leaves mMeshUVItem as it was.
    /// </summary>
    private void addMeshItem ()
    {
        if (mode >= 0) {
            mMeshUVItem = new LRStereoProcessor.MeshUVItem ();
            mMeshUVItem.gameObject = this.gameObject;
            mMeshUVItem.mesh = this.gameObject.GetComponent<MeshFilter> ().mesh;
            mMeshUVItem.LUVS = LRStereoProcessor.LUVS;
            mMeshUVItem.RUVS = LRStereoProcessor.RUVS;
            LRStereoProcessor.addMeshItem (mMeshUVItem);
        } else if (mode == SDS3D_ORDER_ONLY_LEFT) {
            mMeshUVItem = new LRStereoProcessor.MeshUVItem ();
            mMeshUVItem.gameObject = this.gameObject;
            mMeshUVItem.mesh = this.gameObject.GetComponent<MeshFilter> ().mesh;
            mMeshUVItem.LUVS = LRStereoProcessor.LUVS;
            mMeshUVItem.RUVS = LRStereoProcessor.LUVS;
            LRStereoProcessor.addMeshItem (mMeshUVItem);
        }
    }

    /// <summary>
    /// The caller keeps ownership of the texture, and the mesh gets the processor's default UVs
    /// through addMeshItem; no fitting or cropping is done.
    /// </summary>
    public void SetTexture (Texture2D texture, int mode)
    {
        this.mode = mode;
        setTexture (texture);
        addMeshItem ();
    }

    #region encrypt

    /// <summary>
    /// Hashes the UTF-16 little-endian bytes of the text (Encoding.Unicode) and writes each of the
    /// 16 hash bytes as lowercase hex with no zero padding, so byte 0x0A becomes "a" and 0xAB
    /// becomes "ab", and the result is 16 to 32 characters long.
    /// </summary>
    public static string MD5Encrypt (string strText)
    {
        MD5 md5 = new MD5CryptoServiceProvider ();
        byte[] result = md5.ComputeHash (System.Text.Encoding.Unicode.GetBytes (strText));
        string strResult = null;
        for (int i = 0; i < result.Length; i++) {
            strResult += result [i].ToString ("x");
        }
        return strResult;
    }

    #endregion

    /// <summary>
    /// Returns null without creating anything when hasReflect is false. Otherwise it makes a child
    /// quad one unit below the parent's origin, turned 180 degrees about z so the image shows
    /// upside down, with the MaskedTexture shader and the mask1 resource as its _Mask, and also
    /// keeps it in the reflect field.
    /// </summary>
    private GameObject createReflect (Texture2D tex, Transform parent)
    {
        BoxLog.debug ("createReflect " + tex + " parent " + parent + " hasre " + hasReflect);
        if (!hasReflect) {
            return null;
        }
        reflect = GameObject.CreatePrimitive (PrimitiveType.Quad);
        reflect.transform.parent = parent;
        reflect.name = "reflect";
        reflect.GetComponent<Renderer> ().material.shader = Shader.Find ("MaskedTexture");
        reflect.GetComponent<Renderer> ().material.mainTexture = tex;
        reflect.GetComponent<Renderer> ().sharedMaterial.SetTexture ("_Mask", Resources.Load ("mask1") as Texture2D);
        reflect.transform.localPosition = new Vector3 (0, -1f, 0);
        reflect.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 180));
        reflect.transform.localScale = new Vector3 (1, 1, 1);
        return reflect;
    }

    /// <summary>
    /// Passes hasMode true, so a null URL also crops the default texture for the current mode;
    /// Resources loading is off.
    /// </summary>
    public void setLocalImage (string url, int mode, OnImageLoadFinish onImageLoadFinish)
    {
        setLocalImage (url, false, true, mode, onImageLoadFinish);
    }

    /// <summary>
    /// Three paths: a Resources path loaded at once and reported as success, a null URL that shows
    /// the default texture, and a file loaded through the proxy when the URL or the mode differs
    /// from the current ones.
    /// </summary>
    public void setLocalImage (string url, bool resource = false, bool hasMode = false, int mode = 0, OnImageLoadFinish onImageLoadFinish = null)
    {
        
        // Success is reported even when no asset was found, because loadResource reports no
        // failure.
        if (resource) {
            mUrl = url;
            loadResource (url);
            if (onImageLoadFinish != null) {
                onImageLoadFinish (this.gameObject, IMAGE_DATA_FETCH_SUCC);
            }
            return;
        } 

        // setUVMesh here uses the stored this.mode, since the new mode is only saved further down.
        if (url == null) { 
            if (renderer == null) {
                renderer = this.GetComponent<Renderer> ();
            }
            Texture2D defaultTex = DefaultTexture;

            if (hasMode) {
                setUVMesh (defaultTex);
            }

            cancelTask ();
            renderer.material.mainTexture = defaultTex;
            mUrl = url;
        }

        // Unlike setDisplay, the same file is loaded again when only the mode changes. After a
        // null URL, mUrl is also null, so this runs only on a mode change, and loadlocalImageData
        // then reports IMAGE_DATA_FETCH_EMPTY for the null path.
        if (mUrl != url || (mUrl == url && this.mode != mode)) {
            cancelTask ();
            mUrl = url;
            this.mode = mode;

            BoxLog.debug ("set LocalImage url" + url);
            // DATA_PATH is static, so only the first load sets it; Directory.CreateDirectory
            // creates any missing folders and returns their info.
            if (DATA_PATH == null) {
                
                DATA_PATH = Androidispacher.IMAGE_CACHE_PATH;

                BoxLog.debug ("DATA_PATH=" + DATA_PATH);
                DirectoryInfo fatherdir = Directory.CreateDirectory (DATA_PATH);
                if (!fatherdir.Exists) {
                    fatherdir.Create ();
                }
            }

            // The scheme prefix depends on the platform (two slashes on Android, three elsewhere);
            // this prefixed form feeds only the extension check below, and the loader receives the
            // plain url.
            string filepath = mUrl;
            if (Application.platform == RuntimePlatform.WindowsEditor) {
                filepath = "file:///" + mUrl;

            } else if (Application.platform == RuntimePlatform.Android) {

                filepath = "file://" + mUrl;
            } else {

                filepath = "file:///" + mUrl;

            }
            // A path ending in .mpo or .MPO starts no load and gets no callback, although mUrl and
            // mode are already updated; other casings such as .Mpo are loaded.
            if (!filepath.EndsWith (".mpo") && !filepath.EndsWith (".MPO")) {
                loadlocalImageData (url, onImageLoadFinish);
               
            }
            
           
        }
    }

    /// <summary>
    /// Loads a Resources texture synchronously. height_aspect is reset from the transform's scale
    /// y/x, so a scale of (2, 1.4, 1) gives 0.7 and setUVMesh crops to the object's own
    /// proportions. Clearing hasChangedTexture keeps the asset from ever being destroyed by this
    /// component.
    /// </summary>
    private void loadResource (string path)
    {
        BoxLog.debug ("loadResource " + path);
        Texture2D tex = Resources.Load (path) as Texture2D; 
        if (renderer == null) {
            renderer = this.GetComponent<Renderer> ();
        }
        hasChangedTexture = false;
        localScale = this.transform.localScale;
        height_aspect = localScale.y / localScale.x;
        if (isFitImage) {
            fitImage (tex);
        } else {
            setUVMesh (tex);
        }
        renderer.material.mainTexture = tex; 
    }

    /// <summary>
    /// Stores the task id so cancelTask can stop the request. A nonzero rtn or missing info reports
    /// IMAGE_DATA_FETCH_EMPTY, and a null path reports the same at once without making a request.
    /// </summary>
    private void loadlocalImageData (string filepath, OnImageLoadFinish call = null)
    {
        if (filepath != null) {
            mRequestTaskId = DataSourceProxy.ShareInstance ().requestLoadLocalImage (filepath, (int rtn, string errMsg, ImageInfo imageInfo) =>
                {
                    Debug.Log("loadlocalImageData " + filepath);
                    if (rtn != 0 || imageInfo == null) {
                        if (call != null) {
                            call (this.gameObject, IMAGE_DATA_FETCH_EMPTY);
                        }
                        return;
                    }
                    // Pixels are loaded the same way as in the download path: raw RGBA32 on
                    // Android, LoadImage decoding elsewhere.
                    Texture2D texture = new Texture2D (imageInfo.imageWidth, imageInfo.imageHeight, TextureFormat.RGBA32, false);
                    if (Application.platform == RuntimePlatform.Android) {
                        texture.LoadRawTextureData(imageInfo.imageData);
                        texture.Apply();

                    } else {
                        texture.LoadImage (imageInfo.imageData);
                    }

                    if (renderer == null) {
                        renderer = this.GetComponent<Renderer> ();
                    }
                    // fitImage and setUVMesh read only the texture passed in, not mainTexture, so
                    // doing this before the assignment below gives the same result.
                    if (isFitImage) {
                        fitImage (texture);
                    } else {
                        setUVMesh (texture);
                    }

                    if (hasChangedTexture) {
                        UnityEngine.GameObject.DestroyImmediate (renderer.material.mainTexture);
                    }
                    renderer.material.mainTexture = texture;
                    hasChangedTexture = true;
                    if (call != null) {
                        call (this.gameObject, IMAGE_DATA_FETCH_SUCC);
                    }
                });
        } else {
            if (call != null) {
                call (this.gameObject, IMAGE_DATA_FETCH_EMPTY);
            }
        }
    }

    /// <summary>
    /// Saves the new stereo mode and refits or recrops the texture already shown; the explicit cast
    /// throws InvalidCastException if mainTexture is another Texture type.
    /// </summary>
    public void changeLRMode (int mode)
    {
        this.mode = mode;
        if (isFitImage) {
            fitImage ((Texture2D)this.gameObject.GetComponent<Renderer> ().material.mainTexture);
        } else {
            setUVMesh ((Texture2D)this.gameObject.GetComponent<Renderer> ().material.mainTexture);
        }
    }

    /// <summary>
    /// Same recompute with the current mode, for use after isFitImage, textureOffset, quadScale or
    /// height_aspect change.
    /// </summary>
    public void changeStereMode ()
    {
        if (isFitImage) {
            fitImage ((Texture2D)this.gameObject.GetComponent<Renderer> ().material.mainTexture);
        } else {
            setUVMesh ((Texture2D)this.gameObject.GetComponent<Renderer> ().material.mainTexture);
        }
    }

    /// <summary>
    /// Keeps the whole eye image and sets the transform's local scale so the quad takes the image's
    /// aspect inside quadScale's aspect. Any item already registered for this object is removed
    /// first, so each object keeps one item.
    /// </summary>
    public void fitImage (Texture2D texture)
    {
        LRStereoProcessor.MeshUVItem meshUV = LRStereoProcessor.getMeshUVItem (this.gameObject);
        if (meshUV != null) {
            LRStereoProcessor.removeMesh (meshUV);
        }
        meshUV = new LRStereoProcessor.MeshUVItem ();
        meshUV.gameObject = this.gameObject;
        mMeshUVItem = meshUV;
        meshUV.mesh = this.gameObject.GetComponent<MeshFilter> ().mesh;
        meshUV.textureOffset = textureOffset;

        float screenAspect = quadScale.x / quadScale.y;
        meshUV.mode = mode;
        BoxLog.debug ("screenAspect=" + screenAspect);
        // Example: quadScale 16x9 gives screenAspect 1.778; a 3D texture of 4000x1000 gives
        // halfWidth 2000 and aspect 2.0, which is wider, so the y scale becomes 1/(2.0/1.778) =
        // 0.889. When StereoMode.is3DMode reports false, the full width is used.
        if (mode == StereoMode.SDS3D_ORDER_LEFT_RIGHT || mode == StereoMode.SDS3D_ORDER_RIGHT_LEFT) {
            int halfWidth = 0;
            if (StereoMode.is3DMode (mode)) {
                halfWidth = texture.width / 2;
            } else {
                halfWidth = texture.width;
            }
            float textureAspect = ((float)halfWidth) / texture.height;
            BoxLog.debug ("textureAspect=" + textureAspect);
            if (textureAspect > screenAspect) {
                float haspect = 1 / (textureAspect / screenAspect);
                this.transform.localScale = new Vector3 (1, haspect, 1);
            } else if (textureAspect < screenAspect) {
                float waspect = 1 * (textureAspect / screenAspect);
                this.transform.localScale = new Vector3 (waspect, 1, 1);
            } else {
            }
            // Right-left order swaps the processor's eye UVs.
            if (mode == StereoMode.SDS3D_ORDER_LEFT_RIGHT) {
                meshUV.LUVS = LRStereoProcessor.LUVS;
                meshUV.RUVS = LRStereoProcessor.RUVS;
            } else {
                meshUV.LUVS = LRStereoProcessor.RUVS;
                meshUV.RUVS = LRStereoProcessor.LUVS;
            }
            LRStereoProcessor.addMeshItem (meshUV);


        } else {
            // Every mode that is not left-right or right-left lands here, including 2D modes, for
            // which is3DMode keeps the full height.
            int halfHeight = 0;
            if (StereoMode.is3DMode (mode)) {
                halfHeight = texture.height / 2;
            } else {
                halfHeight = texture.height;
            }
            float textureAspect = ((float)texture.width) / halfHeight;
            BoxLog.debug ("textureAspect=" + textureAspect);
            if (textureAspect > screenAspect) {
                float haspect = 1 / (textureAspect / screenAspect);
                this.transform.localScale = new Vector3 (1, haspect, 1);
            } else if (textureAspect < screenAspect) {
                float waspect = 1 * (textureAspect / screenAspect);
                this.transform.localScale = new Vector3 (waspect, 1, 1);
            } else { 
            }
            // For TOP_BOTTOM the left eye takes v 0 to 0.5 and the right eye v 0.5 to 1; any other
            // mode here gets the halves swapped.
            if (mode == StereoMode.SDS3D_ORDER_TOP_BOTTOM) {
                meshUV.LUVS = new Vector2[] {
                    new Vector2 (0, 0), 
                    new Vector2 (1, 0.5f), 
                    new Vector2 (1, 0), 
                    new Vector2 (0, 0.5f)
                };
                meshUV.RUVS = new Vector2[] {
                    new Vector2 (0, 0.5f), 
                    new Vector2 (1, 1), 
                    new Vector2 (1, 0.5f), 
                    new Vector2 (0, 1)
                };
            } else {
                meshUV.RUVS = new Vector2[] {
                    new Vector2 (0, 0), 
                    new Vector2 (1, 0.5f), 
                    new Vector2 (1, 0), 
                    new Vector2 (0, 0.5f)
                };
                meshUV.LUVS = new Vector2[] {
                    new Vector2 (0, 0.5f), 
                    new Vector2 (1, 1), 
                    new Vector2 (1, 0.5f), 
                    new Vector2 (0, 1)
                };
            }

            LRStereoProcessor.addMeshItem (meshUV);

        }
    }

    /// <summary>
    /// Keeps the transform and crops each eye's UV rectangle, centred, so that its height-to-width
    /// ratio equals height_aspect. Left-right and right-left modes split the width into halves, and
    /// all other modes split the height. The ratio tests compare floats for exact equality.
    /// </summary>
    public void setUVMesh (Texture2D texture)
    {

        LRStereoProcessor.MeshUVItem meshUV = LRStereoProcessor.getMeshUVItem (this.gameObject);
        if (meshUV != null) {
            LRStereoProcessor.removeMesh (meshUV);
        }
        meshUV = new LRStereoProcessor.MeshUVItem ();
        meshUV.gameObject = this.gameObject;
        mMeshUVItem = meshUV;
        meshUV.mesh = this.gameObject.GetComponent<MeshFilter> ().mesh;
        meshUV.textureOffset = textureOffset;
        BoxLog.debug ("setUVMesh stere=" + mode);
        if (mode == StereoMode.SDS3D_ORDER_LEFT_RIGHT || mode == StereoMode.SDS3D_ORDER_RIGHT_LEFT) {
            // Only an exact match uses the processor's default LUVS/RUVS.
            int halfWidth = texture.width / 2;
            BoxLog.debug ("halfWidth=" + halfWidth + ",height=" + texture.height + ",height_aspect=" + height_aspect + ",this=" + this.gameObject.name + ",mode=" + mode);
            if ((float)texture.height / halfWidth == height_aspect) {
                if (mode == StereoMode.SDS3D_ORDER_LEFT_RIGHT) {
                    meshUV.LUVS = LRStereoProcessor.LUVS;
                    meshUV.RUVS = LRStereoProcessor.RUVS; 
                } else {
                    meshUV.LUVS = LRStereoProcessor.RUVS;
                    meshUV.RUVS = LRStereoProcessor.LUVS;
                }
            } else if ((float)texture.height / halfWidth > height_aspect) {
                // Example: 2000x800 gives halfWidth 1000 and ratio 0.8 > 0.7, so needHeight = 700
                // and startHeightU = (800-700)/1600 = 0.0625, keeping v 0.0625 to 0.9375 for both
                // eyes.
                float needHeight = halfWidth * height_aspect;
                float startHeightU = (texture.height - needHeight) / (2 * texture.height);
                float endHeightU = 1.0f - startHeightU; 
                BoxLog.debug ("needHeight=" + needHeight + ",y_start=" + startHeightU + ",y_end=" + endHeightU + ",this=" + this.gameObject.name);
                if (mode == StereoMode.SDS3D_ORDER_LEFT_RIGHT) {


                    meshUV.LUVS = new Vector2[] {
                        new Vector2 (0, startHeightU), 
                        new Vector2 (0.5f, endHeightU), 
                        new Vector2 (0.5f, startHeightU), 
                        new Vector2 (0, endHeightU)
                    };
                    meshUV.RUVS = new Vector2[] {
                        new Vector2 (0.5f, startHeightU), 
                        new Vector2 (1, endHeightU), 
                        new Vector2 (1, startHeightU), 
                        new Vector2 (0.5f, endHeightU)
                    };






                } else {
                    meshUV.RUVS = new Vector2[] {
                        new Vector2 (0, startHeightU), 
                        new Vector2 (0.5f, endHeightU), 
                        new Vector2 (0.5f, startHeightU), 
                        new Vector2 (0, endHeightU)
                    };
                    meshUV.LUVS = new Vector2[] {
                        new Vector2 (0.5f, startHeightU), 
                        new Vector2 (1, endHeightU), 
                        new Vector2 (1, startHeightU), 
                        new Vector2 (0.5f, endHeightU)
                    };
                }
            } else {
                // Example: 2000x600 gives ratio 0.6 < 0.7, so needHalfWidth = 857.14 and
                // startWidthU = 142.86/2000 = 0.0714, clamped to at least 0 and then halved to
                // 0.0357; the left eye spans u 0.0357 to 0.4643 and the right 0.5357 to 0.9643.
                float needHalfWidth = texture.height / height_aspect;
                float startWidthU = (halfWidth - needHalfWidth) / (halfWidth * 2);
                startWidthU = startWidthU < 0 ? 0 : startWidthU;
                startWidthU /= 2;
                BoxLog.debug ("needHalfWidth=" + needHalfWidth + ",x_start=" + startWidthU + ",this=" + this.gameObject.name);
                if (mode == StereoMode.SDS3D_ORDER_LEFT_RIGHT) {

                    meshUV.LUVS = new Vector2[] {
                        new Vector2 (startWidthU, 0), 
                        new Vector2 (0.5f - startWidthU, 1), 
                        new Vector2 (0.5f - startWidthU, 0), 
                        new Vector2 (startWidthU, 1)
                    };
                    meshUV.RUVS = new Vector2[] {
                        new Vector2 (0.5f + startWidthU, 0), 
                        new Vector2 (1 - startWidthU, 1), 
                        new Vector2 (1 - startWidthU, 0), 
                        new Vector2 (0.5f + startWidthU, 1)
                    };







                } else {
                    meshUV.RUVS = new Vector2[] {
                        new Vector2 (startWidthU, 0), 
                        new Vector2 (0.5f - startWidthU, 1), 
                        new Vector2 (0.5f - startWidthU, 0), 
                        new Vector2 (startWidthU, 1)
                    };
                    meshUV.LUVS = new Vector2[] {
                        new Vector2 (0.5f + startWidthU, 0), 
                        new Vector2 (1 - startWidthU, 1), 
                        new Vector2 (1 - startWidthU, 0), 
                        new Vector2 (0.5f + startWidthU, 1)
                    };
                }
            }
            LRStereoProcessor.addMeshItem (meshUV);
        } else {
            // Top-bottom split: each eye's image is halfHeight tall and the full width wide.
            int halfHeight = texture.height / 2;
            BoxLog.debug ("halfHeight=" + halfHeight + ",width=" + texture.width + ",height_aspect=" + height_aspect + ",this=" + this.gameObject.name);


            if ((float)halfHeight / texture.width == height_aspect) {
                if (mode == StereoMode.SDS3D_ORDER_TOP_BOTTOM) {
                    meshUV.LUVS = new Vector2[] {
                        new Vector2 (0, 0), 
                        new Vector2 (1, 0.5f), 
                        new Vector2 (1, 0), 
                        new Vector2 (0, 0.5f)
                    };
                    meshUV.RUVS = new Vector2[] {
                        new Vector2 (0, 0.5f), 
                        new Vector2 (1, 1), 
                        new Vector2 (1, 0.5f), 
                        new Vector2 (0, 1)
                    };
                } else {
                    meshUV.RUVS = new Vector2[] {
                        new Vector2 (0, 0), 
                        new Vector2 (1, 0.5f), 
                        new Vector2 (1, 0), 
                        new Vector2 (0, 0.5f)
                    };
                    meshUV.LUVS = new Vector2[] {
                        new Vector2 (0, 0.5f), 
                        new Vector2 (1, 1), 
                        new Vector2 (1, 0.5f), 
                        new Vector2 (0, 1)
                    };
                }
            } else if ((float)halfHeight / texture.width > height_aspect) {
                // Example: 1000x1600 gives halfHeight 800 and ratio 0.8 > 0.7, so needHeight =
                // 700, a margin of (800-700)/2 = 50 pixels, and startHeightU = 50/1600 = 0.03125;
                // the lower eye spans v 0.03125 to 0.46875 and the upper 0.53125 to 0.96875.
                float needHeight = texture.width * height_aspect;
                float startHeightU = (halfHeight - needHeight) / (2f);
                startHeightU /= texture.height;
                BoxLog.debug ("needHeight=" + needHeight + ",startHeightY=" + startHeightU + ",this=" + this.gameObject.name);
                if (mode == StereoMode.SDS3D_ORDER_TOP_BOTTOM) {
                    meshUV.LUVS = new Vector2[] {
                        new Vector2 (0, startHeightU), 
                        new Vector2 (1, 0.5f - startHeightU), 
                        new Vector2 (1, startHeightU), 
                        new Vector2 (0, 0.5f - startHeightU)
                    };
                    meshUV.RUVS = new Vector2[] {
                        new Vector2 (0, 0.5f + startHeightU), 
                        new Vector2 (1, 1 - startHeightU), 
                        new Vector2 (1, 0.5f + startHeightU), 
                        new Vector2 (0, 1 - startHeightU)
                    };
                } else {
                    meshUV.RUVS = new Vector2[] {
                        new Vector2 (0, startHeightU), 
                        new Vector2 (1, 0.5f - startHeightU), 
                        new Vector2 (1, startHeightU), 
                        new Vector2 (0, 0.5f - startHeightU)
                    };
                    meshUV.LUVS = new Vector2[] {
                        new Vector2 (0, 0.5f + startHeightU), 
                        new Vector2 (1, 1 - startHeightU), 
                        new Vector2 (1, 0.5f + startHeightU), 
                        new Vector2 (0, 1 - startHeightU)
                    };
                }
            } else {
                // Example: 1000x1200 gives halfHeight 600 and ratio 0.6 < 0.7, so needWidth =
                // 857.14 and startU = 142.86/2000 = 0.0714, keeping u 0.0714 to 0.9286 for both
                // eyes.
                float needWidth = halfHeight / height_aspect;
                float startU = (texture.width - needWidth) / (2 * texture.width);
                BoxLog.debug ("needWidth=" + needWidth + ",startU=" + startU + ",this=" + this.gameObject.name);
                if (mode == StereoMode.SDS3D_ORDER_TOP_BOTTOM) {
                    meshUV.LUVS = new Vector2[] {
                        new Vector2 (startU, 0), 
                        new Vector2 (1 - startU, 0.5f), 
                        new Vector2 (1 - startU, 0), 
                        new Vector2 (startU, 0.5f)
                    };
                    meshUV.RUVS = new Vector2[] {
                        new Vector2 (startU, 0.5f), 
                        new Vector2 (1 - startU, 1), 
                        new Vector2 (1 - startU, 0.5f), 
                        new Vector2 (startU, 1)
                    };
                } else {
                    meshUV.RUVS = new Vector2[] {
                        new Vector2 (startU, 0), 
                        new Vector2 (1 - startU, 0.5f), 
                        new Vector2 (1 - startU, 0), 
                        new Vector2 (startU, 0.5f)
                    };
                    meshUV.LUVS = new Vector2[] {
                        new Vector2 (startU, 0.5f), 
                        new Vector2 (1 - startU, 1), 
                        new Vector2 (1 - startU, 0.5f), 
                        new Vector2 (startU, 1)
                    };
                }
            }
            LRStereoProcessor.addMeshItem (meshUV);

        }
        BoxLog.debug (" setUVMesh over");
    }

    /// <summary>
    /// Returns a scaled and shifted copy and leaves uvlist unchanged; for example (1, 1) with both
    /// scales 0.5 and both starts 0.25 becomes (0.75, 0.75).
    /// </summary>
    private static Vector2[] getMeshUV (Vector2[] uvlist, float startx, float starty, float needWidthScale, float needHeightScale)
    {
        Vector2[] UVS;
        UVS = new Vector2[uvlist.Length];
        uvlist.CopyTo (UVS, 0);
        for (int i = 0; i < UVS.Length; i++) {
            Vector2 uv = UVS [i];
            uv.x = uv.x * needWidthScale + startx;
            uv.y = uv.y * needHeightScale + starty;
            UVS [i] = uv;
        }
        return UVS;
    }

    /// <summary>
    /// WebClient whose requests time out after 5000 milliseconds; a null request from the base
    /// class is returned unchanged.
    /// </summary>
    public class WebDownload : WebClient {
        public WebDownload ()
            : base ()
        {
        }

        protected override WebRequest GetWebRequest (Uri address)
        {
            WebRequest result = base.GetWebRequest (address);
            if (result != null) {
                result.Timeout = 5000;
            }
            return result;
        }
    }
}
