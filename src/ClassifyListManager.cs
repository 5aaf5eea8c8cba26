/*
 * Shows a titled, scrollable gallery of catalog items in one of two modes and turns focus and gaze
 * input into gallery movement and detail-scene loads. setShowData must run before Unity calls
 * Start, because Start reads the stored mode, data and titles. In hot-word mode, Start requests
 * items by the id passed as data and builds an adapter in the request callback. In component mode,
 * it wraps the passed list right away. Clicks load a detail scene chosen by the item's runtime
 * type, and OnFocusAgain undoes the title and poster changes made by a movie click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Focus group whose only navigable content is the Gallery found on contentView; every focus, gaze
/// and click path goes through mContentCoverFlow.
/// </summary>
public class ClassifyListManager : FocusGroup
{
	protected ViewFocus vf;
	public GameObject contentView;
	private Gallery mContentCoverFlow;

	public Text FirstLetter;
	public Text SecondLetter;
	public Text ThreeLetter;
	public Image splash2;
	public Image splash3;

	public enum ShowType
	{
		/**首页显示*/
		TypeHotWord
		,/**数据列表*/
		TypeComponent
	}

	/// <summary>
	/// Mode, payload and titles are kept from setShowData until Start uses them; firsttitle is also
	/// compared again on clicks and on OnFocusAgain.
	/// </summary>
	private ShowType showtype;
	private System.Object data;
	private string firsttitle;
	private string secondtitle;
	private string threetitle;
	private List<PictureInfo> mPictureInfoList;
	private BaseAdapter mContentBaseAdapter;
	/// <summary>
	/// Index of the last clicked item, kept so OnFocusAgain hides the same detail that the click
	/// showed.
	/// </summary>
	private int mGazePosition;

	public void setShowData (ShowType showtype, System.Object data, string firsttitle, 
		string secondtitle, string threetitle) {
			this.showtype = showtype;
			this.data = data;
			this.firsttitle = firsttitle;
			this.secondtitle = secondtitle;
			this.threetitle = threetitle;
	}

	// Use this for initialization
	void Start ()
	{  
		mContentCoverFlow = contentView.GetComponent<Gallery> ();
		mContentCoverFlow.SetHasParentFocus (true);
		// Empty third title hides its label and separator. Otherwise the third label gets the
		// blue, size-28 styling.
		if (threetitle == null || threetitle.Length == 0) {
			ThreeLetter.gameObject.SetActive (false);
			splash3.gameObject.SetActive(false);
		} else {
			ThreeLetter.text = threetitle;
			ThreeLetter.color = UIColor.Blue_3;
			ThreeLetter.fontSize = 28;
		}

		if (secondtitle == null || secondtitle.Length == 0) {
			SecondLetter.gameObject.SetActive (false);
			splash2.gameObject.SetActive(false);
		} else {
			SecondLetter.text = secondtitle;
			// The second label gets the blue, size-28 styling only when there is no third title,
			// so the last visible title is the styled one; for example, titles A, B and an empty
			// third leave B blue.
			if (threetitle == null || threetitle.Length == 0) {
				SecondLetter.color = UIColor.Blue_2;
				SecondLetter.fontSize = 28;
			}
		}
		FirstLetter.text = firsttitle;


		if (showtype == ShowType.TypeHotWord) {
			//根据数据请求
			string wordsobjId = ((string)data);
			if (firsttitle == LanguageTool.Instance.GetValue("Panoramic_Image")) {
				DataSourceProxy.ShareInstance ().requestImageHotWordsDetailList(wordsobjId
					,(rtn,errMessage,cmsGallerCatalogList)=> {
						BoxLog.debug("ClassifyListManager is : " + 
							errMessage + ",rtn=" + rtn + ",isDestroy=" + isDestroy);
						// The request completes later, so the component may already be destroyed;
						// returning early keeps the callback away from its transform.
						if (isDestroy) {
							return ;
						}
						transform.FindChild("Loading").gameObject.SetActive(false);
						if (rtn == 0) {
							// In this image branch, an empty list or a non-zero rtn hides the
							// loading indicator but sets no adapter and shows no tip.
							if (cmsGallerCatalogList != null && cmsGallerCatalogList.list.Count > 0) {
								// The picture list is kept because a picture click passes the
								// whole list and a position to the picture detail scene.
								this.mPictureInfoList = cmsGallerCatalogList.list;
								mContentBaseAdapter = new HomeMovieAdapter<PictureInfo> (cmsGallerCatalogList.list);

								mContentCoverFlow.setAdapter (mContentBaseAdapter);
							}
						}
					});
				BoxLog.debug("PANORAMIC_IMAGE");
			} else {
				DataSourceProxy.ShareInstance().requestHotWordsDetailList (wordsobjId, 
					(rtn,errMessage,cmsVideoCatalogList)=> {
						BoxLog.debug("ClassifyListManager is : " + 
							errMessage + ",rtn=" + rtn + ",isDestroy=" + isDestroy);
						if (isDestroy) {
							return ;
						}
						transform.FindChild("Loading").gameObject.SetActive(false);
						if (rtn == 0) {

							//根据数据请求
							if (cmsVideoCatalogList != null && cmsVideoCatalogList.list.Count > 0) {
								// The movie category gets a poster adapter; every other video
								// category uses the generic adapter.
								if (firsttitle.Equals (LanguageTool.Instance.GetValue ("VideoContentManager_Movie"))) {
									mContentBaseAdapter = new PosterVideoInfoAdapter (cmsVideoCatalogList.list);
								} else {
									mContentBaseAdapter = new HomeMovieAdapter<MovieInfo> (cmsVideoCatalogList.list);
								}			 	
								mContentCoverFlow.setAdapter (mContentBaseAdapter);
							} else {
								string emptyTitle = LanguageTool.Instance.GetValue ("EmptyTips_Empty");
								EmptyTips.ShowEmpty (mContentCoverFlow.transform, emptyTitle, false);
							}

						} else {
							/*错误提示信息*/
							EmptyTips.ShowEmpty (mContentCoverFlow.transform, string.Empty, true);
						}
					});
			}

		} else if (showtype == ShowType.TypeComponent) {
			transform.FindChild("Loading").gameObject.SetActive(false);
			// In component mode, data must be a List of CmsContextItem; the list is shown without
			// a request, so the loading indicator is hidden at once.
			var mlist = ((List<CmsContextItem>)data);
			mContentBaseAdapter = new HomeMovieAdapter<CmsContextItem> (mlist); 
			BoxLog.debug("mlist=" + mlist.Count);
			mContentCoverFlow.setAdapter (mContentBaseAdapter);
		}

	}

	public override GameObject FindFocus (ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup) {
		// With gaze input, left and right flip a whole page and return no focus object, while
		// focus stays in this group.
		if (GvrViewer.Instance.GazeInputEnabled) {
			GameObject tempObj = null;
			if (direction == ViewFocus.NextFoucsDirection.nextLeft) {
				this.mContentCoverFlow.FlipPageLeft ();
			} else if (direction == ViewFocus.NextFoucsDirection.nextRight) {
				this.mContentCoverFlow.FlipPageRight ();
			}
			mNextFocusGroup = this;
			return tempObj;
		}
		// Without gaze input, left and right move one item and focus the gallery's new current
		// item; up and down go to the base class, which may leave the group.
		if (direction == ViewFocus.NextFoucsDirection.nextLeft
			|| direction == ViewFocus.NextFoucsDirection.nextRight) {
			GameObject target = null;
			if (direction == ViewFocus.NextFoucsDirection.nextLeft) {
				mContentCoverFlow.MoveLeft ();
				target = mContentCoverFlow.getCurrent();
			} else if (direction == ViewFocus.NextFoucsDirection.nextRight) {
				mContentCoverFlow.MoveRight ();
				target = mContentCoverFlow.getCurrent();
			}
			mNextFocusGroup = this;
			return target;
		} else {
			return base.FindFocus (direction, out mNextFocusGroup);
		}
	}

	public override void OnFocusChange (bool hasFocus, GameObject focusItem)
	{ 
		// A null item is dropped before the base class sees it, so neither the base nor the
		// gallery gets a change without an item.
		if(focusItem==null) return;
		base.OnFocusChange (hasFocus, focusItem);
		this.mContentCoverFlow.onSelectIndexChange(focusItem, hasFocus, focused);
	}

	public override void OnFocusItemClick (GameObject focusItem) {
		if (mContentCoverFlow == null) {
			return;
		}

		// The index is stored even when the item has no data, so a later OnFocusAgain uses this
		// click's position.
		int index = mContentCoverFlow.getGazeItemIndex (focusItem);
		object obj = this.mContentCoverFlow.GetGameObjectData (focusItem);
		mGazePosition = index;
		if (obj == null) {
			return;
		}
		if (obj.GetType () == typeof(MovieInfo)) {
			MovieInfo info = (MovieInfo)obj;
			// Only the movie category opens the detail in the mode passed as true, shows the
			// detail at the clicked index and slides the Title object to world y 10 over 1 s
			// before hiding it; OnFocusAgain reverses this.
			if (firsttitle.Equals (LanguageTool.Instance.GetValue ("VideoContentManager_Movie"))) {
				SceneLoader.Instance.loadDetail (obj,  firsttitle, secondtitle, string.Empty,true);
				mContentCoverFlow.showCurrentDetail (mGazePosition);
				Transform tran = this.transform.FindChild("Title");
				tran.DOMoveY (10, 1).OnComplete(() => {
					tran.gameObject.SetActive(false);
				});
			} else {
				SceneLoader.Instance.loadDetail (obj,  firsttitle, secondtitle, string.Empty,false);
			}
		} else if (obj.GetType() == typeof(PictureInfo)) {
			if (firsttitle.Equals (LanguageTool.Instance.GetValue ("Panoramic_Image"))) {
				// The gaze index is taken relative to the current data index and wrapped into the
				// adapter's range. For example, with 10 items, current 2 and index -4, the sum is
				// -2, which becomes 8. With current 8 and index 5, the sum is 13, which becomes 3.
				int position = mContentCoverFlow.getCurrentDataIndex () + index;
				if (position < 0) {
					position += mContentBaseAdapter.getCount ();
				} 
				position %= mContentBaseAdapter.getCount ();
				SceneLoader.Instance.loadPictureDetail (mPictureInfoList, position, firsttitle, secondtitle, string.Empty);
			}
		} else {
			SceneLoader.Instance.loadDetail (obj,  firsttitle, secondtitle, string.Empty,false);
		}

	}

	public override bool OnBackPress ()
	{
		return false;
	}

	public override GameObject GetCurrentFocus ()
	{
		if (mContentCoverFlow == null) {
			return null;
		}
		return mContentCoverFlow.getCurrent ();
	}

	/// <summary>
	/// 再次获取到焦点
	/// </summary>
	public override void OnFocusAgain() {
		base.OnFocusAgain ();
		// Reverses the movie-click effects: it hides the detail at the stored index, then moves
		// Title back to y 0 after 0.2 s and reactivates it when the tween starts.
		if (firsttitle.Equals (LanguageTool.Instance.GetValue ("VideoContentManager_Movie"))) {
			mContentCoverFlow.hideCurrentDetail (mGazePosition);
			Transform tran = this.transform.FindChild("Title");
			tran.DOMoveY (0, 1).SetDelay(0.2f).OnStart(() => {
				tran.gameObject.SetActive(true);
			});
		}
	}

	public void hideDetailPoster() {
		mContentCoverFlow.hideCurrentPoster ();
	}

	public void showDetailPoster() {
		mContentCoverFlow.showCurrentDetail (0);
	}

	public void setDetailPosterVisible(bool visible) {
		mContentCoverFlow.setCurrentPosterVisible (visible);
	}

	/// <summary>
	/// A non-negative index means the gaze object is one of the gallery's items; the gaze handlers
	/// below ignore everything else.
	/// </summary>
	private bool checkGazeInGallery(GameObject gazeItem) {
		if (mContentCoverFlow == null) {
			return false;
		}
		int index = mContentCoverFlow.getGazeItemIndex (gazeItem);
		return index >= 0; 
	}

	public override void OnGazeItemClick (GameObject gazeItem) {
		BoxLog.debug("focusItem=" + gazeItem + "      GetCurrentFocus()  " + GetCurrentFocus() );
		if(checkGazeInGallery(gazeItem)) {
			OnFocusItemClick (gazeItem);
		} 
	}

	public override void OnGazeItemStart(GameObject gazeItem) {
		if (gazeItem != null && checkGazeInGallery(gazeItem)) { 
			OnFocusChange(true, gazeItem);
		}
	}

	public override void OnGazeItemExit (GameObject gazeItem) {
		if (gazeItem != null && checkGazeInGallery(gazeItem)) { 
			OnFocusChange(false, gazeItem);
		}
	}
}
