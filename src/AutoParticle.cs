/*
 * Hooks the object's enable and disable events but does nothing in either.
 */
using UnityEngine;

public class AutoParticle : MonoBehaviour {
	void OnEnable () {
	}

	void OnDisable ()
	{
	}
}
