/*
 * Declares the tab click callback type and the search tab categories.
 */
using UnityEngine;

/// <summary>
/// 类描述：Tab选项点击响应.<br>
/// </summary>
public delegate void OnTabClick(GameObject sender);
//搜素的类别：搜索 ，文本，图片
public enum TitleTabType
{
    NONE,
    Search,
    Text,
    Image,
}

public class TitleTabItem {
    public string titleText;
    public TitleTabType tabType;
    public OnTabClick tabClickCallback;
    public GameObject tabObj;
}
