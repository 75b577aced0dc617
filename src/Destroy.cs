/*
 * Removes its object destroyTime seconds after its first physics tick, using a waiting coroutine.
 */
using UnityEngine;
using System.Collections;

public class Destroy : MonoBehaviour {

	public float destroyTime;
	
	void FixedUpdate () {
		StartCoroutine(Wait(destroyTime));
	}
 
	IEnumerator Wait(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		Destroy(this.gameObject);
 	}

}
