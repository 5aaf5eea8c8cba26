/*
 * Provides the flat touch-screen player UI. A top bar holds the title, resolution dropdown,
 * gyroscope button and more button, and a bottom bar holds play/pause, the times and the progress
 * slider. A sliding panel holds the volume and brightness sliders. Bars slide with DOTween over
 * one second, and isMenuShow and isMoreShow change only when a slide finishes. Button and slider
 * callbacks update the shared base state and forward it through the base setters or the player
 * interface.
 */
namespace BriviVia {
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	public class Player2DUIController : MediaPlayerController {
	    [Header("Top bar")]
	    public GameObject topMenuObj;
	    public Button exitBtn;
	    public Text filmTxt;
	    public Dropdown modeDrop;
	    public Button gyroBtn;
	    public Button moreBtn;

	    [Header("Bottom bar")]
	    public GameObject bottomMenuObj;
	    public Button pauseBtn;
	    public Text startTimeTxt;
	    public Text lengthTimeTxt;
	    public Slider progressSlider;

	    [Header("More bar")]
	    public GameObject moreMenuObj;
	    public Slider volumeSlider;
	    public Slider brightSlider;

	    [Header("Sprite")]
	    public Sprite[] pause;
	    public Sprite[] play;
	    public Sprite[] gyro;

	    private bool isMenuShow = false;
	    private bool isMoreShow = false;

	    /// <summary>
	    /// The title is read only here, so setIPlayerInterface must run before Start for it to
	    /// appear; the bars slide away after 2 seconds.
	    /// </summary>
	    private void Start() {
	        if (mIPlayerInterface != null) {
	            filmTxt.text = mIPlayerInterface.onGetDisplayName();
	        }
	        moreMenuObj.SetActive(false);
	        Invoke("HideBar", 2);
	    }

	    private void Update() {
	        // Only the end of the first touch counts. isMenuShow changes only when a slide
	        // completes, so a tap during a slide sees the state from before it. While the bars are
	        // shown, each tap schedules another HideBar 3 seconds later.
	        if (Input.touchCount > 0) {
	            if (Input.GetTouch(0).phase == TouchPhase.Ended) {
	                if (isMenuShow) {
	                    Invoke("HideBar", 3);
	                } else {
	                    ShowBar();
	                }
	            }
	        }
	    }

	    private void ShowBar() {
	        topMenuObj.SetActive(true);
	        bottomMenuObj.SetActive(true);

	        // Slides the top bar to local y 150 and the bottom bar to y -150 over 1 second;
	        // isMenuShow turns true when the bottom slide completes.
	        topMenuObj.transform.DOLocalMoveY(150,  1);
	        bottomMenuObj.transform.DOLocalMoveY(-150, 1).OnComplete(() => {
	            isMenuShow = true;
	        });
	    }

	    private void HideBar() {
	        topMenuObj.transform.DOLocalMoveY(200, 1);
	        // The bars are deactivated only after the 1-second slide to 200 and -200 finishes.
	        bottomMenuObj.transform.DOLocalMoveY(-200 , 1).OnComplete(() => {
	            topMenuObj.SetActive(false);
	            bottomMenuObj.SetActive(false);
	            isMenuShow = false;
	        });
	    }

	    #region Onclick
	    public void ExitButtonOnClick () {
	        FocusManager.Singleton.OnKeyCodeUp(KeyCode.Escape);
	    }

	    public void ModeDropOnValueChange() {
	        // The dropdown index is used directly as the mode value, so the option order must
	        // match the PlayerContants mode numbers.
	        CurrentSolutionMode = modeDrop.value;
	        setSolutionMode(CurrentSolutionMode);
	    }

	    public void GyroButtonOnClick() {
	        isGyroScropeOn = isGyroScropeOn ? false : true;
	        // Sprite 0 marks the gyroscope as on and sprite 1 as off.
	        gyroBtn.GetComponent<Image>().sprite = gyro[isGyroScropeOn ? 0 : 1];
	        setGyroScopeState(isGyroScropeOn);
	    }

	    public void MoreButtonOnClick() {
	        if (isMoreShow) {
	            // Either slides the panel out to x 480 and deactivates it when done, or hides the
	            // bars and slides the panel in to x 240. isMoreShow flips only on completion, so a
	            // tap during the slide repeats the previous branch.
	            moreMenuObj.transform.DOLocalMoveX(480, 1).OnComplete(() => {
	                moreMenuObj.SetActive(false);
	                isMoreShow = false;
	            });
	        } else {
	            HideBar();
	            moreMenuObj.SetActive(true);
	            moreMenuObj.transform.DOLocalMoveX(240, 1).OnComplete(() => {
	                isMoreShow = true;
	            });
	        }
	    }

	    public void PauseButtonOnClick () {
	        if (isPlaying) {
	            pauseMovie();
	        } else {
	            playMovie();
	        }
	    }

	    /// <summary>
	    /// Setting progressSlider.value in code also raises the slider's change event, so if this
	    /// handler is wired to it, setSliderValue triggers a seek as well.
	    /// </summary>
	    public void ProgressSliderOnValueChange() {
	        setSeekTo(progressSlider.value);
	    }

	    public void VolumeSliderOnValueChange() {

	    }

	    public void BrightSliderOnValueChange() {

	    }

	    #endregion

	    public override void goback() {
	        // Only notifies the player; unlike the gaze controllers, it doesn't finish the scene
	        // itself.
	        if (mIPlayerInterface != null) {
	            mIPlayerInterface.onActionedGoBack();
	        }
	    }

	    public override void playMovie() {
	        isPlaying = true;
	        pauseBtn.GetComponent<Image>().sprite = pause[0];
	        // SpriteState is a struct, so it is copied, changed and assigned back; index 0 is the
	        // normal sprite and index 1 the pressed one.
	        SpriteState state = pauseBtn.spriteState;
	        state.pressedSprite = pause[1];
	        pauseBtn.spriteState = state;
	        if (mIPlayerInterface != null) {
	            mIPlayerInterface.onActionedPlay();
	        }
	    }

	   public override void pauseMovie() {
	        isPlaying = false;
	        pauseBtn.GetComponent<Image>().sprite = play[0];
	        SpriteState state = pauseBtn.spriteState;
	        state.pressedSprite = play[1];
	        pauseBtn.spriteState = state;
	        if (mIPlayerInterface != null) {
	            mIPlayerInterface.onActionedPause();
	        }
	    }

	    public override void setBright() {
	        // Divides by 255: the default brightValue of 136 gives about 0.53.
	        brightSlider.value = (float)brightValue / 255;
	    }

	    public override void setVolunm() {
	        // Divides by 15: the default volumeValue of 7 gives about 0.47.
	        volumeSlider.value = (float)volumeValue / 15;
	    }

	    public override void setDuration(string duration) {
	        lengthTimeTxt.text = duration;
	    }
	    public override void setCurrentPosition(string pos) {
	    }

	    public override void setSliderValue(float progress) {
	        seekValue = progress;
	        progressSlider.value = seekValue;
	    }
	}
}
