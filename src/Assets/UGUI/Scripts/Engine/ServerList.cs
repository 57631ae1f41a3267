/*
 * Server-selection screen. Start wires the close button first. If NetworkConnection.serverIP
 * already parses as an IP address, it jumps straight to the lobby panel. Otherwise it prefills the
 * IP field from PlayerPrefs and hooks the preset and enter buttons. Both buttons set serverIP and
 * call moveNext, which makes sure a NetworkConnection exists and shows the lobby panel one second
 * later.
 */
using UnityEngine;

public class ServerList : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObjectVisitor.FindChild(gameObject, "btnClose").GetComponent<UIButton>().onClick.Add(new EventDelegate( 
		                                                                                      new EventDelegate.Callback(()=>{
			close();
		})) );
		
		System.Net.IPAddress ip;		
		// Close is wired before this check, so it works even when the other buttons are never
		// hooked up.
		if( System.Net.IPAddress.TryParse( NetworkConnection.serverIP, out ip ) ) {
			showLobby();
			return;
		}
		
		string ip_string = PlayerPrefs.GetString("server_ip");
		// GetString gives an empty string for a missing key, so the field is filled only when an
		// address was saved before.
		if( ip_string.Length > 0 ) {
			GameObjectVisitor.FindChild(gameObject, "IP").GetComponent<UIInput>().value = ip_string;
		}
		
		GameObjectVisitor.FindChild(gameObject, "btnAliCloud1").GetComponent<UIButton>().onClick.Add(new EventDelegate( 
		                                                                                      new EventDelegate.Callback(()=>{
			NetworkConnection.serverIP = "203.0.113.10"; 
			moveNext();
		})) );
		
		GameObjectVisitor.FindChild(gameObject, "btnEnter").GetComponent<UIButton>().onClick.Add(new EventDelegate( 
		                                                                                      new EventDelegate.Callback(()=>{
			string ipString = GameObjectVisitor.FindChild(gameObject, "IP").GetComponent<UIInput>().value;
			
			System.Net.IPAddress ip;		
			// An unparsable entry shows label_error for one second. The activeSelf check stops
			// repeated clicks from starting more hide timers while the label is visible.
			if( !System.Net.IPAddress.TryParse( ipString, out ip ) ) {
				GameObject error = GameObjectVisitor.FindChild(gameObject, "label_error");
                if (!error.activeSelf)
                {
                    error.SetActive(true);
                    DelayExecute.Perform(1f, () => { error.SetActive(false); });
                }
				return;
			}
			
			// The address is saved only after it parses, so the prefill never restores an invalid
			// entry.
			PlayerPrefs.SetString("server_ip", ipString);
			PlayerPrefs.Save();

			NetworkConnection.serverIP = ipString;
			
			moveNext();
		})) );
	}

	void moveNext() {
		// An existing RakNetConnection object is reused, so moving on again does not add a second
		// NetworkConnection.
		if (GameObject.Find("RakNetConnection") == null)
		{
			GameObject RakNetGO = new GameObject("RakNetConnection");
			RakNetGO.AddComponent<NetworkConnection>();
		}
		DelayExecute.Perform(1.0f, () =>
		{
			showLobby();
		});
	}

	void close() {
		Application.LoadLevel ("ui");
	}
	
	void showLobby() {
		
		// Hides this screen's Container and shows the sibling HUPannel, found through the parent,
		// with the chosen address in IPCurrent.
		GameObjectVisitor.FindChild(gameObject, "Container").SetActive(false);
		
		GameObject ccs = GameObjectVisitor.FindChild(gameObject.transform.parent.gameObject, "HUPannel");
		ccs.SetActive(true);
		GameObjectVisitor.FindChild(ccs, "IPCurrent").GetComponent<UILabel>().text = NetworkConnection.serverIP;
	}
}
