/*
 * Holds one parameterless callback, replaced on each set, and calls it from animation_event_post
 * only when one is set.
 */
using UnityEngine;
using DG.Tweening;

public class Gallery_Switch_Animation_Func : MonoBehaviour
{
	public delegate void ON_ANIMATION_SWITCH();

	public ON_ANIMATION_SWITCH onAnimationSwitchListener;

	public void setAnimationListener(ON_ANIMATION_SWITCH h)
	{
		onAnimationSwitchListener = h;
	}

	public void animation_event_post()
	{
		if (onAnimationSwitchListener != null)
		{
			onAnimationSwitchListener();
		}
	}
}
