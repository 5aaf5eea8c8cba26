using UnityEngine;

public delegate void OnTabClick(GameObject sender);

public class TitleTabItem {
    public string titleText;
    public TitleTabType tabType;
    public OnTabClick tabClickCallback;
    public GameObject tabObj;
}
