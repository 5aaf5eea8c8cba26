/*
 * Shows an "index/total" page counter in a Text, with the index in orange rich text.
 */
using UnityEngine;
using UnityEngine.UI;



public class PagingTest : MonoBehaviour {

	private Text paging;

	public static string ORANGE_RICH_COLOR = "<color=#ffa500ff>*</color>";

	private static PagingTest instance;
	
	public static PagingTest GetInstance(){
		if(instance == null){
			instance = new PagingTest();
		}
		return instance;
	}


	
	void Start () {
		instance = this;
		paging = transform.GetComponent<Text>();
		gameObject.SetActive(false);
	}
	

	
	public void SetPaging(int index,int total)
	{
		// For example, SetPaging(3, 10) gives "<color=#ffa500ff>3</color>/10".
		string orange = ORANGE_RICH_COLOR.Replace("*",index+"");
		orange = orange + "/"+total;
		paging.text = orange;
	}
}
