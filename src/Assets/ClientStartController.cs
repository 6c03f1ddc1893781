using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sends the player's chosen country and the chosen server to the network layer.
/// </summary>
public class ClientStartController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void buttonConnectToServer(Button button) {
		// Expects a sibling named "Country" holding a Dropdown; the index is passed, not the
		// label.
		Immortal.setCountry(button.transform.parent.FindChild("Country").GetComponent<Dropdown>().value);
		NetworkManager.connectToServer (button.GetComponentInParent<ServerInfo>().info);
	}
}
