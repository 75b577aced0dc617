using UnityEngine;

public class BirdMenu : MonoBehaviour {
	
	private float SPEEDX,SPEEDY;
	private float minX, maxX, minY, maxY, minZ = -1.9f, maxZ = -1.99f, size = 0.125f;
	public float SPEED;

	// Use this for initialization
	void Start () {
		// Random.Range with ints excludes the upper bound, so direction is -1, 0 or 1; 0 is forced
		// to 1 so the bird never stands still.
		int direction = Random.Range(-1,2);
		if(direction == 0){
			direction = 1;
		}
		SPEEDX = SPEED*direction;
		SPEEDY = SPEED*direction;
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height,0));
		
		// Bounds mirror the top-right world corner, assuming the camera is centred on the origin,
		// and are shrunk by size so the sprite stays on screen.
		minX = worldPosition.x * -1+size;
		minY = worldPosition.y * -1+size;
		maxX = worldPosition.x-size;
		maxY = worldPosition.y-size;
			
		transform.position = new Vector3(Random.Range(minX,maxX), Random.Range(minY,maxY), Random.Range(minZ,maxZ));	
	}
	
	void FixedUpdate () {
		float positionX = transform.position.x;
		float positionY = transform.position.y;
			
		// Speed is applied per physics step, not scaled by time, so the motion rate depends on the
		// fixed timestep.
		if(positionX <= minX || positionX >= maxX){
			SPEEDX = -SPEEDX;
		}
		if(positionY <= minY || positionY >= maxY){
			SPEEDY = -SPEEDY;
		}
			
		transform.position = new Vector3(transform.position.x+SPEEDX, transform.position.y+SPEEDY, transform.position.z);
	}
}
