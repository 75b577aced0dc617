/*
 * Works like Death, but the hazard enters from above. It spawns at y = 1.5 at a random x and falls
 * with a random speed factor until it is inside the play area, then bounces within it. Horizontal
 * bouncing applies from the start, vertical bouncing only after entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathPopEnHaut : MonoBehaviour {

	private float minX, maxX, minY, maxY, minZ = 0.15f, maxZ = 0.16f, size = 0.15f, bottom = 0.45f;
	private float SPEEDX,SPEEDY, SPEED;
	private GameManager gameManager;
	public GameObject FX_Death_Explosion;
	public float SPEED_RANGE_LOW, SPEED_RANGE_HIGH;
	private bool isEntered = false;
	private static Dictionary<int, Game> gameData = InitDataGame.getDictionary();
	
	// Use this for initialization
	void Start () {
		int direction = Random.Range(-1,2);
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		if(direction == 0){
			direction = 1;
		}
		SPEED = Random.Range(SPEED_RANGE_LOW, SPEED_RANGE_HIGH);
		SPEEDX = SPEED*direction*gameData[PlayerPrefs.GetInt("level")].getBirdsSpeed();
		// SPEEDY is negative here, so the hazard starts moving down. The level speed is multiplied
		// by the random factor.
		SPEEDY = SPEED*-1*gameData[PlayerPrefs.GetInt("level")].getBirdsSpeed();
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height,0));
		
		minX = worldPosition.x * -1+size;
		minY = worldPosition.y * -1+size + bottom;
		maxX = worldPosition.x-size;
		maxY = worldPosition.y-size;
		
		transform.position = new Vector3(Random.Range(minX,maxX), 1.5f , Random.Range(minZ,maxZ));	
	}
	
	void FixedUpdate () {
		if(!gameManager.isFinished() && !gameManager.pauseActivated()){
			
			float positionX = transform.position.x;
			float positionY = transform.position.y;
					
			if(positionX <= minX || positionX >= maxX){
				SPEEDX = -SPEEDX;
			}
				
			if(!isEntered){
				// Entry ends once y is more than 0.5 below maxY. For example, with maxY at 1.0 the
				// hazard keeps falling while y is at least 0.5, with no vertical bounce check
				// until then.
				if(((positionY+0.5f) >= maxY)){
					transform.position = new Vector3(transform.position.x+SPEEDX, transform.position.y+SPEEDY, transform.position.z);
				}else{
					// The tick that sets this flag does not move the hazard.
					isEntered = true;
				}
			}else{
				if(positionY <= minY || positionY >= maxY){
					SPEEDY = -SPEEDY;
				}
				
				transform.position = new Vector3(transform.position.x+SPEEDX, transform.position.y+SPEEDY, transform.position.z);
			}
		}else if(gameManager.pauseActivated()){
			tk2dAnimatedSprite tk2dAnim = GetComponent<tk2dAnimatedSprite>();
			tk2dAnim.Stop();
		}else if(gameManager.isFinished()){
			tk2dAnimatedSprite tk2dAnim = GetComponent<tk2dAnimatedSprite>();
			tk2dAnim.Stop();
		}
	}
	
	public void Shoot(){
		Instantiate(FX_Death_Explosion, transform.position, transform.rotation);
		Destroy(gameObject);
	}
	
	public void speedUp(float speedUp){
		SPEEDX = speedUp*SPEEDX;
		SPEEDY = speedUp*SPEEDY;
	}

}
