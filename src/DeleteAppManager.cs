/*
 * Shows a confirm-or-cancel dialog for deleting an item. It slides into view after a short delay,
 * and left and right keys move focus between its two buttons. SetContent must be called before the
 * buttons do anything: it stores the callback, writes the trimmed name into the prompt and copies
 * the given texture onto the poster materials. Confirming reports true, shows the delete animation
 * and pops the dialog two seconds later, while cancel or back reports false. The poster materials
 * are shared, so OnDestroy frees the copy and puts a preset icon back on them.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// 删除对话框
/// </summary>
public class DeleteAppManager : FocusGroup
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
		public GameObject posterObj2;
		public GameObject deleteAnimObj;
		bool isNeedSelfAnim = false;
		/// <summary>
		/// Copy of the texture passed to SetContent; this dialog owns it and destroys it in
		/// OnDestroy.
		/// </summary>
		Texture2D posterCopy;

		// Use this for initialization
		void Start ()
		{
				cancelText.text = LanguageTool.Instance.GetValue ("Delete_Cancel");
				sureText.text = LanguageTool.Instance.GetValue ("Delete_Sure");
				// Starts at local Y -20, then the tween moves world Y to 0 after a 0.4 s delay
				// over AnimDuration.
				this.transform.localPosition = new Vector3 (0.0f, -20.0f, 0.0f);
                                deleteAnimObj.SetActive (false);
				this.transform.DOMoveY (0.0f, AnimDuration).SetDelay (0.4f).OnComplete (() => {
			});
		}
    //name:delete target name texture:delete target image
		public void SetContent (string name, Texture2D texture, onDeleteClick call, bool needAnim = true)
		{
				isNeedSelfAnim = needAnim;
                                // Strips one trailing video extension, matched case-sensitively,
                                // so "clip.mp4" becomes "clip" while "clip.MP4" is kept.
                                name = Regex.Replace (name,"(\\.mp4$|\\.mkv$|\\.mov$|\\.avi$|\\.3gp$|\\.mpg$|\\.rmvb$|\\.flv$|\\.wmv$|\\.dts$|\\.m4v$|\\.rmf$|\\.ts$)",string.Empty);
                                                // Names longer than 25 characters keep their first
                                                // 23 plus "...", so a 30-character name shows as 26
                                                // characters.
                                                if (name.Length > 25) {
                                                    name = name.Substring (0,23) + "...";
                  }
				callback = call;
				string conFormat = LanguageTool.Instance.GetValue ("DeleteTipManager_ConfirmToDelete");
				this.nameText.text = string.Format (conFormat, name);
				// Copies the pixels into a new texture instead of using the caller's one;
				// GetPixels needs the source texture to be readable.
				posterCopy = new Texture2D (texture.width, texture.height);
				posterCopy.SetPixels (texture.GetPixels ());
				posterCopy.Apply ();
				posterObj.GetComponent<Renderer> ().sharedMaterial.mainTexture = posterCopy;
				if (posterObj2 != null)
						posterObj2.GetComponent<Renderer> ().sharedMaterial.mainTexture = posterCopy;
				BoxLog.debug ("iconTxt  iconTxt " + texture + "   posterObj " + posterObj + "   posterObj2 " + posterObj2);
				// Focus starts on cancel each time content is set.
				currentObj = cancelBtnObj;
				OnFocusChange (true, currentObj);
		}

		public override void OnFocusChange (bool hasFocus, GameObject focusItem)
		{
				focusItem.transform.FindChild ("holo").GetComponent<Image> ().DOFade (hasFocus ? 1.0f : 0.0f, 0.4f);
		}

		public override void OnFocusItemClick (GameObject focusItem)
		{
				// The callback is cleared after its first use, so a repeated click on sure does
				// nothing and goback is scheduled only once.
				if (focusItem == sureBtnObj) {
						if (callback != null) {
								callback (true);
                                                                deleteAnimObj.SetActive (true);
								callback = null;
								Invoke ("goback", 2);
						}
				} else {
						if (callback != null) {
								callback (false);
								callback = null;
						}
						// Cancel pops the dialog at once, even when the callback was already used.
						FocusManager.Singleton.OnBackPress ();
				}
		}

		void goback ()
		{
				FocusManager.Singleton.OnBackPress ();
		}

		public override bool OnBackPress ()
		{
				// Reports a cancel only if neither button has answered yet.
				if (callback != null) {
						callback (false);
				}
				return false;
		}

		/// <summary>
		/// Only left and right are handled: right moves from cancel to sure, left moves from sure
		/// to cancel, and any other direction keeps the current button; focus never leaves this
		/// group.
		/// </summary>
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
				// Returns whether SetContent asked for an exit animation; no tween is started
				// here.
				if (!isNeedSelfAnim)
						return false;

				return true;
		}

		public override void OnDestroy ()
		{
				if (posterCopy != null) {
						GameObject.Destroy (posterCopy);
						posterCopy = null;
				}
				// Puts a preset icon back on the shared poster materials, which would otherwise
				// keep pointing at the destroyed copy.
				Texture2D presetIcon = Resources.Load<Texture2D> ("Preset3DIcon/com.vectorunit.redcmgeplaycn");
				posterObj.GetComponent<Renderer> ().sharedMaterial.mainTexture = presetIcon;
				if (posterObj2 != null)
						posterObj2.GetComponent<Renderer> ().sharedMaterial.mainTexture = presetIcon;
				base.OnDestroy ();
		}
}
