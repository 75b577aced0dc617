/*
 * Moves a bird diagonally at the saved level's speed, reversing each axis at bounds taken from the
 * camera, and stops its animation while the game is paused or over; Shoot adds to the score and
 * destroys the bird.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bird to shoot: bounces inside the screen, above the bottom strip, while the game runs.
/// </summary>
public class Bird : MonoBehaviour {

	private float minX, maxX, minY, maxY, size = 0.125f, bottom = 0.45f;
	private float SPEEDX,SPEEDY;
	private GameManager gameManager;
	private static Dictionary<int, Game> gameData = InitDataGame.getDictionary();
	
	// Use this for initialization
	void Start () {
		// Range(-1, 2) gives -1, 0 or 1, and 0 becomes 1, so up-right is twice as likely as
		// down-left; both axes share the one sign.
		int direction = Random.Range(-1,2);
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		if(direction == 0){
			direction = 1;
		}
		SPEEDX = direction*gameData[PlayerPrefs.GetInt("level")].getBirdsSpeed();
		SPEEDY = direction*gameData[PlayerPrefs.GetInt("level")].getBirdsSpeed();
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height,0));
		
		// With a view spanning x ±1.5 and y ±1, the bounds come to x from -1.375 to 1.375 and y
		// from -0.425 to 0.875.
		minX = worldPosition.x * -1+size;
		minY = worldPosition.y * -1+size + bottom;
		maxX = worldPosition.x-size;
		maxY = worldPosition.y-size;
			
		transform.position = new Vector3(Random.Range(minX,maxX), Random.Range(minY,maxY), transform.position.z);
	}
	
	void FixedUpdate () {
		if(!gameManager.isFinished() && !gameManager.pauseActivated()){
		
			float positionX = transform.position.x;
			float positionY = transform.position.y;
					
			if(positionX <= minX || positionX >= maxX){
				SPEEDX = -SPEEDX;
			}
			
			if(positionY <= minY || positionY >= maxY){
				SPEEDY = -SPEEDY;
			}
			
			transform.position = new Vector3(transform.position.x+SPEEDX, transform.position.y+SPEEDY, transform.position.z);
		}else{
			tk2dAnimatedSprite tk2dAnim = GetComponent<tk2dAnimatedSprite>();
			tk2dAnim.Stop();
		}
	}
	
	public void Shoot(){
		gameManager.upScore();
		Destroy(gameObject);
	}
	
	public void speedUp(float speedUp){
		SPEEDX = speedUp*SPEEDX;
		SPEEDY = speedUp*SPEEDY;
	}

}
