using UnityEngine;

public class GuardController : MonoBehaviour {

	// The hand that holds the bus once it has collided.
	[SerializeField]
	Transform _handTransform;

	public Transform HandTransform
	{
		get { return _handTransform; }
	}
}
