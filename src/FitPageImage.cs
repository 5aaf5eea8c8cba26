/*
 * Scales this UI element once at start so its rect covers the world-space bounds of the parent
 * object's renderer, with small fixed extra amounts added to each axis.
 */
using UnityEngine;

public class FitPageImage : MonoBehaviour {
	// Use this for initialization
	void Start () {
		RectTransform rect = GetComponent<RectTransform> ();
		GameObject grid = rect.parent.gameObject;

		float scaleY = grid.GetComponent<Renderer>().bounds.size.y / 
			(rect.rect.height * grid.transform.parent.localScale.y * grid.transform.localScale.y);
		float scaleX = grid.GetComponent<Renderer>().bounds.size.x / 
			(rect.rect.width * grid.transform.parent.localScale.x * grid.transform.localScale.x);
		
		transform.localScale = new Vector3 (scaleX+0.00003f, scaleY+0.000055f, 1);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
