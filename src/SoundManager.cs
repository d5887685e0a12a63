using UnityEngine;

/// <summary>
/// The game's sounds, on the "SoundManager" resource.
/// </summary>
public class SoundManager : MonoBehaviour {

	[SerializeField]
	AudioSource _buySuccess;

	public void PlayBuySuccess()
	{
		_buySuccess.Play();
	}
}
