/*
 * Drives the gaze cursor's material. A "_Rate" float from 0 to 1 shows how far a gaze click has
 * filled, and "_MainTex" switches between a dot texture and a fill texture. RateAnimWithDelay
 * waits and then calls RateAnim, which starts a fill that Update advances each frame. When the
 * fill reaches 1 it restarts after a pause, using the again-time as its length. StopRateAnim and
 * RateOnDrag cancel pending invokes by method name, so those strings must match the method names.
 */
using UnityEngine;

public class GazeCursor : MonoBehaviour
{
	bool playing = false;
	float startTime = 0;
	public Texture2D dotTex;
	public Texture2D aniTex;
	/// <summary>
	/// Duration of the current fill; RateAnim switches it between the first-click time and the
	/// again time.
	/// </summary>
	float aniLength = GazeInputModule.DEFINE_DELAY_CLICK_TIME;

	void Update ()
	{
		if (playing) {
			
			// Lerp clamps its factor, so with aniLength 2 s, 1 s elapsed gives 0.5 and any time
			// past 2 s gives exactly 1.
			float rate = Mathf.Lerp (0.0f, 1, (Time.time - startTime) / aniLength);
			GetComponent<MeshRenderer> ().material.SetFloat ("_Rate", rate);
			if (rate >= 1) {
				playing = false;
				// Ends this fill and schedules a repeat after DEFINE_DELAY_CLICK_AGAIN_TIME, which
				// is also the repeat's length.
				this.Invoke ("rateAnimAgain", GazeInputModule.DEFINE_DELAY_CLICK_AGAIN_TIME);
			}
		}
	}

	void rateAnimAgain ()
	{
		RateAnim (true);
	}

	//拖动swipe时调用
	public void RateOnDrag ()
	{
		if (IsInvoking ("rateAnimAgain")) {
			CancelInvoke ("rateAnimAgain");
		}
		playing = false;
		// While dragging, the cursor shows the fill texture as full with no fill running.
		GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", aniTex);
		GetComponent<MeshRenderer> ().material.SetFloat ("_Rate", 1);
	}
	//延迟后开始动画
	public void RateAnimWithDelay ()
	{
		this.Invoke ("RateAnim", GazeInputModule.DEFINE_DELAY_START_TIME);
		// The dot shows at full until the delayed fill starts.
		GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", dotTex);
		GetComponent<MeshRenderer> ().material.SetFloat ("_Rate", 1);
	}

	public void RateAnim ()
	{
		RateAnim (false);
	}

	public void RateAnim (bool isAnimAgain = false)
	{
		playing = true;
		startTime = Time.time;
		GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", aniTex);
		GetComponent<MeshRenderer> ().material.SetFloat ("_Rate", 0);
		aniLength = isAnimAgain ? GazeInputModule.DEFINE_DELAY_CLICK_AGAIN_TIME : GazeInputModule.DEFINE_DELAY_CLICK_TIME;
	}

	public void setVisibleState ()
	{
		if (!playing) {

			GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", dotTex);
			// In gaze-only visibility mode the idle cursor is drawn empty; otherwise it is drawn
			// full.
			GetComponent<MeshRenderer> ().material.SetFloat ("_Rate", GazeInputModule.OnlyVisisbleWhenGaze ? 0 : 1);
		}
	}

	public void StopRateAnim ()
	{
		// Acts only while a fill is running or waiting to start or repeat.
		if (!playing && !IsInvoking ("RateAnim") && !IsInvoking ("rateAnimAgain"))
			return;
		if (IsInvoking ("RateAnim")) {
			CancelInvoke ("RateAnim");
		}
		playing = false;
		GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", dotTex);
		GetComponent<MeshRenderer> ().material.SetFloat ("_Rate", 1);

		if (IsInvoking ("rateAnimAgain")) {
			CancelInvoke ("rateAnimAgain");
		}

		// In gaze-only mode the full dot hides 5 s later, and each new stop restarts that timer.
		if (GazeInputModule.OnlyVisisbleWhenGaze) {
			if (IsInvoking ("hideGaze")) {
				CancelInvoke ("hideGaze");
			}
			Invoke ("hideGaze", 5.0f);
		}
	}

	void hideGaze ()
	{
		GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", dotTex);
		GetComponent<MeshRenderer> ().material.SetFloat ("_Rate", 0);
	}

	void OnDisable ()
	{
		GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", dotTex);
		GetComponent<MeshRenderer> ().material.SetFloat ("_Rate", 1);
		playing = false;
	}
}
