/*
 * Sets the attached Text at start to the localized value for stringid.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadLocalText : MonoBehaviour {
	
	public string stringid = "Gallery";
	
	void Start () {
		
		gameObject.GetComponent<Text>().text = (LanguageTool.Instance.GetValue(stringid));

	}

}
