/*
 * Runs one level. Start reads the saved level, fills the level, target and score texts from the
 * level table and picks one of five random skies, and StartGame begins play. While the round is
 * started, not finished and not paused, Update counts the 30-second clock down and every quarter
 * second may spawn a bird, a death hazard, a bomb or a fireball. A round is lost by timing out or
 * by shooting a death hazard, and won by killing enough birds, which saves the next level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// pause doubles as the paused flag, because pauseActivated reads its active state.
    /// </summary>
    public GameObject piaf, death, timeText, startGame, endGame, winGame, bomb, bombAnimated, deathEndGame, timeUpEndGame,
				pause, fireballRight, fireballLeft, fireballBottom, fireballTop;
	private int maxDeaths, birdsToKilled;
	/// <summary>
	/// finish blocks both Update branches and the input in Click; nothing in this class sets it
	/// back to false.
	/// </summary>
	private bool gameStarted = false, finish = false;
	/// <summary>
	/// time is the countdown in seconds; maxPiafs caps how many birds are alive at once.
	/// </summary>
	private int time = 30, birdsKilled, maxPiafs = 10;
	private float lastUpdate, lastUpdateForBirds;
	private GameObject scoreText, currentBomb;
	private GameController gameController;
	private AudioManager audioManager;
	private int level;
	private float speedUp = 1.08f, currentSpeed;
	private static Dictionary<int, Game> gameData = InitDataGame.getDictionary();
    // Use this for initialization
    public void Start () {
		audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		scoreText = GameObject.Find("Score_Text");
		startGame.SetActive(true);
		level = PlayerPrefs.GetInt("level");

		tk2dTextMesh levelMesh = GameObject.Find("Level_Text").GetComponent<tk2dTextMesh>();
		levelMesh.text = "Level " + level;
		levelMesh.Commit();
		
		birdsToKilled = gameData[level].getBirds();
		
		tk2dTextMesh birdsMesh = GameObject.Find("Birds_Text").GetComponent<tk2dTextMesh>();
		birdsMesh.text = "" + birdsToKilled;
		birdsMesh.Commit();
        
        maxDeaths = gameData[level].getDeaths();

        updateBirdsKilled();

		GameObject sky = GameObject.Find("Sky");
		
		int random = Random.Range(0,5);

		if(random == 0){
			sky.GetComponent<tk2dSprite>().SetSprite("Background1");
		}else if(random == 1){
			sky.GetComponent<tk2dSprite>().SetSprite("Background2");
		}else if(random == 2){
			sky.GetComponent<tk2dSprite>().SetSprite("Background3");
		}else if(random == 3){
			sky.GetComponent<tk2dSprite>().SetSprite("Background4");
		}else if(random == 4){
			sky.GetComponent<tk2dSprite>().SetSprite("Background5");
		}
        
    }
	
	private void createPiaf(GameObject creature){
		GameObject newCreature = (GameObject)Instantiate(creature, new Vector3(0f, 0f, Random.Range(0.5f,0.6f)), Quaternion.identity);
        newCreature.SetActive(true);
	}
	
    // Update is called once per frame
    public void Update () {
		// oneSecondElapsed ticks the clock and redraws Time_Text, so it sits last in the condition
		// and only runs while play is live. The win check runs once per second, so a win can show
		// up to a second late, and if time hits 0 on that tick the loss is taken.
		if(gameStarted && !isFinished() && !pauseActivated() && oneSecondElapsed()){
			if(time <= 0){
				EndGame(false);
			}else if(birdsKilled >= birdsToKilled){
				WinGame();
			}
        }
        
        
        // A roll of 0 to 99 drives spawning. Above 20 (79 of 100 rolls), a bird spawns if there
        // are fewer than maxPiafs; otherwise, including when birds are at their cap, a death
        // hazard spawns if below the level's cap. Separately, 97 to 99 spawns a bomb when none
        // exists, and 94 to 96 spawns a fireball from a random edge when none exists.
        if(gameStarted && !isFinished() && !pauseActivated() && oneSplitSecondElapsed()){
			int alea = Random.Range(0,100);
			if(alea > 20 && GameObject.FindGameObjectsWithTag("Piaf").Length < maxPiafs) {
				GameObject newPiaf = (GameObject)Instantiate(piaf, new Vector3(0f, 0f, 0f), Quaternion.identity);
				newPiaf.SetActive(true);
			}else if(GameObject.FindGameObjectsWithTag("Death").Length < maxDeaths) {
				GameObject newDeath = (GameObject)Instantiate(death, new Vector3(0f, 0f, 0f), Quaternion.identity);
				newDeath.SetActive(true);
			}

			if(GameObject.FindWithTag("Bomb") == null && alea > 96){
			
				Vector3 worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height,0));
				// Uses the same bounds formula as Death, with the smaller 0.125 inset.
				float size = 0.125f, bottom = 0.45f;
				
				float minX = worldPosition.x * -1+size;
				float minY = worldPosition.y * -1+size + bottom;
				float maxX = worldPosition.x-size;
				float maxY = worldPosition.y-size;
	
				GameObject bombe = (GameObject)Instantiate(bomb, new Vector3(Random.Range(minX,maxX), Random.Range(minY,maxY), -0.1f), Quaternion.identity);
				bombe.SetActive(true);
				// ClickBomb later reads currentBomb, so it must point at the live bomb.
				currentBomb = bombe;
				
			}else if(GameObject.FindWithTag("Fireball") == null && alea > 93 && alea <= 96){
				alea = Random.Range(0,4);
				if(alea == 0){
					GameObject fireball = (GameObject)Instantiate(fireballLeft, fireballLeft.transform.position, fireballLeft.transform.rotation);
					fireball.SetActive(true);
				}else if(alea == 1){
					GameObject fireball = (GameObject)Instantiate(fireballRight, fireballRight.transform.position, fireballRight.transform.rotation);
					fireball.SetActive(true);
				}else if(alea == 2){
					GameObject fireball = (GameObject)Instantiate(fireballBottom, fireballBottom.transform.position, fireballBottom.transform.rotation);
					fireball.SetActive(true);
				}else if(alea == 3){
					GameObject fireball = (GameObject)Instantiate(fireballTop, fireballTop.transform.position, fireballTop.transform.rotation);
					fireball.SetActive(true);
				}
			}
        }
		
	}
	
	/// <summary>
	/// Birds are matched by tag but death hazards by name, so any collider whose name contains
	/// Death ends the round as a loss.
	/// </summary>
	public void doHit(Collider collider){
		if(collider.tag.Equals("Piaf")) {
			Bird bird = collider.gameObject.GetComponent<Bird>();
			bird.Shoot();
		}else if(collider.name.Contains("Death")){
			audioManager.playDeath();
			EndGame(true);
		}
	}
	
	private void updateBirdsKilled(){	
		tk2dTextMesh scoreMesh = scoreText.GetComponent<tk2dTextMesh>();
		scoreMesh.text = "" + birdsKilled + "/" + birdsToKilled;
		scoreMesh.Commit();
	}
	
	public bool isFinished(){
		return finish;
	}
	
	public bool pauseActivated(){
		return pause.activeSelf;
	}
	
	public void Pause(){
		if(!finish){
			pause.SetActive(true);
		}
		
	}
	
	public void UnPause(){
        if(!finish){
            pause.SetActive(false);
            foreach (GameObject piaf in GameObject.FindGameObjectsWithTag("Piaf"))
            {
                tk2dAnimatedSprite tk2dAnim = piaf.GetComponent<tk2dAnimatedSprite>();
                tk2dAnim.Play();
            }
		}
	}
	
	public bool oneSecondElapsed(){
		// Skipping while paused leaves lastUpdate old, so the first check after unpausing ticks at
		// once.
		if(!pauseActivated() && Time.time - lastUpdate >= 1.0f){
			time--;
			lastUpdate = Time.time;
			tk2dTextMesh textMesh = GameObject.Find("Time_Text").GetComponent<tk2dTextMesh>();
			textMesh.text = "" + time;
			textMesh.Commit();
			return true;
		}
		return false;
	}

	public bool oneSplitSecondElapsed(){
		if(!pauseActivated() && Time.time - lastUpdateForBirds >= 0.25f){
			lastUpdateForBirds = Time.time;
			return true;
		}
		return false;
	}


	IEnumerator WaitForRequest(WWW www){
		yield return www;
	}
	
	public void upScore(){
		// Clamped at the target, so the score never reads past, for example, 12/12.
		if(birdsKilled < birdsToKilled){
			birdsKilled++;
			updateBirdsKilled();
		}
	}
	
	private void doSpeedUp(){
		currentSpeed = speedUp * speedUp;
		foreach (GameObject piaf in GameObject.FindGameObjectsWithTag("Piaf"))
        {
            piaf.GetComponent<Bird>().speedUp(currentSpeed);
        }
		foreach (GameObject death in GameObject.FindGameObjectsWithTag("Death"))
        {
            death.GetComponent<Death>().speedUp(currentSpeed);
        }
	}
	
	public void StartGame(){
		gameStarted = true;
		startGame.SetActive(false);
	}
	
	public bool isGameStarted(){
		return gameStarted;
	}
	
	/// <summary>
	/// Shows the end panel plus one of two reasons: a death hazard was clicked, or time ran out.
	/// </summary>
	public void EndGame(bool clickDeath){
		finish = true;
		endGame.SetActive(true);
		if(clickDeath){
			deathEndGame.SetActive(true);
		}else{
			timeUpEndGame.SetActive(true);
		}
		
	}
	
	public void WinGame(){
		audioManager.playFeuDartifice();
		finish = true;
		winGame.SetActive(true);
		int levelNext = level + 1;
		// Progress is saved before the rank report, so a failed request doesn't lose the level;
		// past the table's last level, the last one is played again.
		PlayerPrefs.SetInt("level", Mathf.Min(levelNext, gameData.Count));		
		string url="http://scores.example/php/SniperBirds/UpdateRank.php";
			 
			WWWForm form = new WWWForm();
			// The score sent is the next level number, not a bird count; GUID identifies the
			// player.
			form.AddField("score", levelNext);
			form.AddField("guid", PlayerPrefs.GetString("GUID"));
			
			WWW www = new WWW (url, form);
			 
			// The request runs in a coroutine, and its result is never read.
			StartCoroutine (WaitForRequest(www));
			 
				
			}

    public void ClickBomb(){
        // Replaces the static bomb with its animated form at the same spot.
        GameObject animatedBomb = (GameObject)Instantiate(bombAnimated, currentBomb.transform.position, Quaternion.identity);
        animatedBomb.SetActive(true);
       
        Destroy(currentBomb);
    }
	
	public void resetGame(){
		// Restarts from level 1 and reloads the Game scene.
		PlayerPrefs.SetInt("level", 1);
		gameController.Game();
	}

}
