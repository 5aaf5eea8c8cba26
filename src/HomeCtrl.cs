/*
 * Runs the home carousel of five module models: Panoramic, Video, Game, Gallery and Local. Left
 * and right focus moves turn the background particles, step a wrapping index, set integer Animator
 * parameters on the models and the title font, and cross-fade the localized caption. A click or
 * gaze on a model opens its secondary scene through SceneLoader, shrinks the models and disables
 * their colliders. onSubModuleExit, called from OnFocusAgain, restores them. CurIndex and PreIndex
 * are shared by every step; visable gates clicks and receiverKey throttles steps. Tab requests
 * made before Start are stored and applied by Start.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class HomeCtrl : FocusGroup {
    /// <summary>
    /// ROTATE_TIME is the length in seconds of one background turn. DELAY_TIME is the gap before
    /// the incoming model animates, and DELAY_TIME plus 0.2 s is when input unlocks.
    /// </summary>
    private const float ROTATE_TIME = 1f;
    private const float DELAY_TIME = 0.2f;

    /// <summary>
    /// Names of the integer Animator parameters: Trig drives the models and the frame, Ftrig drives
    /// the title font.
    /// </summary>
    private string Trig = "trig";
    private string Ftrig = "ftrig";

    public GameObject Panoramic;
    public GameObject Video;
    public GameObject Game;
    public GameObject Gallery;
    public GameObject Local;

    public GameObject Models;
    public GameObject RotateObj;
    public GameObject FrameObj;
    public GameObject FontObj;
    public GameObject TextObj;

    GameObject[] Objects;
    Animator[] Ainimators;
    String[] Texts;
    TextMesh textmesh;
    Animator fontAnimator;

    /// <summary>
    /// CurIndex is the module shown now and PreIndex the one shown before the last step. Both index
    /// Objects, Ainimators and Texts, which share one order.
    /// </summary>
    int Count;
    int CurIndex;
    int PreIndex;
	int nextFstate;

    /// <summary>
    /// receiverKey blocks new steps until UnlockKey runs. visable is false while a secondary scene
    /// is open.
    /// </summary>
    private bool receiverKey = true;
    private bool visable = true;
	public bool isShowSDChoice = false;
	public bool isShowUpdate = false;
    private Vector3 initScale = Vector3.one;
	private int extra;
	private bool isHomeInited = false;

	/// <summary>
	/// Holds a tab requested through ReqSwitchTab before Start finished; Start applies it, and it
	/// defaults to 0.
	/// </summary>
	private int needTabPos = 0;
	private float waitTime = 2f;
	private float firstQuitClickTime;
	private bool isRequestLogin = false;
    void Start() {
        Application.targetFrameRate = 90;
        RotateObj = GameObject.Find("Quad-floor/back_particle");
        NativeInterfaceHelper.getInstance().onUnityHomeSceneResume(true);
		Androidispacher.Instance.RegistOnLoginStateChangedCall(onLoginStateChanged);
        Objects = new GameObject[] { Panoramic, Video, Game, Gallery, Local };
        string panoramicText = LanguageTool.Instance.GetValue("HomeCtrl_Panoramic");
        string movieText = LanguageTool.Instance.GetValue("HomeCtrl_Movie");
        string gamesText = LanguageTool.Instance.GetValue("HomeCtrl_Games");
        string galleryText = LanguageTool.Instance.GetValue("HomeCtrl_Gallery");
        string localText = LanguageTool.Instance.GetValue("HomeCtrl_Local");
        Texts = new string[] { panoramicText, movieText, gamesText, galleryText, localText };
        textmesh = TextObj.GetComponent<TextMesh>();
        fontAnimator = FontObj.GetComponent<Animator>();

        Count = Objects.Length;
        Ainimators = new Animator[Count];
		initModelState (needTabPos);
		FocusManager.Singleton.LoadScene (gameObject, null);
		Androidispacher.Instance.RegistExternalSdStausChangedCall (onExternalSdStausChanged);
		isHomeInited = true;
    }

	/// <summary>
	/// Accepts 0–4, one value per module, and ignores the tab already shown. Before Start has run,
	/// the request is only stored.
	/// </summary>
	public void ReqSwitchTab(int tabPos){
		if(tabPos < 0 || tabPos > 4)
		{
			return;
		}
		
		if(tabPos == CurIndex)
		{
			return;
		}else{
			if(isHomeInited){
				initModelState(tabPos);
			}else{
				needTabPos = tabPos;
			}
		}
	}

    /// <summary>
    /// Shows the chosen model at full scale and the others at zero. Each object is toggled inactive
    /// and then active, so its Animator restarts before Trig is set to 1.
    /// </summary>
    private void initModelState(int currentModel) {
        PreIndex = CurIndex = currentModel;
        for (int i = 0; i < Count; i++) {
            Objects[i].SetActive(false);
            Objects[i].SetActive(true);
            Ainimators[i] = Objects[i].GetComponent<Animator>();
            if (i == CurIndex) {
                Objects[i].transform.localScale = new Vector3(1, 1, 1);
            } else {
                Objects[i].transform.localScale = new Vector3(0, 0, 0);
            }
        }
        Ainimators[CurIndex].SetInteger(Trig, 1);
        textmesh.text = Texts[CurIndex];
    }

    public override void OnEnable() {
        base.OnEnable();
        // The arrays exist only after Start, so re-enabling the object before then does nothing.
        if (isHomeInited) {
            initModelState(CurIndex);
        }
    }

    void OnDisable() {
        FrameObj.SetActive(false);
    }

    /// <summary>
    /// Follows the frame clip: with Trig 0 it completes the scene hand-off at 90% of the clip,
    /// otherwise it hides the frame at 95%.
    /// </summary>
    void Update() {
		if (FrameObj.activeInHierarchy == false) {
			return;
		}
		
        Animator FAnimator = FrameObj.GetComponent<Animator>();
        AnimatorStateInfo info = FAnimator.GetCurrentAnimatorStateInfo(0);
        if (FAnimator.GetInteger(Trig) == 0) {
            if (info.normalizedTime > 0.9f) {
				loadSecondarySceneImpl();
            }
        } else {
            if (info.normalizedTime > 0.95f) {
                FrameObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The immediate AnimateLeft/Right call animates the outgoing model before the index moves. The
    /// call invoked after DELAY_TIME runs on the new CurIndex, scaling that model up and PreIndex
    /// down to zero.
    /// </summary>
    private void SwitchKey(bool isLeft) {
        if (!receiverKey) {
            return;
        }
        receiverKey = false;
        if (isLeft) {
            AnimateLeft();
            toLeftIndex();
        } else {
            AnimateRight();
            toRightIndex();
        }
        string animMethodName = isLeft ? "AnimateLeft" : "AnimateRight";
        // The background turns 15 degrees around Y per step, negative for left.
        float yTo = isLeft ? -15 : 15;

        Invoke(animMethodName, DELAY_TIME);
        Invoke("UnlockKey", DELAY_TIME + 0.2f);
        RotateObj.transform.DORotate(RotateObj.transform.localRotation.eulerAngles + new Vector3(0, yTo, 0), ROTATE_TIME);

        AnimateFontImpl(isLeft);
    }

    private void AnimateFontImpl(bool isLeft) {
        int fstate = fontAnimator.GetInteger(Ftrig);
        float nextFontstateDelay = 0;
        // Ftrig 0 plays 1 (left) or 2 (right) and returns to -1 after 1 s. Ftrig -1 plays 3, then
        // 4 or 5 after DELAY_TIME, and returns after 1.2 s. Any other value is left as is, and the
        // reset is scheduled at once.
        switch (fstate) {
            case 0:
                int next = isLeft ? 1 : 2;
                fontAnimator.SetInteger(Ftrig, next);
                nextFontstateDelay = 1;
                break;
            case -1:
                if (fstate != -1) {
                    fontAnimator.SetInteger(Ftrig, -1);
                }
				nextFstate = isLeft ? 4 : 5;
                fontAnimator.SetInteger(Ftrig, 3);
				Invoke("nextFontstate",DELAY_TIME);
                nextFontstateDelay = 1.2f;
                break;
        }
		Invoke("initFontstate", nextFontstateDelay);
        // The caption fades out over 0.5 s, takes the text for the already updated CurIndex, then
        // fades back in over 1 s.
        textmesh.GetComponent<Renderer>().material.DOFade(0, 0.5f).OnComplete(() => {
            textmesh.text = Texts[CurIndex];
            textmesh.GetComponent<Renderer>().material.DOFade(1, 1f);
        });
    }

    /// <summary>
    /// Left maps Trig 1 or 4 to 2, and 0, 2 or 3 to 1. Right maps 1 or 4 to 3, and 0, 2 or 3 to 4.
    /// For example, a model at 1 stepped right gets 3. Other values stay unchanged.
    /// </summary>
    private void AnimateModelImpl(bool isLeft) {
        Objects[CurIndex].transform.localScale = new Vector3(1, 1, 1);
        if (PreIndex != CurIndex) {
            Objects[PreIndex].transform.localScale = new Vector3(0, 0, 0);
        }

        int state = Ainimators[CurIndex].GetInteger(Trig);
        if (isLeft) {
            switch (state) {
                case 1:
                case 4:
                    Ainimators[CurIndex].SetInteger(Trig, 2);
                    break;
                case 0:
                case 2:
                case 3:
                    Ainimators[CurIndex].SetInteger(Trig, 1);
                    break;
            }
        } else {
            switch (state) {
                case 1:
                case 4:
                    Ainimators[CurIndex].SetInteger(Trig, 3);
                    break;
                case 0:
                case 2:
                case 3:
                    Ainimators[CurIndex].SetInteger(Trig, 4);
                    break;
            }
        }
    }

    public bool isVisiable() {
        return visable;
    }
	
	
    void OnApplicationPause(bool isPause) {
        
    }

    public void gotoLocalVideoTab()
    {
        loadSecondaryScene(1, 1);
    }

    /// <summary>
    /// Hides the carousel and opens the module; visable stays false until the grow tween in
    /// onSubModuleExit completes. With extra 1, the models shrink almost instantly, the frame is
    /// skipped and the method returns before the colliders are disabled. Other values play the
    /// frame and shrink the models over 0.4 s.
    /// </summary>
    private void loadSecondaryScene(int indexTypeToLoad, int extra) {
		visable = false;
		this.extra = extra;
        NativeInterfaceHelper.getInstance().onUnityHomeSceneResume(false);
		if(extra == 1)
		{
			fontAnimator.enabled = false;
			Models.transform.DOScale(0.01f,0.01f);
			SceneLoader.Instance.loadSecondaryScene(indexTypeToLoad,extra);
			return;
		}else{
			FrameObj.SetActive(true);
			fontAnimator.enabled = false;
			Models.transform.DOScale(0.01f,0.4f);
			SceneLoader.Instance.loadSecondaryScene(indexTypeToLoad,extra);
		}
		enableCollider(false);
    }

	private void loadSecondarySceneImpl()
	{
		FrameObj.SetActive(false);
		// Shrinks the whole home object instead of deactivating it, so it can be restored by scale
		// alone.
		transform.localScale = new Vector3(0.01f,0.01f,0.01f);
	}

    private void UnlockKey() {
        receiverKey = true;
    }

    private void AnimateLeft() {
        AnimateModelImpl(true);
    }

    private void AnimateRight() {
        AnimateModelImpl(false);
    }

    private void nextFontstate() {
        fontAnimator.SetInteger(Ftrig, nextFstate);
    }

    private void initFontstate() {
        fontAnimator.SetInteger(Ftrig, -1);
        textmesh.GetComponent<Renderer>().material.DOFade(1f, 0.5f);
    }

    /// <summary>
    /// A left step moves forward and wraps: with Count 5, index 4 becomes 0.
    /// </summary>
    private int toLeftIndex() {
        PreIndex = CurIndex;
        CurIndex = CurIndex < (Count - 1) ? (CurIndex + 1) : 0;
        return CurIndex;
    }

    /// <summary>
    /// Moves backward and wraps: index 0 becomes Count - 1, which is 4 here.
    /// </summary>
    private int toRightIndex() {
        PreIndex = CurIndex;
        CurIndex = (CurIndex > 0) ? (CurIndex - 1) : (Count - 1);
        return CurIndex;
    }

    /// <summary>
    /// Returns false when no secondary scene was open. Otherwise it restores scale, font animation
    /// and colliders, and plays the frame with Trig 1, which Update hides at 95%.
    /// </summary>
    public bool onSubModuleExit() {
        if (visable) {
			return false;
        }
		NativeInterfaceHelper.getInstance().onUnityHomeSceneResume(true);
        transform.localScale = initScale;
        fontAnimator.enabled = true;
		Models.transform.DOScale (1f, 0.5f).OnComplete (()=>
			{
				visable = true;
			});
        FrameObj.SetActive(true);
		FrameObj.GetComponent<Animator> ().SetInteger (Trig,1);
        enableCollider(true);
		return true;
    }

	private void onExternalSdStausChanged()
	{
		// Opens the SD card panel only when home is the only loaded scene and neither the SD
		// choice nor the update prompt is showing.
		if(FocusManager.Singleton.GetSceneCount() == 1 && !isShowSDChoice && !isShowUpdate){
			SceneLoader.Instance.LoadSdcardPannel();
		}
	}

	/// <summary>
	/// A left move calls SwitchKey(false), which lowers the index, and a right move raises it.
	/// Focus stays in this group, and no object is returned.
	/// </summary>
	public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
	{
		switch (direction)
		{
		case ViewFocus.NextFoucsDirection.nextLeft:
			SwitchKey(false);
			break;
		case ViewFocus.NextFoucsDirection.nextRight:
			SwitchKey(true);
			break;
		}
		mNextFocusGroup = this;
		return null;
	}

	public override void OnFocusChange(bool hasFocus, GameObject focusItem)
	{
	}

	public override void OnFocusItemClick(GameObject focusItem)
	{
        if (!visable) {
            return;
        }

	    loadSecondaryScene(CurIndex, 0);
    }

	public override void OnFocusMenuClick(GameObject focusItem)
	{

	}

	public override void OnFocusAgain(){
		base.OnFocusAgain();
		enableCollider(true);
		bool isSubPageClosed = onSubModuleExit();
		// When onSubModuleExit had nothing to close, the group only slides back to Z 0.
		if(!isSubPageClosed){
			transform.DOMoveZ(0,AnimDuration);
		}
	}
	public void ShowModels(){
		Models.transform.localScale = Vector3.one;
	}

	public override GameObject GetCurrentFocus(){
		return null;
	}

	/// <summary>
	/// The first press shows a toast and opens a 2 s window that cancelTimer clears. A second press
	/// inside waitTime leaves through backActivity. The press is consumed in every case.
	/// </summary>
	public override bool OnBackPress(){
		Debug.Log ("...OnBackPress  homeCtrl  activeSelf="+gameObject.activeSelf);
		if(firstQuitClickTime ==0 && gameObject.activeSelf){
			string txt = LanguageTool.Instance.GetValue("home_quit_vr");
			Toast.showToast(txt,2);
			firstQuitClickTime = Time.time;
			Invoke("cancelTimer",2);
		}else if(Time.time - firstQuitClickTime < waitTime){
			firstQuitClickTime = 0;
			Toast.destroyToast();
			Androidispacher.Instance.backActivity();
		}
		return true;
	}

	private void cancelTimer(){
		firstQuitClickTime = 0;
	}

	public override bool OnFinishSelfAnimation(){
		Destroy(gameObject);
		return true;
	}
	private void onLoginStateChanged(string state){
		int mLoginState = Androidispacher.Instance.getLoginState();
		BoxLog.debug("onLoginStateChanged = "+mLoginState+"  isRequestLogin="+isRequestLogin);
		// Only a state of 0 while a login request is pending replays a Space key-up; the request
		// flag is then cleared.
		if(mLoginState == 0 && isRequestLogin){
			FocusManager.Singleton.OnKeyCodeUp(KeyCode.Space);
			isRequestLogin = false;
		}
	}

	private void enableCollider(bool enable) {
		Panoramic.GetComponent<Collider>().enabled = enable;
		Video.GetComponent<Collider>().enabled = enable;
		Game.GetComponent<Collider>().enabled = enable;
		Gallery.GetComponent<Collider>().enabled = enable;
		Local.GetComponent<Collider>().enabled = enable;
		
	}
	
	public override void OnGazeItemClick(GameObject gazeItem)
	{
		if(!visable){
			return;
		}
		// Only the five module objects are forwarded; any other gazed item is ignored.
		if (gazeItem == Panoramic || gazeItem == Video || gazeItem == Game || gazeItem == Gallery || gazeItem == Local)
		{
			OnFocusItemClick(gazeItem);
		}
	}
}
