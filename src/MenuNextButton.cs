/*
 * Describes a menu item that can open a submenu. The constructor stores its text, callback,
 * submenu flag and enabled state, and SetButton later builds its scene object from a prefab under
 * the given parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuNextButton : MenuButton
{
    public bool hasNext = true;

    public MenuNextButton(string _content, onMenuItemClick _call, bool _hasNext = true,bool enable = true)
    {
        type = ButtonType.Next;
        content = _content;
        callback = _call;
        hasNext = _hasNext;
        isEnable = enable;
    }

    public override GameObject SetButton(Transform parent, int _index)
    {
        index = _index;
        string prefabPath = "Prefab/Menu/MenuButtonNext";
        gameObject = GameObject.Instantiate(Resources.Load(prefabPath) as GameObject);
        // Named by list position, so the third item becomes MenuButton_2.
        gameObject.name = "MenuButton_" + index;
        gameObject.transform.SetParent(parent);
        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localPosition = Vector3.zero;
        

        gameObject.transform.FindChild("Text").GetComponentInChildren<Text>().text = content;
        // The arrow icon is shown only when hasNext is true.
        gameObject.transform.FindChild("ImageNext").gameObject.SetActive(hasNext);

        if(!isEnable)
        {
            // A disabled item is dimmed and stops being a raycast target, so pointer and gaze rays
            // pass through it; MenuManager also skips it when stepping.
            gameObject.GetComponent<Image>().color = new Color(0, 0, 0, 0.1f);
            gameObject.GetComponent<Image>().raycastTarget = false;
            gameObject.transform.FindChild("Text").GetComponentInChildren<Text>().color = Color.gray;
            gameObject.transform.FindChild("ImageNext").GetComponent<Image>().color = Color.gray;
        }
        
        return gameObject;
    }
}
