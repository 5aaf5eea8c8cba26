/*
 * Drives the look of a download-and-install button from a state value. Start looks up the child
 * image, label and animation, so it must run before SetState or SetProgress. SetState picks
 * sprite, label text, spin animation and size for each state. SetProgress fills in the percentage
 * while downloading. OnGaveChange swaps between the normal and gaze sprite of whichever pair is
 * showing.
 */
using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;

	[ExecuteInEditMode]
	public class DownloadButton : MonoBehaviour {
		
		/// <summary>
		/// Percentage from 0 to 100, written by SetProgress and shown in the label as text such as
		/// "42%".
		/// </summary>
		[SerializeField]
		public int Progress = 0;
		
		public Image buttonImage;
		
		public Animation buttonAni;
		
		public Text label;
		
		public DownloadState DState;
		
		public Sprite downloadSprite;
		public Sprite downloadGazeSprite;
		
		public Sprite errorSprite;
		
		public Sprite downloadingSprite;
		public Sprite downloadingGazeSprite;
		
		//安装状态的 椭圆
		public Sprite ovalSprite;
		public Sprite ovalGazeSprite;

		public int type;

		/// <summary>
		/// The states after Finish form the install phase. All of them share one layout from
		/// SetButtonInstall and differ only in label text.
		/// </summary>
		public enum DownloadState{
			Start,
			Downloading,
			Pause,
			Failed,
			Waiting,
			Finish,
			STATE_INSTALL,
			STATE_UPDATE,		//安装更新状态（点击）
			STATE_INSTALLING,	//正在安装
			STATE_INSTALLFAILED,//安装失败的时候
		}

		//增加一个类型，如果是apk下载的按钮
		private bool isApkButton = false;

		//设置按钮是不是apk的下载区域
		public void setIsApkButton(bool value){
			// Read only in the Finish case, so set it before SetState(Finish). When true, Finish
			// animates into the install oval instead of showing the greyed download icon.
			isApkButton = value;
		}

		public float width = 424;
		public float height = 108;


		// Use this for initialization
		void Start () {

			DState = DownloadState.Start;
			// The child names must match exactly, or FindChild returns null and the GetComponent
			// call throws.
			buttonImage = transform.FindChild ("ProgressImage").GetComponent<Image>();
			label = transform.FindChild ("ProgressText").GetComponent<Text>();
			// The first Animation found on this object or its children is the spinner that
			// SetState plays and stops.
			buttonAni = GetComponentInChildren<Animation> ();
			
		}

		private string downloadStr = LanguageTool.Instance.GetValue("DownloadButton_Cache"); 

		/// <summary>
		/// A type of 0 selects the cache text key; any other value selects the download text key.
		/// </summary>
		void getDownloadStr(){
			if(type == 0){
				downloadStr = LanguageTool.Instance.GetValue("DownloadButton_Cache"); 
			}else{
				downloadStr = LanguageTool.Instance.GetValue("DownloadButton_DownLoad"); 
			}
		}

		public void SetProgress(int _progeress){
			Progress = _progeress;
			// Only 100 hides the label; both 0 and 1–99 show it. The text is still set, so 100
			// writes a hidden "100%".
			if(Progress == 0){
				label.gameObject.SetActive(true);
			}
			else if(Progress == 100){
				label.gameObject.SetActive (false);
			}
			else
			{
				label.gameObject.SetActive(true);
			}
			label.text = Progress + "%";
		}

		public void SetState(DownloadState state){
			DState = state;
			// Each case changes only some properties, and the rest keep what earlier states set,
			// such as the red label colour from Failed or the grey tint from Finish.
			switch(DState){
			case DownloadState.Start:
				// Restores the 150×150 size and zero rotation, since install states widen the
				// image and the spin animation may leave it turned.
				buttonImage.sprite = downloadGazeSprite;
				buttonImage.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(150,150);
				buttonAni.Stop();
				buttonImage.transform.localEulerAngles = Vector3.zero;
				label.gameObject.SetActive (false);
				break;
			case DownloadState.Downloading:
				// No text is set here; SetProgress supplies the percentage.
				buttonImage.sprite = downloadingSprite;
				label.gameObject.SetActive(true);
				buttonAni.Play ();
				break;
			case DownloadState.Pause:
				label.text = LanguageTool.Instance.GetValue("DownloadButton_Continue");
				label.gameObject.SetActive(true);
				buttonImage.sprite = downloadingSprite;
				buttonAni.Stop ();
				break;
			case DownloadState.Failed:
				label.text = LanguageTool.Instance.GetValue("DownloadButton_Retry");
				label.gameObject.SetActive(true);
				label.color = Color.red;
				buttonImage.sprite = errorSprite;
				buttonAni.Stop ();
				break;
			case DownloadState.Waiting:
				label.text = LanguageTool.Instance.GetValue("DownloadButton_Waiting");
				label.gameObject.SetActive (true);
				buttonImage.sprite = downloadingSprite;
				buttonAni.Play ();
				break;
			case DownloadState.Finish:
				if(isApkButton){
					label.text = LanguageTool.Instance.GetValue("DownloadButton_Install");
					label.gameObject.SetActive (true);
					buttonImage.sprite = ovalSprite;
					buttonAni.Stop ();
					buttonImage.transform.localEulerAngles = Vector3.zero;

					// The width is 400 for English and 320 for any other language, to fit the
					// longer label.
					float buttonWidth = LanguageTool.Instance.getCurrentLanguage() == LanguageTool.Language.English ? 400 : 320;
					label.transform.GetComponent<RectTransform>().localPosition = Vector3.zero;
					// Append steps run one after another and Join steps run alongside the last
					// appended one. The button first slides to x = -250 over 0.5 s, then the
					// button, image and label resize together over the next 0.5 s, taking 1 s in
					// all.
					Sequence mSequence = DOTween.Sequence();
					mSequence.Append(transform.GetComponent<RectTransform>().DOLocalMoveX(-250,0.5f));
					mSequence.Append(transform.GetComponent<RectTransform>().DOSizeDelta(new Vector2( buttonWidth, 150), 0.5f));
					mSequence.Join(buttonImage.transform.GetComponent<RectTransform>().DOSizeDelta(new Vector2(buttonWidth,150),0.5f));
					mSequence.Join(label.transform.GetComponent<RectTransform>().DOSizeDelta(new Vector2(buttonWidth,150),0.5f));

				}else{
					buttonAni.Stop ();
					label.text = string.Empty;
					buttonImage.sprite = downloadSprite;
					buttonImage.color = UIColor.Gray_3;
					buttonImage.transform.localEulerAngles = Vector3.zero;
				}
				break;
			// Each install case sets its label text first, because SetButtonInstall never touches
			// the text.
			case DownloadState.STATE_INSTALL:
                label.text = LanguageTool.Instance.GetValue("DownloadButton_Open");
				SetButtonInstall();
				break;
			case DownloadState.STATE_UPDATE:
                label.text = LanguageTool.Instance.GetValue("DownloadButton_Upgrade");
				SetButtonInstall();
				break;
			case DownloadState.STATE_INSTALLING:
                label.text = LanguageTool.Instance.GetValue("DownloadButton_Installing");
				SetButtonInstall();
				break;
			case DownloadState.STATE_INSTALLFAILED:
                label.text = LanguageTool.Instance.GetValue("DownloadButton_Retry");
				SetButtonInstall();
				break;
			}
		}

		/// <summary>
		/// Snaps at once to the install layout, without animation. It also fixes the local y at 222
		/// and leaves the root size alone, unlike the Finish sequence.
		/// </summary>
		void SetButtonInstall(){
			buttonImage.sprite = ovalSprite;
			float buttonWidth = LanguageTool.Instance.getCurrentLanguage() == LanguageTool.Language.English ? 400 : 320;
			buttonImage.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(buttonWidth,150);
			buttonImage.transform.localEulerAngles = Vector3.zero;
			buttonAni.Stop();
			label.gameObject.SetActive(true);
			label.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(buttonWidth,150);
			label.transform.GetComponent<RectTransform>().localPosition = Vector3.zero;
			transform.GetComponent<RectTransform>().localPosition = new Vector3(-250,222,0);
		}

		/// <summary>
		/// Swaps sprites by comparing references to find the current pair. An error sprite, or any
		/// other sprite, is left unchanged.
		/// </summary>
		public void OnGaveChange(bool isGaze){
			if(buttonImage.sprite == downloadingSprite || buttonImage.sprite == downloadingGazeSprite){
				buttonImage.sprite = isGaze ? downloadingGazeSprite : downloadingSprite ;
			}else if(buttonImage.sprite == downloadSprite || buttonImage.sprite == downloadGazeSprite){
				buttonImage.sprite = isGaze ? downloadGazeSprite : downloadSprite ;
			}else if(buttonImage.sprite == ovalSprite || buttonImage.sprite == ovalGazeSprite){
				buttonImage.sprite = isGaze ? ovalGazeSprite : ovalSprite;
			}

			
		}
	}
