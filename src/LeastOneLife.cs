/*
 * Floats its object up 0.01 units per physics tick and destroys it once one second has passed
 * since Start.
 */
using UnityEngine;

public class LeastOneLife : MonoBehaviour {

	private float timeElapsed, timeCreated, timeInGame = 1f, speedY = 0.01f;

	// Use this for initialization
	public void Start () {
		timeCreated = Time.time;	
	}
	
	public void FixedUpdate () {
		
		float positionY = transform.position.y + speedY;

		transform.position = new Vector3(transform.position.x, positionY, transform.position.z);

		timeElapsed = Time.time - timeCreated;
		if(timeElapsed >= timeInGame){
			Destroy(gameObject);
		}
	}

}
