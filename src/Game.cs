using UnityEngine;

/// <summary>
/// Holds one level's settings: the birds to kill, the creatures' per-tick speed and the cap on
/// death hazards alive at once.
/// </summary>
public class Game {
	
	private int birds;
	
	private float birdsSpeed;
	
	private int deaths;
	
	public Game(int birds, float birdsSpeed, int deaths){
		this.birds = birds;
		this.birdsSpeed = birdsSpeed;
		this.deaths = deaths;
	}
	
	public int getBirds(){
		return birds;
	}
	
	public float getBirdsSpeed(){
		return birdsSpeed;
	}
	
	public int getDeaths(){
		return deaths;
	}

}
