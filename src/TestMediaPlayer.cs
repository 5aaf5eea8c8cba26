/*
 * Test behaviour that loads the PanoramaScreen prefab in Awake and takes its MediaPlayer. In Start
 * it prepares a fixed local video asynchronously, then begins playback once the prepared callback
 * fires.
 */
using UnityEngine;
using System.Collections.Generic;
using BriviVia;

public class TestMediaPlayer : MonoBehaviour {

	private GameObject mMediaPlayerGameObject;
	private MediaPlayer mMediaPlayer;
	// Use this for initialization
	void Awake () {
		mMediaPlayerGameObject = GameObject.Instantiate(Resources.Load("Prefabs/PanoramaScreen")) as GameObject;
		mMediaPlayer = mMediaPlayerGameObject.GetComponent<MediaPlayer>();
	}
	
	void Start () {
		mMediaPlayer.setDataSource("/mnt/sdcard/Movies/test_720.mp4", new Dictionary<string, string>());
		mMediaPlayer.prepareAsync();
		mMediaPlayer.setOnPreparedListener(onPrepared);
		BoxLog.debugError("The mediaplayer is : " + mMediaPlayer);
	}

	void Update()
	{
	}

	/// <summary>
	/// Starts the player held in the field, not the one passed in by the callback.
	/// </summary>
	public void onPrepared(MediaPlayer paramMediaPlayer)
	{
		BoxLog.debug("onPrepared");
		mMediaPlayer.start();
	}
}
