/*
 * Fades the alpha of the renderer's material each frame with a small state machine. FadeIn rises
 * to MAX_ALPHA and then stops, unless the delay is zero, in which case it goes straight to
 * FadeOut. Delay counts up and then switches to FadeOut, and FadeOut falls to zero and stops. The
 * steps are per-frame amounts, not seconds.
 */
using UnityEngine;

public class AlphaFade : MonoBehaviour 
{
	public enum FadeState
	{
		None = 0,
		FadeIn = 1,
		Delay = 2,
		FadeOut = 3,
	}
	
	private FadeState _fadeState = FadeState.None;
	private float _counter;
	private float _fadeInStep = 0.06f;
	private float _delay = 12f;
	private float _fadeOutStep = 0.05f;
	private float MAX_ALPHA = 1;
	
	private Color _originalColor;
	private Material _material;

	public void setMaxAlpha(float alpha)
	{
		MAX_ALPHA = alpha;
	}

	public void setFadeArgs(float fadeInStep, float delay, float fadeOutStep)
	{
		_fadeInStep = fadeInStep;
		_delay = delay;
		_fadeOutStep = fadeOutStep;
	}

	public void setFadeState(FadeState state)
	{
		_fadeState = state;
		_counter = _fadeState == FadeState.FadeOut ? MAX_ALPHA : 0f;
		resetMaterial();
	}

	private void Start()
	{
		resetMaterial();
	}

	private void resetMaterial()
	{
		bool isFadeIn = _fadeState == FadeState.FadeIn;
		// Reading .material gives this renderer its own material instance, so the fade does not
		// affect other objects sharing the material.
		_material = this.transform.GetComponent<Renderer>().material;
		_originalColor = _material.color;
		// Fade-in starts fully transparent; every other state starts at MAX_ALPHA.
		float fadeColorAlpha = isFadeIn ? Color.clear.a : MAX_ALPHA;
		_material.color = new Color(_originalColor.r, _originalColor.g, _originalColor.b, fadeColorAlpha);
	}

	private void Update () 
	{
		if (_fadeState == FadeState.None)
			return;

		if (_fadeState == FadeState.FadeIn)
		{
			if (_material.color.a < MAX_ALPHA)
			{
				// _counter grows by _fadeInStep each frame. With 0.06 and a max of 1 it takes
				// about 17 frames, and a step of at least MAX_ALPHA jumps there in one frame.
				_counter = _fadeInStep >= MAX_ALPHA ? MAX_ALPHA : _counter + _fadeInStep;
				_material.color = new Color(_originalColor.r, _originalColor.g, _originalColor.b, _counter);
			}
			else
			{
				_fadeState = FadeState.None;
				if (_delay == 0f)
				{
					_fadeState = FadeState.FadeOut;
					_material.color = new Color(_originalColor.r, _originalColor.g, _originalColor.b, MAX_ALPHA);
				}
				_counter = _fadeState == FadeState.FadeOut ? MAX_ALPHA : 0f;
			}
		}
		else if (_fadeState == FadeState.Delay)
		{
			// The delay advances 0.1 per frame, so a delay of 12 lasts 120 frames.
			_counter += 0.1f;
			if (_counter >= _delay)
			{
				_fadeState = FadeState.FadeOut;
				// Fade-out starts from the current alpha.
				_counter = _material.color.a;
			}
		}
		else if (_fadeState == FadeState.FadeOut)
		{
			if (_material.color.a > 0f)
			{
				// With a step of 0.05 from alpha 1, fade-out takes 20 frames.
				_counter -= _fadeOutStep;
				_material.color = new Color(_originalColor.r, _originalColor.g, _originalColor.b, _counter);
			}
			
			if (_counter <= 0f)
			{
				_fadeState = FadeState.None;
			}
		}
	}
}
