/*
 * On start, writes localized text from LanguageTool into the update scene's title, cancel, update,
 * force-update, retry and downloading labels; a missing key throws before the remaining labels are
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateSceneLoc : MonoBehaviour
{

    public Text Title;

    public Text CancelButton;

    public Text UpdateButton;

    public Text ForceUpdateButton;

    public Text RetryButton;

    public Text DownloadingTitle;

    // Use this for initialization
    void Start()
    {
        string title = LanguageTool.Instance.GetValue("UpdateScene_Title_Prefab");
        Title.text = title;

        string cancelButton = LanguageTool.Instance.GetValue("UpdateScene_CancelButton_Prefab");
        CancelButton.text = cancelButton;

        string updateButton = LanguageTool.Instance.GetValue("UpdateScene_UpdateButton_Prefab");
        UpdateButton.text = updateButton;
        // The force-update button shows the same string as the normal update button; no separate
        // key is read.
        ForceUpdateButton.text = updateButton;

        string retryButton = LanguageTool.Instance.GetValue("UpdateScene_RetryButton_Prefab");
        RetryButton.text = retryButton;

        string downloadingButton = LanguageTool.Instance.GetValue("UpdateScene_DownloadingTitle_Prefab");
        DownloadingTitle.text = downloadingButton;
    }


}
