using UnityEngine;

public class UVAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
    private float uvx = 0;

	// Update is called once per frame
    void Update()
    {
        // Scrolls the main texture left at 2 UV units per second.
        uvx -= 2 * Time.deltaTime;
        renderer.material.SetTextureOffset("_MainTex", new Vector2(uvx, 0));
    }
}
