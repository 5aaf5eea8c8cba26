/*
 * Holds one menu entry as plain data: its label, click callback, type and whether it can be
 * clicked. SetButton builds the on-screen button from a prefab under a parent and keeps that
 * instance, which OnButtonClick then passes to the callback. Both methods are virtual so
 * subclasses can change them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButton {

	public enum ButtonType
	{
		Normal,
		Select,
		Next,
	}

	public delegate void onMenuItemClick (GameObject sender);

    /// <summary>
    /// 菜单类型：选择项、下一级菜单、普通level
    /// </summary>
	public ButtonType type = ButtonType.Normal;
    /// <summary>
    /// 点击回调
    /// </summary>
	public onMenuItemClick callback;
	/// <summary>
	/// Position passed to SetButton, also used in the instance name, such as "MenuButton_2" for
	/// index 2.
	/// </summary>
	public int index = 0;
	public string content;
	public GameObject gameObject;
    /// <summary>
    /// 是否可点击
    /// </summary>
	public bool isEnable = true;

	public MenuButton ()
	{
	}

	/// <summary>
	/// 测试接口
	/// </summary>
	/// <param name="_content">按钮name</param>
	/// <param name="_call">按钮事件</param>
	public MenuButton (string _content, onMenuItemClick _call)
	{
		content = _content;
		callback = _call;
	}

	public MenuButton (string _content, onMenuItemClick _call, bool _enable)
	{
		content = _content;
		callback = _call;
		isEnable = _enable;
	}

	/// <summary>
	/// Changes only the flag; a button already built by SetButton keeps its look.
	/// </summary>
	public void setButtonEnable (bool enable)
	{
		isEnable = enable;
	}

	public virtual GameObject SetButton (Transform parent, int _index)
	{
		index = _index;
		//实例化
		string path = "Prefab/Menu/MenuButton";
		// Each call creates a new instance and replaces the stored reference.
		gameObject = MonoBehaviour.Instantiate (Resources.Load (path) as GameObject);
		gameObject.name = "MenuButton_" + index;
		//设置参数
		gameObject.transform.SetParent(parent);
		gameObject.transform.localScale=Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.FindChild("Text").GetComponentInChildren<Text>().text = content;

		// Disabled buttons are drawn almost transparent black, and UI raycasts ignore them.
		if (!isEnable) {
			gameObject.GetComponent<Image> ().color = new Color (0, 0, 0, 0.1f);
			gameObject.GetComponent<Image> ().raycastTarget = false;
		}
		return gameObject;

	}

    /// <summary>
    /// gridView子项被点击时的回调
    /// </summary>
	public virtual void OnButtonClick ()
	{
		// Before SetButton runs, gameObject is null and the callback receives null.
		if (callback != null) {
			callback (gameObject);
		}
	}
}
