/*
 * On start, fills the five SD-card screen labels (video, gallery and music buttons, the new-card
 * notice and the open-app hint) with localized strings from LanguageTool.
 */
using UnityEngine;
using UnityEngine.UI;

public class SdCardMounted : MonoBehaviour
{
    /// <summary>
    /// 显示 视频
    /// </summary>
    public Text VideoBtn;
    /// <summary>
    /// 显示 图片
    /// </summary>
    public Text GalleryBtn;
    /// <summary>
    /// 显示 音乐
    /// </summary>
    public Text MusicBtn;

    public Text NewSDCardExit;

    public Text OpenAppWaysBelow;



    void Start()
    {
        // A missing key makes GetValue throw KeyNotFoundException, leaving this and every later
        // label unset.
        string video = LanguageTool.Instance.GetValue("SdCardMounted_VideoButton_Prefab");
        VideoBtn.text = video;

        string gallery = LanguageTool.Instance.GetValue("SdCardMounted_GalleryButton_Prefab");
        GalleryBtn.text = gallery;

        string music = LanguageTool.Instance.GetValue("SdCardMounted_MusicButton_Prefab");
        MusicBtn.text = music;
        
        string sdCard = LanguageTool.Instance.GetValue("SdCardMounted_HasCheckedNewSDCard_Prefab");       
        NewSDCardExit.text = sdCard;

        string openApplications = LanguageTool.Instance.GetValue("SdCardMounted_OpenApplications_Prefab");
       
        OpenAppWaysBelow.text = openApplications;
    }

}
