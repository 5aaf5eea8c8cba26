/*
 * Creates a placeholder under a parent from a Resources prefab: the network-error prefab with
 * localized text replacing the given tips, or the search-empty prefab with the tips as passed. It
 * centers the prefab and writes the text into its child TextMesh.
 */
using UnityEngine;

public class EmptyTips : MonoBehaviour {

	public static GameObject ShowEmpty(Transform parent,string tips,bool isNetError){
		GameObject obj = null;
		if(isNetError){
             tips = LanguageTool.Instance.GetValue("EmptyTips_NetError"); 
			obj = Instantiate(Resources.Load("prefab/WiFi_1")) as GameObject;
		}
		else{
			obj = Instantiate(Resources.Load("prefab/SearchEmpty")) as GameObject;
		}
		obj.transform.SetAsLastSibling();
		obj.transform.parent = parent;

		// Cancels the parent's x scale, so a parent scale of 0.5 gives a ratio of 2.
		float ratio = 1 / parent.localScale.x;
		obj.transform.localScale = new Vector3(ratio,ratio,ratio);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		GameObject textObj = obj.transform.FindChild("GameObject").gameObject;
		textObj.GetComponent<TextMesh>().text = tips;
        
		return obj;
	}
}
