/*
 * Draws one download row's progress and state. setItem always updates the percent text and the
 * progress bar shader. It redraws the state text, icon and color only when the record's state
 * differs from the last one applied, so repeated progress updates leave them alone. Start shows
 * the inspector's progree value until setItem is first called.
 */
using UnityEngine;
using Download.Data;
using DG.Tweening;

/************************************************
 *                  BaseAdapter
 *                       | 
 *         -------------------------------------
 *         |                                   |
*    BaseManagerAdapter               VodeoDownLoadMAdapter

 *
 *  Download have three type status which man can control
 *  pause / continue 
 *  delete
 *  donwload complete
 * 
 * 
 *   [ImageHalo]
 *   [Quad]
 *      |-----[stateImage]
 *      |-----[waitText]
 *      |-----[progressText]
 *      |-----[rateObj]
 *      |-----[stateText]
 *      |-----[bottomImage]
 *      |-----[topImage]
 *   [Title]
 *   [MenuImage]
 *   [MenuText]
 * 
***********************************************/
public class ViewItemDownload : MonoBehaviour
{
    /// <summary>
    /// errorCode value that selects the storage-lack message instead of the generic failure text.
    /// </summary>
    private const int ERROR_OUT_OF_SPACE = 112;

    public TextMesh progressText;
    public Transform rateObj;
    public TextMesh stateText;

    public GameObject stateImage;

    public int progree = 0;

    /// <summary>
    /// Last state handed to SetState; setItem compares against it to skip redrawing an unchanged
    /// state.
    /// </summary>
    private int currentState = -1100;

    void Start()
    {
        SetProgress();
    }

    void SetProgress()
    {
        SetProgress(progree);
    }

    public void setItem(VideoDownloadInfo info)
    {
        SetProgress(info.progress);

        if (currentState == info.state)
        {
            return;
        }
        currentState = info.state;
        SetState(info);
    }

    private void SetProgress(int progress)
    {
        progree = progress;
        progressText.text = progree + "%";
        // The bar is driven by the material's _Rate float as a 0 to 1 fraction, so progress 45
        // shows "45%" and sets _Rate to 0.45.
        rateObj.GetComponent<Renderer>().material.SetFloat("_Rate", (float)progree / 100);
    }

    private void SetState(VideoDownloadInfo info)
    {
        int state = info.state;

        switch (state)
        {
            // Paused: hides the percent text and shows the localized pause text in Blue_1 with the
            // stop icon.
            case Download.Data.DownloadInfo.downloadType_pause:
                progressText.gameObject.SetActive(false);
                stateText.gameObject.SetActive(true);
                stateImage.SetActive(true);
                stateText.text = LanguageTool.Instance.GetValue("ViewItemDownload_Pause");
                stateText.color = UIColor.Blue_1;
                stateImage.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("UIImages/icon_downloand_stop");
                break;
            // Running: shows the percent text and the bar, and hides the state text and icon.
            case Download.Data.DownloadInfo.downloadType_process:
                progressText.gameObject.SetActive(true);
                rateObj.gameObject.SetActive(true);
                stateText.gameObject.SetActive(false);
                stateImage.SetActive(false);
                break;
            // Waiting: hides the percent text and the bar, and shows the waiting text in Blue_1
            // with the wait icon.
            case Download.Data.DownloadInfo.downloadType_wait:
                progressText.gameObject.SetActive(false);
                rateObj.gameObject.SetActive(false);
                stateText.gameObject.SetActive(true);
                stateImage.SetActive(true);
                stateText.text = LanguageTool.Instance.GetValue("DownloadButton_Waiting");
                stateText.color = UIColor.Blue_1;
                stateImage.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("UIImages/icon_downloand_wait");
                break;
            // Finished changes nothing, so the row keeps its previous state visuals.
            case Download.Data.DownloadInfo.downloadType_download_end:
                break;
            case Download.Data.DownloadInfo.downloadType_error:
                progressText.gameObject.SetActive(false);
                rateObj.gameObject.SetActive(false);
                stateText.gameObject.SetActive(true);
                stateImage.SetActive(true);
                stateImage.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("UIImages/icon_downloand_error");
                //添加上死因
                var outOfStorageException = LanguageTool.Instance.GetValue("ViewItemDownload_StorageLack");
                var otherException = LanguageTool.Instance.GetValue("ViewItemDownload_TaskFailed");
                // The failure text is shown in red: storage lack when errorCode equals
                // ERROR_OUT_OF_SPACE, the generic task-failed text for any other code.
                stateText.text = (info.errorCode == ERROR_OUT_OF_SPACE) ? outOfStorageException : otherException;
                stateText.color = UIColor.Red;
                break;
        }
    }
}
