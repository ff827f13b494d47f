using UnityEngine;

/// <summary>
/// Has no behaviour of its own, since Start is empty.
/// </summary>
public class LocalPushNotification : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
}
