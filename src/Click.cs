/*
 * Turns a left click into a gun shot while a round is running. Clicks on a bomb or fireball are
 * left to those objects, and clicks in the bottom fifth of the screen are ignored. A valid shot
 * plays the gun sound, spawns the gun effect at the click and passes every collider under the
 * cursor to GameManager.doHit.
 */
using UnityEngine;

public class Click : MonoBehaviour {

    public GameObject FX_Gun;
    private int timeElapsed;
    private float lastUpdate;
    private GameManager gameManager;
    private AudioManager audioManager;
    



	// Use this for initialization
	void Start () {
	    gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!gameManager.isFinished() && !gameManager.pauseActivated() && gameManager.isGameStarted())
        {
			bool isBomb = false;
			
			if (Input.GetMouseButtonDown(0)) {
				
			  	Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
 
				foreach (RaycastHit hit in Physics.RaycastAll(ray)){
					if(hit.collider.tag.Equals("Bomb") || hit.collider.tag.Equals("Fireball")){
						isBomb = true;
					}
				}
				
			}

			if(Input.GetMouseButtonDown(0) && !isBomb){
			 // Screen y grows upward, so with a height of 1000 only clicks above 200 pixels count.
			 if(Input.mousePosition.y > Screen.height/5.0f){
			    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
 
				RaycastHit[] hits = Physics.RaycastAll(ray);
				
				if(!gameManager.isFinished() && !gameManager.pauseActivated()){
					audioManager.playGun();
					
					Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					Instantiate(FX_Gun, new Vector3(point.x,point.y, 0f), Quaternion.identity);
					
				    foreach (RaycastHit hit in hits) {
				   
						gameManager.doHit(hit.collider);
				
				    }
				}
			  }
			}
		
		}
	}
}
