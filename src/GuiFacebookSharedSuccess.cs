/*
 * A component that holds a single Failed flag, which other code sets and reads.
 */
using UnityEngine;

public class GuiFacebookSharedSuccess : MonoBehaviour {

	public bool Failed { get; set; }
}
