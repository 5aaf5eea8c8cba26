/*
 * Drives the button bar of an image viewer. It switches which keys are visible for local, setting,
 * loop and search modes, and moves BackKey sideways to fill the gaps. It swaps the prev and next
 * sprites on gaze enter and exit. It turns clicks into Escape or arrow key codes for FocusManager,
 * or into a view recenter. Start records BackKey's starting x, which setSettingUI and setLoopUI
 * use as their base.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GalleryImageOperation : MonoBehaviour {

	public GameObject BackKey;
	public GameObject LeftKey;
	public GameObject RightKey;
	public GameObject DownloadKey;
	public GameObject InfoKey;
	public GameObject TDKey;
	public GameObject LoopKey;
	public GameObject PrevBtn;
	public GameObject NextBtn;
	public GameObject RecenterKey;


	public Sprite[] backKeyList;
	public Sprite[] leftKeyList;
	public Sprite[] rightKeyList;
	public Sprite[] downloadKeyList;
	public Sprite[] infoKeyList;
	public Sprite[] tDKeyList;
	public Sprite[] loopKeyList;
	public Sprite[] prevBtnList;
	public Sprite[] nextBtnList;
	/// <summary>
	/// Only inActivePosx is read later; activePosy and inActivePosy are computed in Start and not
	/// used elsewhere here.
	/// </summary>
	float activePosy;
	float inActivePosx;
	float inActivePosy;

	/// <summary>
	/// True while the setting mode is fully entered; BackKey and TDKey clicks check it to leave
	/// that mode.
	/// </summary>
	bool isInSetting = false;
	/// <summary>
	/// Pending delayed call that finishes entering setting mode; it is kept so leaving the mode can
	/// cancel it.
	/// </summary>
	Sequence sequence;

	void Start () {
		inActivePosx = BackKey.transform.localPosition.x;
		inActivePosy = BackKey.transform.localPosition.y;
		activePosy = inActivePosy + 12f;
	}

	public void setUI(bool isLocal) {
		DownloadKey.SetActive(!isLocal);
		InfoKey.SetActive(!isLocal);

		TDKey.SetActive(isLocal);
		LoopKey.SetActive(isLocal);
	}

	public void setSettingUI(bool flag) {
		LeftKey.SetActive(!flag);
		RightKey.SetActive(!flag);
		LoopKey.SetActive(!flag);

		if (flag) {
			// On entering setting mode, TDKey cannot be clicked, and isInSetting stays false,
			// until the 0.2 s delay runs.
			TDKey.GetComponent<BoxCollider>().enabled = !flag;
			sequence = DOTween.Sequence();
			sequence.Append(DOVirtual.DelayedCall(0.2f, () => {
				isInSetting = flag;
				TDKey.GetComponent<BoxCollider>().enabled = flag;
			}));

		} else {
			// Killing the pending call stops it from setting isInSetting true and enabling the
			// collider after the mode has already been left.
			if (sequence != null) {
				sequence.Kill();
				sequence = null;
			}
			isInSetting = false;
			TDKey.GetComponent<BoxCollider>().enabled = true;
		}

		PrevBtn.SetActive(!flag);
		NextBtn.SetActive(!flag);

		int diff = 100;
		// BackKey x is set from the recorded start rather than shifted, so repeated calls do not
		// add up. For example, a start x of -200 gives -100 in setting mode and -200 outside it.
		Vector3 pos = new Vector3(flag ? inActivePosx+diff : inActivePosx, BackKey.transform.localPosition.y, BackKey.transform.localPosition.z);
		BackKey.transform.localPosition = pos;
	}


	public void setLoopUI(bool flag) {
		LeftKey.SetActive(!flag);
		RightKey.SetActive(!flag);
		LoopKey.SetActive(!flag);
		TDKey.SetActive(!flag);
		PrevBtn.SetActive(!flag);
		NextBtn.SetActive(!flag);

		int diff = 120;
		Vector3 pos = new Vector3(flag ? inActivePosx+diff : inActivePosx, BackKey.transform.localPosition.y, BackKey.transform.localPosition.z);
		BackKey.transform.localPosition = pos;
	}


	public void showSearchUI() {
		LeftKey.SetActive(false);
		RightKey.SetActive(false);
		TDKey.SetActive(false);
		LoopKey.SetActive(false);
		NextBtn.SetActive(false);
		PrevBtn.SetActive(false);

		int diff = 40;
		// Unlike the two methods above, these shifts are relative to the current positions, so
		// each call moves BackKey right by 40, DownloadKey left by 60 and InfoKey left by 40
		// again.
		Vector3 pos = new Vector3( BackKey.transform.localPosition.x+diff, BackKey.transform.localPosition.y, BackKey.transform.localPosition.z);
		BackKey.transform.localPosition = pos;

		diff = -60;
		pos = new Vector3( DownloadKey.transform.localPosition.x+diff, DownloadKey.transform.localPosition.y, DownloadKey.transform.localPosition.z);
		DownloadKey.transform.localPosition = pos;

		diff = -40;
		pos = new Vector3( InfoKey.transform.localPosition.x+diff, InfoKey.transform.localPosition.y, InfoKey.transform.localPosition.z);
		InfoKey.transform.localPosition = pos;
	}
	public void OnKeyEnter(GameObject whitchOne) {
		GazeInputModule.setGazeActionBar (true);
		if (whitchOne == PrevBtn) {
			// Sprite index 1 is the gazed look and index 0 the normal look, so both sprite arrays
			// need at least two entries. Buttons with a disabled collider keep their sprite.
			if (PrevBtn.GetComponent<BoxCollider> ().enabled) {
				PrevBtn.GetComponent<Image> ().sprite = prevBtnList [1];
			}
		} else if (whitchOne == NextBtn) {
			if (NextBtn.GetComponent<BoxCollider> ().enabled) {
				NextBtn.GetComponent<Image> ().sprite = nextBtnList [1];
			}
		}
	}

	public void OnKeyExit(GameObject whitchOne) {
		GazeInputModule.setGazeActionBar (false);
		if (whitchOne == PrevBtn) {
			if (PrevBtn.GetComponent<BoxCollider> ().enabled) {
				PrevBtn.GetComponent<Image> ().sprite = prevBtnList [0];
			}
		} else if (whitchOne == NextBtn) {
			if (NextBtn.GetComponent<BoxCollider> ().enabled) {
				NextBtn.GetComponent<Image> ().sprite = nextBtnList [0];
			}
		}
	}


	public void OnKeyClick(GameObject whitchOne) {
		BoxLog.debug("OnKeyClick whitchOne:" + whitchOne.name);
		if (whitchOne == BackKey) {
            // BackKey first leaves setting mode and then still sends Escape.
            if(isInSetting) {
                isInSetting = false;
                setSettingUI(false);
            }
			FocusManager.Singleton.OnKeyCodeUp (KeyCode.Escape);
		} else if (whitchOne == LeftKey || whitchOne == PrevBtn) {
			FocusManager.Singleton.OnKeyCodeUp(KeyCode.LeftArrow);
		} else if (whitchOne == RightKey || whitchOne == NextBtn) {
			FocusManager.Singleton.OnKeyCodeUp(KeyCode.RightArrow);
		} else if (whitchOne == DownloadKey) {

		} else if (whitchOne == InfoKey) {

		} else if (whitchOne == TDKey) {
            // TDKey acts only in setting mode: it leaves the mode and sends Escape. Outside
            // setting mode the click does nothing.
            if(isInSetting) {
                isInSetting = false;
                setSettingUI(false);
                FocusManager.Singleton.OnKeyCodeUp (KeyCode.Escape);
            }
		} else if (whitchOne == RecenterKey) {
			GvrViewer.Instance.Recenter();
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
