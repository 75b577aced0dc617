/*
 * Moves a death hazard diagonally inside the visible area and bounces it off the edges, at the
 * speed given by the current level's entry in the shared level table. It spawns with an explosion
 * effect, freezes its animation while the game is paused or finished, and is removed by Shoot.
 * speedUp scales its velocity.
 */
using UnityEngine;
using System.Collections.Generic;

public class Death : MonoBehaviour {

	/// <summary>
	/// Bounds are mirrored from the top-right corner's world position and inset by size, and the
	/// floor is raised by bottom so the hazard stays above the lower band of the screen.
	/// </summary>
	private float minX, maxX, minY, maxY, minZ = 0.15f, maxZ = 0.16f, size = 0.15f, bottom = 0.45f;
	private float SPEEDX,SPEEDY;
	private GameManager gameManager;
	public GameObject FX_Death_Explosion;
	private static Dictionary<int, Game> gameData = InitDataGame.getDictionary();
	
	// Use this for initialization
	void Start () {
		// The direction is -1 or 1, since 0 is mapped to 1, so the hazard starts on a diagonal.
		int direction = Random.Range(-1,2);
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		if(direction == 0){
			direction = 1;
		}
		// Indexing throws if the saved level is not a key of the table, which holds levels 1 to
		// 500.
		SPEEDX = direction*gameData[PlayerPrefs.GetInt("level")].getBirdsSpeed();
		SPEEDY = direction*gameData[PlayerPrefs.GetInt("level")].getBirdsSpeed();
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height,0));
		
		minX = worldPosition.x * -1+size;
		minY = worldPosition.y * -1+size + bottom;
		maxX = worldPosition.x-size;
		maxY = worldPosition.y-size;
			
		transform.position = new Vector3(Random.Range(minX,maxX), Random.Range(minY,maxY), Random.Range(minZ,maxZ));	
		Instantiate(FX_Death_Explosion, new Vector3(transform.position.x, transform.position.y , transform.position.z + 0.1f), transform.rotation);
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
