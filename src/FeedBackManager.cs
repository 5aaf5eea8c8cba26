/*
 * A focus group that adds no behaviour of its own to FocusGroup.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class FeedBackManager : FocusGroup {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void OnFocusItemClick (GameObject focusItem) {

	}

	public override GameObject GetCurrentFocus () {
		return null;
	}
}
