/*
 * A fireball waits to be clicked and destroys itself if ClickFireball is not called within two
 * seconds. On a click it plays a sound, hides its first child and uses its prefab name to choose
 * the opposite direction: a Left fireball flies right, a Top one flies down. Update then steps it
 * by speed each frame until it passes finish, and then destroys it. While it moves, its trigger
 * shoots the birds and death hazards it touches.
 */
using UnityEngine;
using System.Collections;

public class FireBall : MonoBehaviour {

	private float size = 1.5f, finish, speed = 0.035f, timeUp = 2f;
	private bool right = false, left = false, top = false, bottom = false, hasStarted = false;
	private Vector3 worldPosition;
	private AudioManager audioManager;
	
	// Use this for initialization
	void Start () {
		audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height,0));
		StartCoroutine(isUp(timeUp));
	}
	
	IEnumerator isUp(float timeUp){
		yield return new WaitForSeconds(timeUp);
        // Only an unclicked fireball expires here; a launched one is removed by Update.
        if(!hasStarted){
			Destroy(gameObject);
		}
    }
	
	// Update is called once per frame
	void Update () {
		if(hasStarted){
			if(right){
				if(transform.position.x < finish){
					transform.position = new Vector3(transform.position.x+speed, transform.position.y, transform.position.z);
					return;
				}
			}
			if(left){
				if(transform.position.x > finish){
					transform.position = new Vector3(transform.position.x-speed, transform.position.y, transform.position.z);
					return;
				}
			}
			if(bottom){
				if(transform.position.y > finish){
					transform.position = new Vector3(transform.position.x, transform.position.y - speed, transform.position.z);
					return;
				}
			}
			if(top){
				if(transform.position.y < finish){
					transform.position = new Vector3(transform.position.x, transform.position.y + speed, transform.position.z);
					return;
				}
			}
			// Reached when the active direction's target has been passed, or when no direction
			// flag is set because the name matched none of the four.
			Destroy(gameObject);
		}
	}
	
	public void ClickFireball(){
		// hasStarted makes any later click do nothing.
		if(!hasStarted){
			audioManager.playFireBall();
			hasStarted = true;
			transform.GetChild(0).gameObject.SetActive(false);
			string objectName = Utils.getGameObjectName(this.name);
			if(objectName.Equals("FireballLeft")){
				goToRight();
			}else if(objectName.Equals("FireballRight")){
				goToLeft();
			}else if(objectName.Equals("FireballTop")){
				goToBottom();
			}else if(objectName.Equals("FireballBottom")){
				goToTop();
			}
		}
	}
	
	void OnTriggerEnter(Collider collider){
		if(hasStarted){
			if(collider.tag.Equals("Piaf")){
				Bird bird = collider.gameObject.GetComponent<Bird>();
				bird.Shoot();
			}else if(collider.tag.Equals("Death")){
				Death death = collider.gameObject.GetComponent<Death>();
				death.Shoot();
			}
		}
	}
	
	public void goToRight(){
		// Targets come from the top-right corner's world position. For example, if that x is 2,
		// rightward flight ends past x = 3.5.
		finish = worldPosition.x + size;
		right = true;
	}
	
	public void goToLeft(){
		finish = worldPosition.x - size*2;
		left = true;
	}
	
	public void goToBottom(){
		finish = worldPosition.y - size*2;
		bottom = true;
	}
	
	public void goToTop(){
		finish = worldPosition.y + size;
		top = true;
	}

}
