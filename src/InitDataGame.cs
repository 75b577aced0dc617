/*
 * Builds the static level table for levels 1 to 500 and sets first-run preferences. Each level
 * adds two birds to kill, so level 1 needs 12. Every fifth level raises speed by 0.002 while it is
 * below 0.035, and deaths by one up to 10. So levels 1 to 4 have speed 0.005 and 3 deaths, and
 * level 5 has 0.007 and 4.
 */
using UnityEngine;
using System.Collections.Generic;

public class InitDataGame : MonoBehaviour {

	private static Dictionary<int, Game> dictionary;
	private static float speedBirds;
	private static float speedUpValue = 0.002f;
	private static int maxDeaths = 10;
	private static int birds;
	private static float maxSpeedUp = 0.035f;
	private static float speedUp = 0.005f;
	
	// Use this for initialization
	void Start () {
		// Sets default preferences on first run: level 1, sound on and a player id.
		if(!PlayerPrefs.HasKey("level")){
			PlayerPrefs.SetInt("level", 1);
		}
		if(Utils.isNullOrEmpty(PlayerPrefs.GetString("activeSound"))){
			PlayerPrefs.SetString("activeSound", "true");
		}
		if(Utils.isNullOrEmpty(PlayerPrefs.GetString("GUID"))){
			PlayerPrefs.SetString("GUID", System.Guid.NewGuid().ToString());
		}
		initGame();
	}
	
	public static void initGame(){
		dictionary = new Dictionary<int, Game>();
		int deaths = 3;
		int count = 0;
		int birds = 10;
		float speed = speedUp;
		for(int i = 1 ; i <= 500 ; i++){
			count++;
			if(count == 5){
				if(speed < maxSpeedUp){
					speed += speedUpValue;
				}
				if(deaths < maxDeaths){
					deaths++;
				}
				count = 0;
			}
			birds += 2;
			dictionary.Add(i, new Game(birds, speed, deaths));
		}
	}
	
	public static Dictionary<int,Game> getDictionary(){
		// Building on demand lets static field initializers in other classes read the table before
		// any Start runs.
		if(dictionary == null){
			initGame();
		}
		return dictionary;
	}

}
