using UnityEngine;
using System.Collections.Generic;
public class ChooseMaterial : MonoBehaviour {

	public List<Material> materiallist;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ChangeMaterial(int level)
	{
		// level is 1-based: level 1 selects materiallist[0].
		gameObject.renderer.material = materiallist[level-1];
	}
}
