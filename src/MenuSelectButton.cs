/*
 * A menu entry that carries a tick mark and can be disabled. The constructor only stores its
 * values; SetButton later builds the prefab instance, and onSelectedChanged then shows or hides
 * the tick. onSelectedChanged uses gameObject, so SetButton must run first.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MenuSelectButton : MenuButton
{
	public bool hasSelected;
    public bool isSelectable;

    public MenuSelectButton(string _content, onMenuItemClick _call,bool _hasSelected,bool _isSelectable = true)
    {
        type = ButtonType.Select;
        content = _content;
        callback = _call;
        hasSelected = _hasSelected;
        isSelectable = _isSelectable;
	}

	public override GameObject SetButton(Transform parent,int _index){
		index = _index;
		string path = "Prefab/Menu/MenuButtonSelected";
        gameObject = Object.Instantiate(Resources.Load(path) as GameObject);
		gameObject.name = "MenuButton_" + index;
		gameObject.transform.SetParent (parent);
		gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.FindChild("Text").GetComponentInChildren<Text> ().text = content;
        gameObject.transform.FindChild("ImageSelected").gameObject.SetActive(hasSelected);
        // A button that is not selectable gets a dimmed background and gray text. Its raycasts are
        // turned off, so pointer clicks pass through it.
        isEnable = isSelectable;
        if (!isSelectable)
        {
            gameObject.GetComponent<Image>().color = new Color(0, 0, 0, 0.1f);
            gameObject.GetComponent<Image>().raycastTarget = false;
            gameObject.transform.FindChild("Text").GetComponentInChildren<Text>().color = Color.gray;
        }
        return gameObject;
	}

    public void onSelectedChanged(bool selected)
    {
        // Calls on a button that is not selectable are ignored, so its tick stays as it was built.
        if (isSelectable)
        {
            hasSelected = selected;
            gameObject.transform.FindChild("ImageSelected").gameObject.SetActive(hasSelected);
        }
    }

    /// <summary>
    /// This changes only the flag; a button that is already built keeps its look.
    /// </summary>
    public void setSelectable(bool selectable)
    {
        isSelectable = selectable;
    }
	
}
