/*
 * Animates a progress bar by scrolling its main texture, setting its mask offset to the progress
 * and swapping textures on error.
 */
using UnityEngine;

public class ProgressAnim : MonoBehaviour {

	private float offset;
	
	[Range(0,1)]
	public float progrees ;
	public bool error;

	public Renderer BackObjRender;
	public Texture backTextueNormal;
	public Texture backTextueError;

	public Texture progressTextueNormal;
	public Texture progressTextueError;



	void Start () {
	
	}


	// Update is called once per frame
	void Update () {
		offset += Time.deltaTime * 0.2f;

		// The offset grows by 0.2 per second and wraps after passing progrees + 0.15 or 1. For
		// example, progrees 0.5 resets at 0.65, about every 3.25 s.
		if(offset >= (progrees + 0.15f) || offset >= 1)
		{
			offset = 0;
		}
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", new Vector2(offset, 0));
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_Mask", new Vector2(progrees, 0));

		GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex",(error ? progressTextueError : progressTextueNormal));
		BackObjRender.sharedMaterial.mainTexture = error ? backTextueError : backTextueNormal;
	}
}
