/*
 * Base for the player UI controllers. It holds the playback, volume, brightness, seek, resolution,
 * gyroscope and UI-enabled state that the controllers share. Seek, resolution and gyroscope
 * changes are sent on to the player interface once one has been set. Most members are empty
 * virtual hooks that subclasses override.
 */
namespace BriviVia {
	using UnityEngine;
	public class MediaPlayerController : FocusGroup {
	    [Header("Commons")]
	    [HideInInspector]
	    public bool isPlaying = false;

	    /// <summary>
	    /// Starting volume; Player2DUIController divides it by 15 to set its slider.
	    /// </summary>
	    [HideInInspector]
	    public int volumeValue = 7;

	    /// <summary>
	    /// Starting brightness; subclasses divide it by 255 to set their sliders.
	    /// </summary>
	    [HideInInspector]
	    public int brightValue = 136;

	    [HideInInspector]
	    public float seekValue = 0;

	    /// <summary>
	    /// Holds one of the PlayerContants mode values and starts at the 720 mode.
	    /// </summary>
	    [HideInInspector]
	    public int CurrentSolutionMode = PlayerContants.NORMAL_VOD_720_URL;

	    [HideInInspector]
	    public bool isGyroScropeOn = true;

	    /// <summary>
	    /// Written only by setUIEnable; the gaze subclasses skip hide timers and menus while it is
	    /// false.
	    /// </summary>
	    [HideInInspector]
	    public bool isUIEnable;

	    /// <summary>
	    /// Null until setIPlayerInterface runs; until then the forwarding setters below only update
	    /// local fields.
	    /// </summary>
	    protected IPlayerInterface mIPlayerInterface;

	    /// <summary>
	    /// Returns null, so this group reports no focused item of its own.
	    /// </summary>
	    public override GameObject GetCurrentFocus() {
	        return null;
	    }

	    public override void OnFocusLost() {
	    }
	    public void setIPlayerInterface(IPlayerInterface playerInterface) {
	        this.mIPlayerInterface = playerInterface;
	    }

	    public override void OnFocusItemClick(GameObject focusItem) {
	    }

	    public virtual void goback() {

	    }

	    public virtual void playMovie() {
	    }

	    public virtual void pauseMovie() {
	    }

	    public virtual void setBright() {
	    }

	    public virtual void setVolunm() {
	    }

	    public virtual void setSeekTo(float progress) {
	        BoxLog.debug("................setSeekTo   " + progress);
	        // The value is stored before forwarding, so it is kept even when no interface has been
	        // set yet.
	        seekValue = progress;
	        if (mIPlayerInterface != null) {
	            mIPlayerInterface.onSeekTo(seekValue);
	        }
	    }

	    public void setSolutionMode(int mode) {
	        CurrentSolutionMode = mode;
	        if (mIPlayerInterface != null) {
	            mIPlayerInterface.onSetSolutionMode(CurrentSolutionMode);
	        }
	    }

	    public void setGyroScopeState(bool isOn) {
	        isGyroScropeOn = isOn;
	        if (mIPlayerInterface != null) {
	            mIPlayerInterface.onSetGyroScopeState(isOn);
	        }
	    }

	    public virtual void onSliderValueChange(GameObject slider, bool isExitDrag = false) {
	    }
	    public virtual void onSliderDrag(GameObject slider) {
	    }

	    public virtual void onSliderGazeStart(GameObject slider) {
	    }

	    public virtual void setLoadingVisible(bool isVisible) {
	    }

	    public virtual void setDuration(string duration) {

	    }

	    public virtual void setCurrentPosition(string pos) {

	    }
	    public virtual void setSliderValue(float progress) {

	    }

	    public virtual void setBufferingVisible(bool isVisible) {
	    }

	    public virtual void setBufferingProgress(string progress) {
	    }

	    public virtual void setUIEnable(bool enable) {
	        isUIEnable = enable;
	    }
	    public virtual void setMovieStart() {
	    }

	    public virtual void setMovieFinished() {
	    }

	    public virtual void setPlayerState() {
	    }

	    public virtual void onComplete() {

	    }

	    public virtual void onSetSolutionModeDone(bool success) {
	    }
	}
}
