/*
 * Each LateUpdate copies the render queue of the draw call holding this object's UITexture onto
 * its renderer's material, skipping frames without a renderer, material or draw call.
 */
using UnityEngine;

public class LWFUIHelper : MonoBehaviour {
	private UITexture tex;
	public int renderQueue;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void LateUpdate(){
		if(!tex){
			tex = gameObject.GetComponent<UITexture>();
		}
		
		if(!gameObject.renderer){
			return;
		}
		
		if(!gameObject.renderer.material){
			return;
		}
		if(!tex.drawCall){
			return;
		}
		
		renderQueue = tex.drawCall.renderQueue;
			
		if(gameObject.renderer.material.renderQueue != renderQueue){
			gameObject.renderer.material.renderQueue = renderQueue;
		}
	}
}
