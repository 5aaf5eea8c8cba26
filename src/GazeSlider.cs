/*
 * Connects a slider to gaze input. It registers with GazeInputModule in Start and forwards gaze
 * events on the thumb, fill or background to the parent MediaPlayerController. Clicking the thumb
 * turns drag mode on, and leaving the thumb while dragging turns it off and commits the value.
 * Clicking the bar sets the value directly.
 */
using UnityEngine;
using BriviVia;

public class GazeSlider : MonoBehaviour,IGazeCallback
{
	public GameObject thumbObj;
	public GameObject sliderBarBgObj;
	public GameObject sliderBarFillObj;

	void IGazeCallback.OnGazeItemExit (GameObject gazeItem)
	{
		// Commits only while drag mode is on; leaving the thumb without it does nothing.
		if(gazeItem == thumbObj && GazeInputModule.isNeedDrag)
		{
			GazeInputModule.setNeedDrag(false);
			GetComponentInParent<MediaPlayerController>().onSliderValueChange(this.gameObject,true);
		}
	}

	void IGazeCallback.OnGazeItemClick (GameObject gazeItem)
	{
		if(gazeItem == thumbObj)
		{
			GazeInputModule.setNeedDrag(true);
			GetComponentInParent<MediaPlayerController>().onSliderDrag(this.gameObject);
		}
		else if(gazeItem == sliderBarFillObj)
		{
			GetComponentInParent<MediaPlayerController>().onSliderValueChange(this.gameObject,false);
		}
		else if(gazeItem == sliderBarBgObj)
		{
			GetComponentInParent<MediaPlayerController>().onSliderValueChange(this.gameObject,false);
		}
	}

	void Start ()
	{
		if(thumbObj == null)
		{
			// When no thumb was assigned, the child at this path is used instead.
			thumbObj = transform.FindChild("Handle Slide Area/Handle").gameObject;
		}
		GazeInputModule.RegistOnGazeCallback(this);
	}

	void OnDestroy ()
	{
		// Unregisters so the module stops calling back into this destroyed slider.
		GazeInputModule.UnRegistOnGazeCallback(this);
	}

	void changeSliderValue ()
	{
		GetComponentInParent<MediaPlayerController> ().onSliderValueChange (this.gameObject,false);		
	}


	public void OnGazeItemStart (GameObject gazeItem)
	{
		if (gazeItem == thumbObj || gazeItem == sliderBarFillObj || gazeItem == sliderBarBgObj) {
			GetComponentInParent<MediaPlayerController> ().onSliderGazeStart (gameObject);
		}
	}
	
	public void OnGazeItemStay (GameObject gazeItem)
	{
	}

	public void OnGazeEnable (bool isEnable)
	{

	}

}
