using UnityEngine;

// Facebook sign-in is not used: never logged in, never synchronized.
public class FacebookManager : MonoBehaviour {

	public bool IsLoggedIn
	{
		get { return false; }
	}

	public bool StorageSyncronized
	{
		get { return false; }
	}
}
