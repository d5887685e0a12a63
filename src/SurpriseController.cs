using UnityEngine;

/// <summary>
/// The surprise collectable's data: what it gives and how much.
/// </summary>
public class SurpriseController : MonoBehaviour {

	[SerializeField]
	eSurpriseType _surpriseType;

	[SerializeField]
	int _cantidad;

	public eSurpriseType SurpriseType
	{
		get { return _surpriseType; }
	}

	public int Cantidad
	{
		get { return _cantidad; }
	}
}
