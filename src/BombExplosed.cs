/*
 * Calls Shoot on any Piaf- or Death-tagged collider entering this trigger, picking the component
 * by tag.
 */
using UnityEngine;

public class BombExplosed : MonoBehaviour {
	
	void OnTriggerEnter(Collider collider){
		if(collider.tag.Equals("Piaf")){
			Bird bird = collider.gameObject.GetComponent<Bird>();
			bird.Shoot();
		}else if(collider.tag.Equals("Death")){
			Death death = collider.gameObject.GetComponent<Death>();
			death.Shoot();
		}
	}
}
