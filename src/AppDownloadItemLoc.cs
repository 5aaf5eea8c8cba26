/*
 * On start, shows the localized lack-of-space string from LanguageTool in the lackSpace TextMesh.
 */
using UnityEngine;

public class AppDownloadItemLoc : MonoBehaviour
{

    public TextMesh lackSpace;


    void Start()
    {
        string lackSpaceValue = LanguageTool.Instance.GetValue("AppDownloadItem_LackSpace_Prefab");

        lackSpace.text = lackSpaceValue;

    }
}
