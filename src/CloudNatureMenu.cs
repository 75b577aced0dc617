/*
 * Drifts a cloud rightward at a random per-tick speed between 0.005 and 0.02, starting at x = -3
 * at a random height and depth, and destroys it once x passes 10.
 */
using UnityEngine;

public class CloudNatureMenu : MonoBehaviour {
	
	private float currentSpeed;
	private float minSpeed = 0.005f, maxSpeed = 0.02f, popX = -3f, minY = -0.5f, maxY = 1.0f
	, minZ = -1.5f, maxZ = -1.0f, out_of_screen = 10f;
	
	public void Start () {
		currentSpeed = Random.Range(minSpeed,maxSpeed);
		float popY = Random.Range(minY,maxY);
		float popZ = Random.Range(minZ, maxZ);
		transform.position = new Vector3(popX, popY, popZ);
	}

	public void FixedUpdate () {
		if(transform.position.x > out_of_screen){
			Destroy(gameObject);
		}
		transform.position = new Vector3(transform.position.x+currentSpeed, transform.position.y, transform.position.z);
	}

}
