/*
 * Swaps the shared material's texture to the pressed image on trigger enter, and back to the
 * normal image on exit or destroy; this affects every renderer that uses that material.
 */
using UnityEngine;

public class PlayerButtonState : MonoBehaviour {

	public Texture2D normalTex;
	public Texture2D downTex;
	
	public void onTriggerEnter(){
		GetComponent<Renderer>().sharedMaterial.mainTexture = downTex;
	}
		
	public void onTriggerExit(){
		GetComponent<Renderer>().sharedMaterial.mainTexture = normalTex;
	}
	
	void OnDestroy () {
		GetComponent<Renderer> ().sharedMaterial.mainTexture = normalTex;
	}

}
