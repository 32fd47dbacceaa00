/*
 * Rotate just invokes the given callback at once, on the calling thread.
 */
using UnityEngine;

public class RotateController : Singleton<RotateController> {
	public void Rotate(Funk funk){
		funk ();
	}

	void Update () {
		
	}
	public delegate void Funk();
}
