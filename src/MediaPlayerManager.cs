/*
 * Plays one video inside a Unity scene and connects a MediaPlayer to the on-screen
 * MediaPlayerController. setPlayerStartParams builds either a panorama sphere or a cinema screen
 * from the start mode, attaches a MediaPlayer to this object and registers its listeners. Local
 * files go straight to the player, or through a MediaServer for .rmf files. Online videos first
 * fetch album data through DataSourceProxy, which may place a pay order and fetch again;
 * UrlsManager then resolves 720P/1080P URLs before preparing. Once prepared, a one-second timer
 * pushes progress to the controller and periodically saves a play record, while the controller
 * drives pause, seek, resolution and go-back through IPlayerInterface, gated by shared flags such
 * as mIsPrepared, mIsBuffering and mIsSeeking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BriviVia;
using LitJson;
using Newtonsoft.Json;


/// <summary>
/// Passes itself to the controller through setIPlayerInterface, so controller UI actions arrive in
/// the onActioned*, onGet* and onSet* methods below.
/// </summary>
public class MediaPlayerManager : MonoBehaviour,IPlayerInterface
{
    /// <summary>
    /// Sent to the start params' onPlayerCallback when setPlayerStartParams begins; the same
    /// callback also receives 101 and server result codes on failures.
    /// </summary>
    public const int PLAYER_START = 1000;

    /// <summary>
    /// Sent to onPlayerCallback from OnDestroy.
    /// </summary>
    public const int PLAYER_GOBACK = 1001;

    /// <summary>
    /// Current resolution, either NORMAL_VOD_720_URL or HIGH_VOD_1080_URL; it is stored in each
    /// saved play record and returned by onGetCurrentSolutionMode.
    /// </summary>
    private int mDefintionType = PlayerContants.NORMAL_VOD_720_URL;

    private PlayerStartParams mPlayerStartParams;

    private GameObject mParentObj;

    private MediaPlayer mMediaPlayer;

    private MediaPlayerSurface mMeidaPlayerSurface;

    private MediaServer mMediaServer;

    private PlayRecord mPlayRecord;

    /// <summary>
    /// Duration in milliseconds, read in onPrepared and set to 1 when the player reports 0, so
    /// position/duration ratios divide by a nonzero value.
    /// </summary>
    private int mMovieDuration;

    /// <summary>
    /// Position in milliseconds; before prepare it holds the resume point that onPrepared seeks to,
    /// afterwards the latest position read by updatePosition or set by seeks.
    /// </summary>
    private int mCurrentPosition;

    /// <summary>
    /// Has two uses: it makes setPlayerStartParams and playAfterPayOrder start playback only once,
    /// and OnApplicationFocus uses it to remember whether the video was playing when focus was
    /// lost.
    /// </summary>
    private bool mIsPrevPlaying = false;

    private string mCurrentSourceUrl;

    /// <summary>
    /// Time in milliseconds of the last seek; onSeekTo ignores calls within 1500 ms of it and
    /// onFlip within 1000 ms, and both share the same stamp.
    /// </summary>
    private long lastSeekTime = 0;

    /// <summary>
    /// Time in milliseconds at which setPlayerStartParams ran.
    /// </summary>
    private long startPlayerTime;



    private Dictionary<string, string> mHeader = new Dictionary<string, string>();

	private UrlsManager mUrlsManager;

    /// <summary>
    /// Set by onActionedGoBack; afterTransformPlayableUrl checks it so a URL resolution that
    /// finishes after leaving does not set up a player.
    /// </summary>
    private bool mIsBack = false;

    public GameObject mMediaPlayerGameObject;

    public MediaPlayerController mMediaPlayerController;

    /// <summary>
    /// Counts updatePosition ticks (one per second); because the check is &gt; 60, a record is
    /// saved on the 61st tick and the count restarts at 0.
    /// </summary>
    private int mTimerCount = 0;

    /// <summary>
    /// Set true in onPrepared; resolution changes are refused until then, and stopPlay only saves a
    /// record when it is true.
    /// </summary>
    private bool mIsPrepared = false;

    /// <summary>
    /// Set between buffering start and end info events, only for online playback; it pauses
    /// position updates and blocks onSeekTo.
    /// </summary>
    private bool mIsBuffering = false;

    /// <summary>
    /// Consecutive unknown errors on online playback; reset by startPlay after each successful
    /// prepare.
    /// </summary>
    private int mErrorCount=0;

    /// <summary>
    /// True from a seek request until onSeekComplete, so updatePosition does not overwrite the
    /// target position with a stale one.
    /// </summary>
    private bool mIsSeeking=false;

    private bool mIsToastShow=false;

    /// <summary>
    /// Set by changePlayableSource; when true, the texture-available info event reports
    /// onSetSolutionModeDone to the controller instead of hiding the loading view.
    /// </summary>
    private bool mIsChangeSolution = false;



    /// <summary>
    /// Filled by UrlsManager.transformPlayableUrl with the available 720P and 1080P URLs for the
    /// online video.
    /// </summary>
    private RealPlayUrlInfo mRealPlayUrlInfo = new RealPlayUrlInfo();

    /// <summary>
    /// True while the progress slider is being dragged (onActionedSlowMove with a nonzero value)
    /// until onActionedSlowMoveUp; it blocks updatePosition and onSeekTo.
    /// </summary>
    private bool mIsSlowMoveing = false;

    /// <summary>
    /// Slow-network toast created by showTimeOut; onPrepared and stopPlay destroy it.
    /// </summary>
    private GameObject toastObj;

    /// <summary>
    /// Pending album-data request id, kept so onActionedGoBack can cancel it; INVALID_TASK_ID means
    /// none was started.
    /// </summary>
    private int mCommonCmsDataID = DataSourceProxy.INVALID_TASK_ID;


    /// <summary>
    /// Pending pay-order request id, cancelled the same way by onActionedGoBack.
    /// </summary>
    private int mMoviePayOrderID = DataSourceProxy.INVALID_TASK_ID;

    /// <summary>
    /// Entry point; it must run before the other methods, since it stores the params and creates
    /// the MediaPlayer they use.
    /// </summary>
    public void setPlayerStartParams (PlayerStartParams startParams,GameObject parentObj) {
        startPlayerTime = DateTimeExtensions.currentTimeMillis();

        // Shows the slow-network toast if no prepare happens within 8 seconds; onPrepared, or
        // stopPlay before prepare, cancels it.
        Invoke("showTimeOut",8);
		BoxLog.debug("startParams = "+startParams.ToString());
        mPlayerStartParams = startParams;
		mParentObj = parentObj;
		// Runs before the play branches because it creates mMediaPlayer; without it the null
		// checks below would skip playback.
		initScene ();
		if (startParams.onPlayerCallback != null) {
            startParams.onPlayerCallback(PLAYER_START);
		}
		// Local playback needs no network step and starts right away.
		if (mPlayerStartParams.isLocal == true) {
			if (mMediaPlayer != null && !mIsPrevPlaying) {
				playLocalVideo (mPlayerStartParams);

				mIsPrevPlaying = true;
			}
		} else {
            
            // Online playback first fetches the album data at vUrl; everything below runs later in
            // the request callback.
            mCommonCmsDataID = DataSourceProxy.ShareInstance().requestCommonCmsData<GLSBAlbumJson>(startParams.vUrl, delegate(int rtn, string errMsg, GLSBAlbumJson albumJson)
            {
                BoxLog.debug("PlayOnlineVideo url = "+startParams.vUrl +" productInfo  = "+(startParams.voPrice == null ? "null":startParams.voPrice.ToString()));
                BoxLog.debug("PlayOnlineVideo requstError rtn = " + rtn + " errMsg = " + errMsg + " responseStr = " + (albumJson != null ? albumJson.ToString() : "null"));
                // A transport failure or an empty body ends the attempt with callback code 101.
                if(rtn != 0)
                {
                    startParams.onPlayerCallback(101);
                    return;
                }

                
                if(albumJson == null)
                {
                    startParams.onPlayerCallback(101);
                    return;
                }
                // A nonzero server result is mapped to a callback code: login-state problems give
                // -609, a payment in progress gives -608, an unpaid video tries to place an order,
                // and anything else passes the raw rtn through.
                if(albumJson.rtn != 0)
                {
                    int callBackRtn = albumJson.rtn;

                    if(albumJson.isLoginStateUnavailable())
                    {
                        callBackRtn = -609;
                    }
                    else if(albumJson.isPaying())
                    {
                        callBackRtn = -608;
                    }
                    else if(albumJson.isNotPay())
                    {
                        BoxLog.debug("isNotPay");
                        // An order cannot be built without price info, so this path ends with 101.
                        if (startParams.voPrice == null)
                        {
                            BoxLog.debug("PlayOnlineVideo productInfo is null");
                            startParams.onPlayerCallback(101);
                            return;
                        }


                        // Builds the order from the current user and the product price; the
                        // virtual price is preferred, with the default real price as fallback, and
                        // the user id is 0 when no member info exists. Any exception while
                        // building ends with 101.
                        CmsOrderPostInfo cmsOrderPostInfo = new CmsOrderPostInfo();
                        try
                        {
                            MemberInfo memberInfo = Androidispacher.Instance.getUserInfo();
                            long  userId = memberInfo != null ? memberInfo.userid : 0;
                            CmsProductPriceInfoPricesItem priceInfo = startParams.voPrice.getVirtualPriceInfo();
                            if(priceInfo == null){
								priceInfo = startParams.voPrice.getDefaultRealPriceInfo();
							}
                            BoxLog.debug("priceInfo "+priceInfo);
							cmsOrderPostInfo.uid = userId;
                            cmsOrderPostInfo.productName = startParams.voPrice.productName;
                            cmsOrderPostInfo.productId = startParams.voPrice.productId;
                            cmsOrderPostInfo.productType = startParams.voPrice.productType;
                            cmsOrderPostInfo.currencyId = priceInfo.currencyId;
							BoxLog.debug(" orderpostInfo.currencyId "+cmsOrderPostInfo.currencyId);
                            cmsOrderPostInfo.amount = priceInfo.price;
                            cmsOrderPostInfo.appName = Androidispacher.Instance.onUnityReqAppName();
                            cmsOrderPostInfo.appVersion = Androidispacher.Instance.onUnityReqAppVersionCode();
                        }
                        catch(Exception ex)
                        {
                            startParams.onPlayerCallback(101);
                            BoxLog.debugError("PlayOnlineVideo gotoPay error ="+getExPrint(ex));
                            return;
                        }

                        
                        // On a successful order, playAfterPayOrder fetches the album data again;
                        // any failure gives 101.
                        mMoviePayOrderID = DataSourceProxy.ShareInstance().requestMoviePayOrder<CommonResponse>(cmsOrderPostInfo, delegate(int prtn, string perrMsg, CommonResponse response){
                            BoxLog.debug("PlayOnlineVideo gotoPay response = "+response);
                            
                            if(prtn == 0 && response != null && response.rtn == 0)
                            {
                                playAfterPayOrder();
                            }
                            else
                            {
                                startParams.onPlayerCallback(101);
                            }
                        });
                        // Returns so the generic callBackRtn callback below is not also sent for
                        // the unpaid case.
                        return;

                    }
                    startParams.onPlayerCallback(callBackRtn);
                    return;
                }
			
				// The item list is what playOnlineVideo hands to UrlsManager to resolve playable
				// URLs.
				mPlayerStartParams.glsbAlbumData = albumJson.getItemList();
				if (mMediaPlayer != null && !mIsPrevPlaying) {
					playOnlineVideo (mPlayerStartParams);

					mIsPrevPlaying = true;
					BoxLog.debug ("playOnlineVideo  ");
				}
                BoxLog.debug("PlayerStartParams  "+startParams.ToString());

            });
		}
	}

    /// <summary>
    /// Repeats the album-data fetch after a pay order succeeded; here an unpaid result maps to -608
    /// instead of placing another order, so a second order is never started from this path.
    /// </summary>
    private void playAfterPayOrder()
    {
        mCommonCmsDataID = DataSourceProxy.ShareInstance().requestCommonCmsData<GLSBAlbumJson>(mPlayerStartParams.vUrl, delegate (int rtn, string errMsg, GLSBAlbumJson albumJson)
        {
            BoxLog.debug("PlayOnlineVideo url = " + mPlayerStartParams.vUrl + " productInfo  = " + (mPlayerStartParams.voPrice == null ? "null" : mPlayerStartParams.voPrice.ToString()));
            BoxLog.debug("PlayOnlineVideo requstError rtn = " + rtn + " errMsg = " + errMsg + " responseStr = " + (albumJson != null ? albumJson.ToString() : "null"));
            if(rtn != 0)
            {
                mPlayerStartParams.onPlayerCallback(101);
                return;
            }

            
            if(albumJson == null)
            {
                mPlayerStartParams.onPlayerCallback(101);
                return;
            }
            if(albumJson.rtn != 0)
            {
                int callBackRtn = albumJson.rtn;

                if(albumJson.isLoginStateUnavailable())
                {
                    callBackRtn = -609;
                }
                else if(albumJson.isPaying())
                {
                    callBackRtn = -608;
                }
                else if(albumJson.isNotPay())
                {
                    BoxLog.debug("isNotPay");
                    callBackRtn = -608;
                }
                mPlayerStartParams.onPlayerCallback(callBackRtn);
                return;
            }


            mPlayerStartParams.glsbAlbumData = albumJson.getItemList();
            if (mMediaPlayer != null && !mIsPrevPlaying) {
                playOnlineVideo (mPlayerStartParams);

                mIsPrevPlaying = true;
                BoxLog.debug ("playOnlineVideo  ");
            }
            BoxLog.debug("PlayerStartParams  "+mPlayerStartParams.ToString());

        });
    }

	/// <summary>
	/// Loads any saved play record for the album (used later to resume position and resolution),
	/// builds the screen object for the start mode, and attaches and wires a MediaPlayer on this
	/// object.
	/// </summary>
	private void initScene() {
        BoxLog.debug("mPlayerStartParams.albumId = " + mPlayerStartParams.albumId);
        mPlayRecord = NativeInterfaceHelper.getInstance().getPlayRecord(mPlayerStartParams.albumId);

		// Panorama sphere for 2D panorama or any mode whose value lies between the panorama
		// left-right and bottom-top constants inclusive; every other mode uses the cinema screen.
		if (mPlayerStartParams.mode == PlayerStartParams.TEXTURE_MODE_PANORAMA_2D 
			|| (mPlayerStartParams.mode >= PlayerStartParams.TEXTURE_MODE_PANORAMA_LEFT_RIGHT && mPlayerStartParams.mode <= PlayerStartParams.TEXTURE_MODE_PANORAMA_BOTTOM_TOP)) {
            mMediaPlayerGameObject = Instantiate(Resources.Load("Prefabs/PanoramaScreen")) as GameObject;
            mMediaPlayerGameObject.transform.parent = mParentObj.transform;
            mMediaPlayerController = mMediaPlayerGameObject.GetComponent<MediaPlayerController>();
            mMediaPlayerController.setIPlayerInterface(this);
            mMeidaPlayerSurface = mMediaPlayerGameObject.GetComponentInChildren<MediaPlayerSurface> ();
            if (mPlayerStartParams.mode == PlayerStartParams.TEXTURE_MODE_PANORAMA_LEFT_RIGHT) {   //全景球体左右结构
                mMeidaPlayerSurface.setTextureMode (MediaPlayerSurface.TextureMode.TextureModeLeftRight);
            } else if (mPlayerStartParams.mode == PlayerStartParams.TEXTURE_MODE_PANORAMA_RIGHT_LEFT) {  //全景球体右左结构
                mMeidaPlayerSurface.setTextureMode (MediaPlayerSurface.TextureMode.TextureModeRightLeft);
            } else if (mPlayerStartParams.mode == PlayerStartParams.TEXTURE_MODE_PANORAMA_TOP_BOTTOM) {  //全景球体上下结构
                mMeidaPlayerSurface.setTextureMode (MediaPlayerSurface.TextureMode.TextureModeTopBottom);
            } else if (mPlayerStartParams.mode == PlayerStartParams.TEXTURE_MODE_PANORAMA_BOTTOM_TOP) {  //全景球体下上结构
                mMeidaPlayerSurface.setTextureMode (MediaPlayerSurface.TextureMode.TextureModeBottomTop);
            } else {
                // A panorama mode without its own stereo layout, such as 2D panorama, uses the
                // texture as is.
                mMeidaPlayerSurface.setTextureMode (MediaPlayerSurface.TextureMode.TextureModeOrigin);
            }
		} else {
			mMediaPlayerGameObject = Instantiate(Resources.Load("Prefabs/Cinema")) as GameObject;
			mMediaPlayerGameObject.transform.parent = mParentObj.transform;
			mMediaPlayerController = mMediaPlayerGameObject.GetComponent<MediaPlayerController>();
			mMediaPlayerController.setIPlayerInterface(this);
			mMeidaPlayerSurface = mMediaPlayerGameObject.GetComponentInChildren<MediaPlayerSurface> ();
			if (mPlayerStartParams.mode == PlayerStartParams.TEXTURE_MODE_LEFT_RIGHT) { //场景画面左右结构
				mMeidaPlayerSurface.setTextureMode (MediaPlayerSurface.TextureMode.TextureModeLeftRight);
			} else if (mPlayerStartParams.mode == PlayerStartParams.TEXTURE_MODE_RIGHT_LEFT) {  //场景画面右左结构
				mMeidaPlayerSurface.setTextureMode (MediaPlayerSurface.TextureMode.TextureModeRightLeft);
			} else if (mPlayerStartParams.mode == PlayerStartParams.TEXTURE_MODE_TOP_BOTTOM) {  //场景画面上下结构
				mMeidaPlayerSurface.setTextureMode (MediaPlayerSurface.TextureMode.TextureModeTopBottom);
			} else if (mPlayerStartParams.mode == PlayerStartParams.TEXTURE_MODE_BOTTOM_TOP) {  //场景画面下上结构
				mMeidaPlayerSurface.setTextureMode (MediaPlayerSurface.TextureMode.TextureModeBottomTop);
			} else {
				// Cinema modes that are not one of the four stereo layouts show the texture as is.
				mMeidaPlayerSurface.setTextureMode (MediaPlayerSurface.TextureMode.TextureModeOrigin);
			}
		}
		// Hands the new screen object to the scene loader before the player is attached.
		SceneLoader.Instance.changePlayerScene (mMediaPlayerGameObject,false);
        gameObject.AddComponent<MediaPlayer>();
        mMediaPlayer = gameObject.GetComponent<MediaPlayer>();
        BoxLog.debug("mMeidaPlayerSurface  " + mMeidaPlayerSurface);

        // Listeners are registered here, before any setupPlayer call, so that prepare, error, info
        // and completion events reach this class.
        mMediaPlayer.setOnPreparedListener(new MediaPlayer.OnPreparedListener(onPrepared));
        mMediaPlayer.setOnErrorListener(new MediaPlayer.OnErrorListener(onError));
        mMediaPlayer.setOnInfoListener(new MediaPlayer.OnInfoListener(onInfo));
        mMediaPlayer.setOnBufferingUpdateListener(new MediaPlayer.OnBufferingUpdateListener(onBuffer));
        mMediaPlayer.setOnCompletionListener(new MediaPlayer.OnCompletionListener(onCompletion));
        mMediaPlayer.setOnVideoSizeChangedListener(new MediaPlayer.OnVideoSizeChangedListener(onVideoSizeChanged));
        mMediaPlayer.setOnSeekCompleteListener(new MediaPlayer.OnSeekCompleteListener(onSeekComplete));
        mMediaPlayer.setOnVideoTextureAvailableListener(new MediaPlayer.OnVideoTextureAvailableListener(onVideoTextureAvailable));

    }

    private void Update()
    {
        
    }
    /// <summary>
    /// Runs when prepareAsync finishes: clears the timeout toast, seeks to the resume position,
    /// starts playback and the progress timer, and reports the duration to the controller.
    /// </summary>
    public void onPrepared(MediaPlayer paramMediaPlayer)
    {
        BoxLog.debug("onPrepared");
        BoxLog.debug("onPrepared mCurrentPosition = " + mCurrentPosition);
        CancelInvoke("showTimeOut");
        if (toastObj != null)
        {
            Destroy(toastObj);
        }
        // A resume point in the last 5 seconds restarts from the beginning; with duration 600000
        // ms, a position of 597000 is at least 595000, so playback starts at 0.
        if (mCurrentPosition >= mMediaPlayer.getDuration()-5000)
        {
            mCurrentPosition = 0;
        }
        if (mCurrentPosition != 0)
        {
            mMediaPlayer.seekTo(mCurrentPosition);
        }
        startPlay();
        mMovieDuration = mMediaPlayer.getDuration();
        if (mMovieDuration == 0)
        {
            mMovieDuration = 1;
        }
        mMediaPlayerController.setDuration(getTimeString(mMovieDuration));
        BoxLog.debug("LoopMode = " + NativeInterfaceHelper.getInstance().GetLoopModel());
        // In loop mode the player itself repeats, and onCompletion then only resets the position.
        if (NativeInterfaceHelper.getInstance().GetLoopModel())
        {
            mMediaPlayer.setLooping (true);
        }
        BoxLog.debug("duration : " + mMovieDuration + " duration String : " + getTimeString(mMovieDuration));
        mIsPrepared = true;
    }

    public void onVideoSizeChanged(MediaPlayer paramMediaPlayer, int width, int height)
    {
        
    }

    public void onVideoTextureAvailable(MediaPlayer paramMediaPlayer,Texture videoTexture)
    {
    }
    /// <summary>
    /// Called once a second by the timer from startPlay; it only reads the position while playing
    /// and not dragging, buffering or seeking. For example, 30000 ms of 120000 gives a slider value
    /// of 0.25.
    /// </summary>
    private void updatePosition()
    {
        if (mMediaPlayer != null && !mIsSlowMoveing)
        {
            if (mMediaPlayer.isPlaying())
            {
                if (!mIsBuffering && !mIsSeeking)
                {
                    mCurrentPosition = mMediaPlayer.getCurrentPosition();
                    float sliderPos = mCurrentPosition * 1.0f / mMovieDuration;
                    BoxLog.debug("mCurrentPosition : " + mCurrentPosition + " mCurrentPosition String : " + getTimeString(mCurrentPosition));
                    mMediaPlayerController.setCurrentPosition(getTimeString(mCurrentPosition));
                    mMediaPlayerController.setSliderValue(sliderPos);
                    mTimerCount++;
                    // Saves the play record about once a minute of uninterrupted playback.
                    if (mTimerCount > 60)
                    {
                        savePlayReocord();
                        mTimerCount = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Invoked 8 seconds after setPlayerStartParams unless prepare happened first; the toast object
    /// is kept so it can be destroyed later.
    /// </summary>
    private void showTimeOut()
    {
        string str = LanguageTool.Instance.GetValue("player_network_slow_error");
        toastObj = Toast.showToast(str, 5, false);
    }
    /// <summary>
    /// Stores the current position, duration, resolution, texture mode and subtitles as a
    /// PlayRecord through insertOrReplaceHistory. Subtitles are serialized to JSON with Newtonsoft,
    /// or left null when there are none.
    /// </summary>
    private void savePlayReocord()
    {
        string posterPath = NativeInterfaceHelper.getInstance().getPosterImage(mPlayerStartParams.videoId);
		BoxLog.debug ("mCurrentPosition = "+mCurrentPosition +" mDefintionType = "+mDefintionType);
		string subtitleArrsStr = mPlayerStartParams.subtitleArrs != null ? JsonConvert.SerializeObject (mPlayerStartParams.subtitleArrs) : null; 
        PlayRecord playReocrd = new PlayRecord(mPlayerStartParams.albumId, ""+NativeInterfaceHelper.getInstance().getUserId(), mPlayerStartParams.videoId, DateTimeExtensions.currentTimeMillis(),
            mMovieDuration, mPlayerStartParams.isLocal ? PlayerStartParams.LOCAL_PLAY_MODE : PlayerStartParams.ONLINE_PLAY_MODE, mPlayerStartParams.vName, posterPath, mCurrentPosition,mPlayerStartParams.mode,
			subtitleArrsStr, 0,mDefintionType);
		BoxLog.debug ("before savePlayReocord");
        NativeInterfaceHelper.getInstance().insertOrReplaceHistory(playReocrd);
        BoxLog.debug("savePlayReocord = " + playReocrd);
    }

   

    /// <summary>
    /// Creates a media server using its cache path; it is created lazily for .rmf files and again
    /// on each online URL resolution.
    /// </summary>
    private void setupMediaServer()
    {
        mMediaServer = new MediaServer();
        mMediaServer.InitMediaServer(MediaServer.getMediaServerCachePath());
    }
    /// <summary>
    /// Pauses when the app loses focus and resumes on regaining it only if the video was playing at
    /// that moment.
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
       
        if (mMediaPlayer != null)
        {
            if (isFocus)
            {
                if (mIsPrevPlaying && !mMediaPlayer.isPlaying())
                {
                    mMediaPlayer.start();
                }
            }
            else
            {
                // Overwrites mIsPrevPlaying with the playing state at focus loss, which the
                // focus-gain branch reads.
                mIsPrevPlaying = mMediaPlayer.isPlaying();
                if (mMediaPlayer.isPlaying())
                {
                    mMediaPlayer.pause();
                }
            }
        }
    }
    /// <summary>
    /// Reports PLAYER_GOBACK when this component is destroyed; it reads mPlayerStartParams, so
    /// setPlayerStartParams must have run.
    /// </summary>
    private void OnDestroy()
    {
        if (mPlayerStartParams.onPlayerCallback != null)
        {
			mPlayerStartParams.onPlayerCallback (PLAYER_GOBACK);
		}
        BoxLog.debug("OnDestroy");
    }

    /// <summary>
    /// Only an UNKNOWN_ERROR with extra 0 is acted on. Local playback shows a file error and
    /// completes at once; online playback reloads the same URL up to four times (counts 1 to 4),
    /// and the fifth consecutive error gives up. Returns true for every error.
    /// </summary>
    public bool onError(MediaPlayer paramMediaPlayer, int what, int extra)
    {
        BoxLog.debug("onError: what = " + what+ "extra = "+extra);
        if (mPlayerStartParams.isLocal)
        {
            if (what == PlayerContants.UNKNOWN_ERROR && extra == 0)
            {
                string str = LanguageTool.Instance.GetValue("player_file_error");
                Toast.showToast(str, 2, false);
                mMediaPlayerController.onComplete();
            }
        }
        else
        {
            if (what == PlayerContants.UNKNOWN_ERROR && extra == 0)
            {
                mErrorCount++;
                if (mErrorCount < 5)
                {
                    changePlayableSource(mCurrentSourceUrl);
                }
                else
                {
                    string str = LanguageTool.Instance.GetValue("player_file_error");
                    Toast.showToast(str, 2, false);
                    mMediaPlayerController.onComplete();
                }
            }         
        }
        
        return true;
    }

    /// <summary>
    /// Handles buffering start and end for online playback by pausing and resuming the player and
    /// toggling the UI, and binds the video texture to the surface once it is available. Always
    /// returns true.
    /// </summary>
    public  bool onInfo(MediaPlayer paramMediaPlayer, int what, int extra)
    {
        BoxLog.debug("onInfo what = " + what+ "extra = "+extra);
        switch (what)
        {
            case MediaPlayer.MEDIA_INFO_VIDEO_RENDERING_START:
                {
                    BoxLog.debug("开始播放");
                    break;
                }
            case MediaPlayer.MEDIA_INFO_BUFFERING_START:
                {
                    if (mPlayerStartParams.isLocal)
                    {
                        return true;
                    }
                    mIsBuffering = true;
                    BoxLog.debug("进入缓冲");
                    mMediaPlayerController.setBufferingVisible(true);
                    mMediaPlayerController.setUIEnable(false);
                    mMediaPlayer.pause();
                    mMediaPlayerController.setBufferingProgress("正在缓冲");
                    break;
                }
            case MediaPlayer.MEDIA_INFO_BUFFERING_END:
                {
                    if (mPlayerStartParams.isLocal)
                    {
                        return true;
                    }
                    mIsBuffering = false;
                    BoxLog.debug("退出缓冲");
                    mMediaPlayerController.setBufferingVisible(false);
                    mMediaPlayerController.setUIEnable(true);
                    mMediaPlayer.start();
                    break;
                }
            case MediaPlayer.MEDIA_INFO_TEXTURE_VAILABLE:
                {
                    // The texture-available event is where the UI is re-enabled after both first
                    // load and a resolution change.
                    mMediaPlayerController.setUIEnable(true);
                    if (mIsChangeSolution)
                    {
                        mMediaPlayerController.onSetSolutionModeDone(true);
                    }
                    else
                    {
                        mMediaPlayerController.setLoadingVisible(false); 
                    }
                    mMediaPlayerController.setPlayerState();
                    if (mMeidaPlayerSurface != null)
                    {
                        mMeidaPlayerSurface.setCurrentTexture(mMediaPlayer.getVideoTexture());
                    }
                    break;
                }
        }
        return true;
    }

    public void onBuffer(MediaPlayer paramMediaPlayer,int what)
    {
        BoxLog.debug("onBuffer what = " + what);
    }

    /// <summary>
    /// In loop mode the position goes back to 0. Otherwise the position is set to the duration, so
    /// a record saved on stop holds the end, and onPrepared restarts from 0 the next time because
    /// that is within the last 5 seconds.
    /// </summary>
    public void onCompletion(MediaPlayer mediaPlayer)
    {

        if(NativeInterfaceHelper.getInstance().GetLoopModel())
        {
            mCurrentPosition = 0;
        }
        else
        {
            mCurrentPosition = mMovieDuration;
            mMediaPlayerController.onComplete();
        }

    }

    /// <summary>
    /// Off Android, draws a "com" button that triggers the completion path by hand.
    /// </summary>
    private void OnGUI()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return;
        }
        if (GUILayout.Button("com"))
        {
            onCompletion(null);

        }
    }

    /// <summary>
    /// Clears the seeking flag so updatePosition resumes reading positions.
    /// </summary>
    public void onSeekComplete(MediaPlayer mediaPlayer)
    {
        mIsSeeking = false;
    }

    /// <summary>
    /// Resets the tick and error counters and starts the one-second updatePosition timer after a
    /// one-second delay; it runs after every prepare, including after changePlayableSource, which
    /// cancels the previous timer first.
    /// </summary>
    public void startPlay()
    {
        mTimerCount = 0;
        mErrorCount = 0;
        InvokeRepeating("updatePosition", 1, 1);
        if (mMediaPlayer != null)
        {
            mMediaPlayer.start();
        }
    }

    /// <summary>
    /// Stops the timer, saves the record if the video had been prepared (otherwise only clears the
    /// timeout toast), then stops and releases the player. The player field becomes null, so later
    /// calls to the null-checked methods do nothing.
    /// </summary>
    public void stopPlay()
    {
        BoxLog.debug("stopPlay");
        CancelInvoke("updatePosition");
        if (mIsPrepared)
        {
            savePlayReocord();
        } else
        {
            CancelInvoke("showTimeOut");
            if (toastObj != null)
            {
                DestroyImmediate(toastObj);
            }
        }
        if (mMediaPlayer != null)
        {
            mMediaPlayer.stop();
            mMediaPlayer.release();
            mMediaPlayer = null;
        }

    }

    /// <summary>
    /// Does nothing when there is no player; otherwise it sets the source with no headers and
    /// starts an asynchronous prepare that ends in onPrepared or onError.
    /// </summary>
    public void setupPlayer(string url)
    {
        if (mMediaPlayer != null)
        {
            mMediaPlayer.setDataSource(url, new Dictionary<string, string>());
            mMediaPlayer.prepareAsync();
        }
    }

    /// <summary>
    /// 播放本地视频
    /// </summary>
    /// <param name="startParams"></param>
    public void playLocalVideo(PlayerStartParams startParams)
    {
        // Files ending exactly in ".rmf" are played through the media server, and any other name
        // uses albumId directly as the player's source.
        BoxLog.debug("startParams " + startParams);

        if (startParams.vName.EndsWith (".rmf")) {   //如果是rmf文件就使用server的播放功能
            // Blocks the calling thread for 1.2 seconds before the media server is used.
            System.Threading.Thread.Sleep (1200);
            if (mMediaServer == null) {
                setupMediaServer ();
            }
            // The true argument marks a local source; albumId is passed as the path.
            string vodUrl = mMediaServer.getVodPlayURL (true, startParams.albumId, null, 0);

            BoxLog.debug ("vodUrl = " + vodUrl);
            setupPlayer (vodUrl);
        } else {
            BoxLog.debug ("not rmf");
            setupPlayer (startParams.albumId);   //如果是普通格式视频文件则直接播放
        }
        if (mPlayRecord != null)
        {
            // The saved position is applied when onPrepared runs.
            mCurrentPosition = mPlayRecord.getPlayPos();
        }
    }

  
    /// <summary>
    /// 播放在线视频
    /// </summary>
    /// <param name="startParams"></param>
    public void playOnlineVideo(PlayerStartParams startParams)
    {
        // A new UrlsManager fills mRealPlayUrlInfo; only its completion callback continues
        // playback, in afterTransformPlayableUrl.
        mUrlsManager = new UrlsManager();
        mUrlsManager.transformPlayableUrl(startParams.glsbAlbumData, mRealPlayUrlInfo,delegate
        {
            BoxLog.debug("Avaliable callback");
            
        }
        , delegate
        {
            BoxLog.debug("Complete callback");
            afterTransformPlayableUrl();
        });
        
    }

	/// <summary>
	/// Picks the resolution and resume position once URLs are resolved, then prepares the player
	/// through a fresh media server; it stops early if the user has already gone back.
	/// </summary>
	private void afterTransformPlayableUrl() {
        if (mIsBack)
        {
            return;
        }

        setupMediaServer();

		string startUrl = null;  
        // Without a saved record, the global play-model preference decides: 720P first if it is
        // 720, otherwise 1080P first, each falling back to the other. If neither exists,
        // mCurrentSourceUrl is left unchanged, and playback starts at 0.
        if (mPlayRecord == null)
        {
            BoxLog.debug("mPlayRecord == null NativeInterfaceHelper.getInstance ().GetPlayModel () = " + NativeInterfaceHelper.getInstance().GetPlayModel());
            if (NativeInterfaceHelper.getInstance().GetPlayModel () == PlayerContants.NORMAL_VOD_720_URL)
            {
                if (mRealPlayUrlInfo.getCurrent720P () != null)
                {
                    mDefintionType = PlayerContants.NORMAL_VOD_720_URL;
                    mCurrentSourceUrl = mRealPlayUrlInfo.getCurrent720P();
                }
                else if (mRealPlayUrlInfo.getCurrent1080P() != null)
                {
                    mDefintionType = PlayerContants.HIGH_VOD_1080_URL;
                    mCurrentSourceUrl = mRealPlayUrlInfo.getCurrent1080P();
                }
                else
                {
                    //do nothing
                }
            }
            else
            {
                if (mRealPlayUrlInfo.getCurrent1080P () != null)
                {
                    mDefintionType = PlayerContants.HIGH_VOD_1080_URL;
                    mCurrentSourceUrl = mRealPlayUrlInfo.getCurrent1080P();
                }
                else if (mRealPlayUrlInfo.getCurrent720P() != null)
                {

                    mDefintionType = PlayerContants.NORMAL_VOD_720_URL;
                    mCurrentSourceUrl = mRealPlayUrlInfo.getCurrent720P();
                }
                else
                {
                    //do nothing
                }
            }
            mCurrentPosition = 0;
        }
        else
        {
            BoxLog.debug("mPlayRecord != null   mPlayRecord.getPlayResolution() = " + mPlayRecord.getPlayResolution() + string.Empty);
            // With a record, 720P is used if the record says 720 and 720P exists, or if there is
            // no 1080P at all. For example, a 1080 record with only 720P available fails the first
            // test but passes the second, so 720P is chosen.
            if ((mPlayRecord.getPlayResolution () == PlayerContants.NORMAL_VOD_720_URL && mRealPlayUrlInfo.getCurrent720P () != null) || mRealPlayUrlInfo.getCurrent1080P () == null)
            {
                mDefintionType = PlayerContants.NORMAL_VOD_720_URL;
                mCurrentSourceUrl = mRealPlayUrlInfo.getCurrent720P();
            }
            else
            {
                mDefintionType = PlayerContants.HIGH_VOD_1080_URL;
                mCurrentSourceUrl = mRealPlayUrlInfo.getCurrent1080P();
            }
            mCurrentPosition = mPlayRecord.getPlayPos();
            BoxLog.debug("mPlayRecord ->mCurrentPosition = " + mCurrentPosition);
        }
        // Checked again because the user may have gone back while the choice above was being made.
        if (mIsBack)
        {
            return;
        }
        // The false argument marks an online source; the player reads the URL returned by the
        // media server.
        startUrl = mMediaServer.getVodPlayURL(false, mCurrentSourceUrl, null, 0);
        setupPlayer(startUrl);
        BoxLog.debug("mDefintionType = "+mDefintionType + "mCurrentSourceUrl = "+mCurrentSourceUrl + "has720P "+ mRealPlayUrlInfo.has720Redition () + "has1080P "+ mRealPlayUrlInfo.has1080Redition ());
    }

    /// <summary>
    /// Direct pause and resume from controller buttons; both do nothing after stopPlay has cleared
    /// the player.
    /// </summary>
    public void onActionedPause()
    {
        BoxLog.debug("onActionedPause   " + (mMediaPlayer != null));
        if (mMediaPlayer != null)
        {
            mMediaPlayer.pause();
        }
    }

    public void onActionedPlay()
    {
        BoxLog.debug("onActionedPlay   " + (mMediaPlayer != null));
        if (mMediaPlayer != null)
        {
            mMediaPlayer.start();
        }
    }

    /// <summary>
    /// Stops and saves first, then marks the manager as gone back and cancels pending album and
    /// order requests, URL resolution and the media server, so no late callback restarts playback.
    /// </summary>
    public void onActionedGoBack()
    {
        BoxLog.debug("onActionedGoBack   " + (mMediaPlayer != null));
        stopPlay();
        mIsBack = true;

        if(mCommonCmsDataID != DataSourceProxy.INVALID_TASK_ID)
        {
            DataSourceProxy.ShareInstance().cancelTask(mCommonCmsDataID);
        }
        if(mMoviePayOrderID != DataSourceProxy.INVALID_TASK_ID)
        {
            DataSourceProxy.ShareInstance().cancelTask(mMoviePayOrderID);
        }
        if (mUrlsManager != null)
		{
			mUrlsManager.cancelAll();
		}
		if (mMediaServer != null)
		{
			mMediaServer.UninitMediaServer ();
            this.mMediaServer = null;
		}
        
    }

    /// <summary>
    /// This getter and the three below return 0 when there is no player, for example after
    /// stopPlay.
    /// </summary>
    public int onGetDuration()
    {
        if (mMediaPlayer != null)
        {
            return mMediaPlayer.getDuration();
        }
        return 0;
    }

    public int onGetCurrentPosition()
    {
        if (mMediaPlayer != null)
        {
            return mMediaPlayer.getCurrentPosition();
        }
        return 0;
    }

    public int onGetVideoWidth()
    {
        if (mMediaPlayer != null)
        {
            return mMediaPlayer.getVideoWidth();
        }
        return 0;
    }

    public int onGetVideoHeight()
    {
        if (mMediaPlayer != null)
        {
            return mMediaPlayer.getVideoHeight();
        }
        return 0;
    }

    /// <summary>
    /// Returns the video name from the start params.
    /// </summary>
    public string onGetDisplayName()
    {
        return mPlayerStartParams.vName;
    }

    /// <summary>
    /// Seeks to a fraction of the duration, for example 0.5 of 120000 ms seeks to 60000 ms. It is
    /// ignored within 1500 ms of the last seek, while buffering, and while the slider drag flag is
    /// set, so onActionedSlowMoveUp must come before it.
    /// </summary>
    public void onSeekTo(float progress)
    {
        if (Math.Abs(lastSeekTime - DateTimeExtensions.currentTimeMillis()) < 1500)
        {
            return;
        }
        if (mIsSlowMoveing || mIsBuffering)
        {
            return;
        }
        if (mMediaPlayer != null)
        {
            BoxLog.debug("onSeekTo = " + (long)(progress * mMovieDuration));
            mMediaPlayer.seekTo((long)(progress * mMovieDuration));
            mIsSeeking = true;
            lastSeekTime = DateTimeExtensions.currentTimeMillis();
        }
    }


    /// <summary>
    /// Switches resolution only after the first prepare; 720 selects the 720P URL and any other
    /// mode selects 1080P. It returns without switching when the chosen resolution has no URL.
    /// </summary>
    public void onSetSolutionMode(int mode)
    {
        BoxLog.debug("onSetSolutionMode mMediaPlayer=  "+mMediaPlayer + " mode="+mode);
        if (mMediaPlayer != null&& mIsPrepared)
        {
            if (mode == PlayerContants.NORMAL_VOD_720_URL)
            {
                mCurrentSourceUrl = mRealPlayUrlInfo.getCurrent720P();
                if (mCurrentSourceUrl != null)
                {
                    BoxLog.debug("solution to 720P");
                    mDefintionType = PlayerContants.NORMAL_VOD_720_URL;
                    changePlayableSource(mCurrentSourceUrl);
                }
                else
                {
                    return;
                }
            }
            else
            {
                mCurrentSourceUrl = mRealPlayUrlInfo.getCurrent1080P();
                if (mCurrentSourceUrl != null)
                {
                    mDefintionType = PlayerContants.HIGH_VOD_1080_URL;
                    BoxLog.debug("solution to 1080P");
                    changePlayableSource(mCurrentSourceUrl);
                }
                else
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Reloads the player with another URL through the media server, and does nothing when no media
    /// server exists, for example after going back. After the new prepare, onPrepared seeks to
    /// mCurrentPosition, so playback resumes near where it was.
    /// </summary>
    public void changePlayableSource(String url)
    {
        if (mMediaServer == null)
        {
            return;
        }
        mMediaPlayer.stop();
        mMediaPlayer.reset();
        mMediaPlayerController.setUIEnable(false);
        // Makes the next texture-available event report a finished resolution change instead of a
        // first load.
        mIsChangeSolution = true;
        CancelInvoke("updatePosition");
        BoxLog.debug("changePlayableSource url = "+url );
        BoxLog.debug("  mMediaServer="+mMediaServer);
		String startUrl = mMediaServer.getVodPlayURL(false, url, null, 0);
		mMediaPlayer.setDataSource(startUrl, new Dictionary<string, string>());
		mMediaPlayer.prepareAsync ();
    }

    /// <summary>
    /// Changes the texture layout on the current surface, if one exists.
    /// </summary>
    public void onSetTextureMode(MediaPlayerSurface.TextureMode mode)
    {
        if (mMeidaPlayerSurface != null)
        {
            mMeidaPlayerSurface.setTextureMode(mode);
        }
    }

    /// <summary>
    /// Turns both rotation and position tracking of the GVR head on or off together.
    /// </summary>
    public void onSetGyroScopeState(bool isOn)
    {
        GvrViewer.Controller.Head.trackRotation = isOn;
        GvrViewer.Controller.Head.trackPosition = isOn;
    }

    /// <summary>
    /// Steps back or forward by MOVIE_FLIP_STEP_DURATION, clamped to 0..duration. It is ignored
    /// within 1000 ms of the last seek and while seeking or buffering, and it updates the time text
    /// and slider at once instead of waiting for updatePosition.
    /// </summary>
    public void onFlip(bool forward)
    {
        long curtTime = DateTimeExtensions.currentTimeMillis();
        if (Math.Abs(lastSeekTime - curtTime) < 1000)
        {
            return;
        }
        if (mMediaPlayer != null&&!onGetIsSeeking())
        {
            if (forward)
            {
                mCurrentPosition += PlayerContants.MOVIE_FLIP_STEP_DURATION;
                if (mCurrentPosition > mMovieDuration)
                {
                    mCurrentPosition = mMovieDuration;
                }
            }
            else
            {
                mCurrentPosition -= PlayerContants.MOVIE_FLIP_STEP_DURATION;
                if (mCurrentPosition < 0)
                {
                    mCurrentPosition = 0;
                }
            }
            BoxLog.debug("onFlip seekTo  " + mCurrentPosition);
            mMediaPlayer.seekTo(mCurrentPosition);
            mMediaPlayerController.setCurrentPosition(getTimeString(mCurrentPosition));
            float sliderPos = mCurrentPosition * 1.0f / mMovieDuration;
            mMediaPlayerController.setSliderValue(sliderPos);
            lastSeekTime = DateTimeExtensions.currentTimeMillis();
            mIsSeeking = true;
        }

    }

    /// <summary>
    /// Formats milliseconds as hh:mm:ss; 3725000 ms gives 3725 s, then seconds 5, minutes 62 % 60 =
    /// 2 and hours 1, giving "01:02:05". The hour field is also taken modulo 60.
    /// </summary>
    public string getTimeString(int time)
    {
        string timeString = string.Empty;
        int[] times = new int[3];
        int timeBox = 60;
        time = time / 1000;//除以1000转换为秒
        int index = 0;
        do
        {
            times[index] = time % timeBox;
            time /= timeBox;
            index++;
        }
        while (index < 3);

        timeString = string.Format("{0:d2}:{1:d2}:{2:d2}", times[2], times[1], times[0]);
        return timeString;
    }


    /// <summary>
    /// Returns the resolution recorded by the last URL choice or switch.
    /// </summary>
    public int onGetCurrentSolutionMode()
    {
        BoxLog.debug("onGetCurrentSolutionMode = " + mDefintionType);
        return mDefintionType;
    }

    /// <summary>
    /// Reports whether URL resolution found a 720P URL; the 1080P check below works the same way.
    /// </summary>
    public bool onGet720SolutionModeAvailable()
    {
        if (mRealPlayUrlInfo != null)
        {
            return mRealPlayUrlInfo.has720Redition();
        }
        return false;
    }

    public bool onGet1080SolutionModeAvailable()
    {
        if (mRealPlayUrlInfo != null)
        {
            return mRealPlayUrlInfo.has1080Redition();
        }
        return false;
    }

    /// <summary>
    /// Builds one text block from the exception's stack trace, data, message, target, source, help
    /// link and inner exception for logging.
    /// </summary>
    public static string getExPrint(Exception e)
    {
        string ret = "StackTrace = "+e.StackTrace +"\n"+
        "Data = "+e.Data +"\n"+
        "Message = "+e.Message +"\n"+
        "TargetSite = " +e.TargetSite+"\n"+"Source = "+e.Source +"\n"+
        "HelpLink = " + e.HelpLink + "\n"+"InnerException = "+e.InnerException;
        return ret;
    }

    /// <summary>
    /// Returns false when no start params were set.
    /// </summary>
    public bool onGetIsLocal()
    {
        if(mPlayerStartParams != null)
        {
            BoxLog.debug("mPlayerStartParams.isLocal = " + mPlayerStartParams.isLocal);
            return mPlayerStartParams.isLocal;
        }
        BoxLog.debug("mPlayerStartParams.== null ");
        return false;
    }

    /// <summary>
    /// Reports buffering as seeking as well, which is what keeps onFlip from stepping during
    /// buffering.
    /// </summary>
    public bool onGetIsSeeking()
    {
        BoxLog.debug("mIsSeeking = " + (mIsSeeking || mIsBuffering));
        return mIsSeeking || mIsBuffering;
    }

    public bool onGetIsPrepared()
    {
        BoxLog.debug("mIsPrepared = " + mIsPrepared);
        return mIsPrepared;
    }

    /// <summary>
    /// Drag preview: sets the position from the slider fraction and updates only the time text, for
    /// example 0.25 of 120000 ms shows "00:00:30". A value of 0 does not set the drag flag; the
    /// actual seek comes later through onSeekTo.
    /// </summary>
    public void onActionedSlowMove(float seekValue)
    {
        BoxLog.debug("onActionedSlowMove");
        if (seekValue != 0)
        {
            mIsSlowMoveing = true;
        }
        mCurrentPosition = (int)(seekValue * mMovieDuration);
        BoxLog.debug("onActionedSlowMove mCurrentPosition = " + mCurrentPosition);
        mMediaPlayerController.setCurrentPosition(getTimeString(mCurrentPosition));
    }

    public bool onGetIsBuffering()
    {
        return mIsBuffering;
    }

    /// <summary>
    /// Ends the drag so position updates and onSeekTo work again.
    /// </summary>
    public void onActionedSlowMoveUp()
    {
        mIsSlowMoveing = false;
    }


}
