using UnityEngine;

public class PVPGroupLevelChange : MonoBehaviour 
{
	public GameObject closebutton;
	// Use this for initialization
	void Start () 
	{
		// Assignment replaces any other click handler on closebutton.
		UIEventListener.Get(closebutton).onClick = OnClickCloseButton;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnClickCloseButton(GameObject button)
	{
	    // Hides without destroying, so the panel can reopen.
	    gameObject.SetActive(false);
	}
}
