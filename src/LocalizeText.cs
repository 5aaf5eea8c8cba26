using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour {

    public string stringId ;

	// Use this for initialization
	void Start () 
	{
        TextMesh tm = GetComponent<TextMesh>();
        if (tm != null) 
        {
            tm.text = LanguageTool.Instance.GetValue(stringId);
        }

		Text txt = GetComponent<Text> ();
		if (txt != null) {
			txt.text = LanguageTool.Instance.GetValue(stringId);
		}
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
