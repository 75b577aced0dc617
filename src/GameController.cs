/*
 * Handles scene navigation and the sound-toggle button. Start shows the button's current state,
 * and ClickSound flips the activeSound preference between "true" and "false" before redrawing the
 * button.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ActiveSound();
	}
	
	private void Menu(){
		Application.LoadLevel("Menu");
	}
	
	public void Game(){
		Application.LoadLevel("Game");
	}
	
	private void Shop(){
		Application.LoadLevel("Shop");
	}
	
	private void ClickSound(){
		// Any other stored value is left as it is, so the toggle does nothing until InitDataGame
		// has set its default.
		if("true".Equals(PlayerPrefs.GetString("activeSound"))){
			PlayerPrefs.SetString("activeSound", "false");
		}else if("false".Equals(PlayerPrefs.GetString("activeSound"))){
			PlayerPrefs.SetString("activeSound", "true");
		}
		ActiveSound();
	}

	public void GoToBirdsInvasion(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.shootinggame");
	}

	public void ActiveSound(){
		GameObject sound = GameObject.Find("Sound");
		if(sound != null){
			tk2dSprite soundSprite = sound.GetComponent<tk2dSprite>();
			if("true".Equals(PlayerPrefs.GetString("activeSound"))){
				soundSprite.SetSprite("boutton_sound_on");
			}else if("false".Equals(PlayerPrefs.GetString("activeSound"))){
				soundSprite.SetSprite("boutton_sound_off");
			}
		}
	}
		
}
