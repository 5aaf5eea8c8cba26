/*
 * Shows a confirm-or-cancel delete dialog that slides up and reveals its delete animation object
 * once the slide finishes. SetContent puts the caller's texture directly on the shared poster
 * material and sets focus to cancel, and left and right keys switch between the buttons.
 * Confirming reports true, enables deleteAnimator and pops the dialog after two seconds, while
 * cancel or back reports false. On exit it hides the animation object, slides down and destroys
 * itself, and OnDestroy restores a default poster.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// 删除对话框
/// </summary>
public class DeleteTipManager : FocusGroup
{
		public Text nameText;
		public Text cancelText;
		public Text sureText;
		public GameObject sureBtnObj;
		public GameObject cancelBtnObj;
		public RawImageView iconImage;
		public delegate void onDeleteClick (bool isSureDelete);
		onDeleteClick callback;
		GameObject currentObj;
		public GameObject posterObj;
		public Animator deleteAnimator;
		public GameObject deleteAnimObj;
		bool isNeedSelfAnim = false;

		// Use this for initialization
		void Start ()
		{
				cancelText.text = LanguageTool.Instance.GetValue ("Delete_Cancel");
				sureText.text = LanguageTool.Instance.GetValue ("Delete_Sure");
				this.transform.localPosition = new Vector3 (0.0f, -20.0f, 0.0f);
				// Stays hidden until the slide-in tween completes, then the OnComplete callback
				// shows it.
				deleteAnimObj.SetActive (false);
				this.transform.DOMoveY (0.0f, AnimDuration).SetDelay (0.4f).OnComplete (() => {
						deleteAnimObj.SetActive (true);
			});
		}
    //name:delete target name texture:delete target image
		public void SetContent (string name, Texture2D texture, onDeleteClick call, bool needAnim = true)
		{
				isNeedSelfAnim = needAnim;
				// Strips a trailing video extension, then cuts names over 25 characters to 23 plus
				// "...".
				name = Regex.Replace (name,"(\\.mp4$|\\.mkv$|\\.mov$|\\.avi$|\\.3gp$|\\.mpg$|\\.rmvb$|\\.flv$|\\.wmv$|\\.dts$|\\.m4v$|\\.rmf$|\\.ts$)",string.Empty);
				if (name.Length > 25) {
						name = name.Substring (0, 23) + "...";
				}
				callback = call;
				string conFormat = LanguageTool.Instance.GetValue ("DeleteTipManager_ConfirmToDelete");
				this.nameText.text = string.Format (conFormat, name);
				// No copy is made, so the caller's texture must stay alive while the dialog shows
				// it.
				posterObj.GetComponent<Renderer> ().sharedMaterial.mainTexture = texture;
				currentObj = cancelBtnObj;
				OnFocusChange (true, currentObj);
		}

		public override void OnFocusChange (bool hasFocus, GameObject focusItem)
		{
				focusItem.transform.FindChild ("holo").GetComponent<Image> ().DOFade (hasFocus ? 1.0f : 0.0f, 0.4f);
		}

		public override void OnFocusItemClick (GameObject focusItem)
		{
				if (focusItem == sureBtnObj) {
						if (callback != null) {
								callback (true);
								// Enabling the animator starts the delete animation, and goback
								// pops the dialog two seconds later.
								deleteAnimator.enabled = true;
								callback = null;
								Invoke ("goback", 2);
						}
				} else {
						if (callback != null) {
								callback (false);
								callback = null;
						}
						FocusManager.Singleton.OnBackPress ();
				}
		}

		void goback ()
		{
				FocusManager.Singleton.OnBackPress ();
		}

		public override bool OnBackPress ()
		{
				if (callback != null) {
						callback (false);
				}
				return false;
		}

		public override GameObject FindFocus (ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
		{
				switch (direction) {
				case ViewFocus.NextFoucsDirection.nextRight:
						if (currentObj == cancelBtnObj) {
								currentObj = sureBtnObj;
						}
						break;
				case ViewFocus.NextFoucsDirection.nextLeft:
						if (currentObj == sureBtnObj) {
								currentObj = cancelBtnObj;
						}
						break;
				}
				BoxLog.debug (direction + "  " + currentObj);
				mNextFocusGroup = this;
				return currentObj;
		}

		public override GameObject GetCurrentFocus ()
		{
				return currentObj;
		}

    //返回bool决定了是否播放自身的出栈动画
		public override bool OnFinishSelfAnimation ()
		{
				// With needAnim false this returns false and leaves the dialog untouched.
				if (!isNeedSelfAnim)
						return false;

				deleteAnimObj.SetActive (false);
				// Slides to world Y -20 over AnimDuration and destroys the GameObject when the
				// tween ends, which runs OnDestroy.
				transform.DOMoveY (-20.0f, AnimDuration).OnComplete (() => {
						GameObject.Destroy (gameObject);
				});
				return true;
		}

		public override void OnDestroy ()
		{
				// Restores the default poster on the shared material once the dialog is gone.
				Texture2D t = Resources.Load<Texture2D> ("UIImages/default_poster");
				posterObj.GetComponent<Renderer> ().sharedMaterial.mainTexture = t;
				base.OnDestroy ();
		}
}
