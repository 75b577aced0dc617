using UnityEngine;

/// <summary>
/// Plays the game's sounds through the object's AudioSource, only while the sound is on.
/// </summary>
public class AudioManager : MonoBehaviour {

	public AudioClip gun, death, fireBall, fireBomb, bombExplosed, feuDartifice;
	
	public void playGun(){
		play(gun);
	}
	
	public void playDeath(){
		play(death);
	}
	
	public void playFireBall(){
		play(fireBall);
	}
	
	public void playFireBomb(){
		play(fireBomb);
	}
	
	public void playBombExplosed(){
		play(bombExplosed);
	}
	
	public void playFeuDartifice(){
		play(feuDartifice);
	}
	
	private void play(AudioClip clip){
		if("true".Equals(PlayerPrefs.GetString("activeSound"))){
			GetComponent<AudioSource>().PlayOneShot(clip);
		}
	}

}
