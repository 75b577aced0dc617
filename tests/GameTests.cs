/*
 * Checks the game end to end: sends go through Program.Command, clicks and waits through Engine,
 * and results are read back from text meshes, sprites, PlayerPrefs and the engine log. Each test
 * begins with empty preferences, random seed 7 and a menu that has run one step, so spawn
 * positions and counts repeat from run to run. Helpers turn world positions into screen clicks,
 * step until a bird stands alone under the cursor, and step until a named or tagged object
 * appears, starting a new game whenever one ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class: the engine stand-in's state is static, so the tests run one after another.
public class GameTests {

	/// <summary>
	/// Preferences are wiped before the menu loads, so its first step starts from a first run; the
	/// log is cleared afterwards, so assertions see only the test's own events.
	/// </summary>
	public GameTests(){
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
		Engine.buildScene = Program.BuildScene;
		Engine.Load("Menu");
		Engine.Step();
		Engine.log.Clear();
	}

	/// <summary>
	/// Going through Command, a send to an object that isn't active is dropped, with its message
	/// written to TextWriter.Null.
	/// </summary>
	private static void Send(string name, string method){
		Program.Command("send " + name + " " + method, TextWriter.Null);
	}

	/// <summary>
	/// The Game scene loads at the end of the first send's step, and the next send's step runs the
	/// new objects' Start before StartGame reaches the new GameManager.
	/// </summary>
	private static void StartLevel(){
		Send("GameController", "Game");
		Send("GameManager", "StartGame");
	}

	private static GameManager Manager(){
		return GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	private static string Text(string name){
		return GameObject.Find(name).GetComponent<tk2dTextMesh>().committedText;
	}

	private static bool Shown(string name){
		return GameObject.Find(name) != null;
	}

	private static GameObject[] Tagged(string tag){
		return GameObject.FindGameObjectsWithTag(tag);
	}

	private static void ClickAt(Vector3 world){
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		Engine.Click(screen.x, screen.y);
	}

	// Steps until a bird that has started (it was there a step before) has nothing else under it.
	private static GameObject LoneBird(){
		// Birds are listed before the step, so one spawned during it, not yet started, is never
		// picked. A ray count of 1 means only the bird's own collider covers its centre, so a
		// click there hits nothing else. After 1500 steps, 30 seconds, the result is null.
		for(int i = 0; i < 1500; i++){
			GameObject[] birds = Tagged("Piaf");
			Engine.Step();
			GameObject bird = birds.FirstOrDefault(b => Engine.Active().Contains(b) && Physics.RaycastAll(new Ray { origin = b.transform.position }).Length == 1);
			if(bird != null){
				return bird;
			}
		}
		return null;
	}

	// Steps, and plays again after an end, until an object of that name or tag shows, then one
	// more step for its Start.
	private static GameObject WaitFor(string name){
		// Up to 10000 steps; a name such as "Bomb(Clone)" and a tag such as "Fireball" both work,
		// since Find and FindWithTag are both tried.
		for(int i = 0; i < 10000 && GameObject.Find(name) == null && GameObject.FindWithTag(name) == null; i++){
			if(Manager().isFinished()){
				StartLevel();
			}else{
				Engine.Step();
			}
		}
		Engine.Step();
		return GameObject.Find(name) ?? GameObject.FindWithTag(name);
	}

	// Spawns a hazard as GameManager does and, once it has started, puts it there.
	private static GameObject HazardAt(Vector3 position){
		// The position is set after the step in which its Start runs, so the hazard ends up where
		// the test wants it, whatever Start did.
		GameObject hazard = (GameObject)Object.Instantiate(Manager().death, position, Quaternion.identity);
		Engine.Step();
		hazard.transform.position = position;
		return hazard;
	}

	[Fact]
	public void FirstRunSetsDefaultsAndBuildsTheLevelTable(){
		Assert.Equal(1, PlayerPrefs.GetInt("level"));
		Assert.Equal("true", PlayerPrefs.GetString("activeSound"));
		string guid = PlayerPrefs.GetString("GUID");
		// 36 is the length of a GUID written with hyphens; reloading the menu must keep the same
		// one.
		Assert.Equal(36, guid.Length);
		Send("GameController", "Game");
		Send("GameController", "Menu");
		Engine.Step();
		Assert.Equal(guid, PlayerPrefs.GetString("GUID"));

		Dictionary<int, Game> table = InitDataGame.getDictionary();
		// Level 1 asks for 12 birds at speed 0.005 with 3 hazards; hazards reach 10 at level 35
		// and stay there, and speed stops growing at level 75, at 0.035.
		Assert.Equal(500, table.Count);
		Assert.Equal((12, 0.005f, 3), (table[1].getBirds(), table[1].getBirdsSpeed(), table[1].getDeaths()));
		Assert.Equal((0.007f, 4), (table[5].getBirdsSpeed(), table[5].getDeaths()));
		Assert.Equal((9, 10), (table[34].getDeaths(), table[35].getDeaths()));
		Assert.Equal(10, table[500].getDeaths());
		Assert.Equal(0.035f, table[75].getBirdsSpeed(), 5);
		Assert.Equal(table[75].getBirdsSpeed(), table[500].getBirdsSpeed());
	}

	[Fact]
	public void MenuBirdsBounceInsideTheScreenAndCloudsDriftAway(){
		float cloudX = GameObject.Find("Cloud").transform.position.x;
		// Clouds start near x = -3, twice the half-width left of centre, and are gone after a
		// minute, while the three menu birds stay within x ±1.5 and y ±1.
		Assert.Equal(-3f, cloudX, 1);
		for(int second = 0; second < 60; second++){
			Engine.Wait(1);
			foreach(GameObject bird in Engine.Active().Where(o => o.name == "BirdMenu")){
				Assert.InRange(bird.transform.position.x, -1.5f, 1.5f);
				Assert.InRange(bird.transform.position.y, -1f, 1f);
			}
		}
		Assert.Equal(3, Engine.Active().Count(o => o.name == "BirdMenu"));
		Assert.False(Shown("Cloud"));
	}

	[Fact]
	public void ButtonsLoadTheScenesByName(){
		foreach(string scene in new[] { "Game", "Shop", "Menu" }){
			Send("GameController", scene);
			Assert.Equal(scene, Application.loadedLevelName);
		}
	}

	[Fact]
	public void SoundButtonFlipsThePreferenceAndSoundsFollowIt(){
		tk2dSprite button = GameObject.Find("Sound").GetComponent<tk2dSprite>();
		Send("GameController", "ClickSound");
		Assert.Equal(("false", "boutton_sound_off"), (PlayerPrefs.GetString("activeSound"), button.spriteName));
		StartLevel();
		// Screen y 129 lies just above the bottom fifth of 640 pixels, which ends at 128, and is
		// world y ≈ -0.597. The shot is made but stays silent while sound is off.
		Engine.Click(480, 129);
		Assert.DoesNotContain("sound gun", Engine.log);
		Send("GameController", "ClickSound");
		Assert.Equal("true", PlayerPrefs.GetString("activeSound"));
		Engine.Click(480, 129);
		Assert.Contains("sound gun", Engine.log);
	}

	[Fact]
	public void SoundToggleLeavesAnyOtherValue(){
		PlayerPrefs.SetString("activeSound", "maybe");
		Send("GameController", "ClickSound");
		Assert.Equal("maybe", PlayerPrefs.GetString("activeSound"));
		Assert.Equal("boutton_sound_on", GameObject.Find("Sound").GetComponent<tk2dSprite>().spriteName);
	}

	[Fact]
	public void StoreLinkOpensTheStorePage(){
		Send("GameController", "GoToBirdsInvasion");
		Assert.Equal("url https://play.google.com/store/apps/details?id=com.example.shootinggame", Engine.log.Single());
	}

	[Fact]
	public void LevelStartShowsTheLevelThenStartGameHidesThePanel(){
		Send("GameController", "Game");
		Engine.Step();
		Assert.Equal(("Level 1", "12", "0/12"), (Text("Level_Text"), Text("Birds_Text"), Text("Score_Text")));
		Assert.Matches("^Background[1-5]$", GameObject.Find("Sky").GetComponent<tk2dSprite>().spriteName);
		Assert.True(Shown("StartGame"));
		Send("GameManager", "StartGame");
		Assert.False(Shown("StartGame"));
		Assert.True(Manager().isGameStarted());
	}

	[Fact]
	public void TimerCountsDownAndEndsTheGameAtZero(){
		// The clock is read after one second, must lose exactly one in the next, and is at 0 with
		// the time-up panel after 31 seconds in all.
		PlayerPrefs.SetInt("level", 100);
		StartLevel();
		Engine.Wait(1);
		int time = int.Parse(Text("Time_Text"));
		Engine.Wait(1);
		Assert.Equal(time - 1, int.Parse(Text("Time_Text")));
		Engine.Wait(29);
		Assert.Equal("0", Text("Time_Text"));
		Assert.True(Shown("EndGame") && Shown("TimeUpEndGame"));
		Assert.False(Shown("DeathEndGame"));
	}

	[Fact]
	public void SpawnsBirdsHazardsBombsAndFireballs(){
		StartLevel();
		Engine.Step();
		// Right after the start exactly one bird or hazard exists; with seed 7, the most at once
		// over 30 seconds is 10 birds and 3 hazards.
		Assert.Single(Tagged("Piaf").Concat(Tagged("Death")));
		int birds = 0, hazards = 0;
		for(int step = 0; step < 1500; step++){
			Engine.Step();
			birds = System.Math.Max(birds, Tagged("Piaf").Length);
			hazards = System.Math.Max(hazards, Tagged("Death").Length);
		}
		Assert.Equal((10, 3), (birds, hazards));
		Assert.NotNull(WaitFor("Bomb(Clone)"));
		Assert.NotNull(WaitFor("Fireball"));
	}

	[Fact]
	public void ShootingABirdRemovesItAndScores(){
		StartLevel();
		Engine.Wait(1);
		GameObject bird = LoneBird();
		ClickAt(bird.transform.position);
		Assert.DoesNotContain(bird, Engine.Active());
		Assert.Equal("1/12", Text("Score_Text"));
		Assert.Contains("sound gun", Engine.log);
		Assert.True(Shown("FX_Gun(Clone)"));
	}

	[Fact]
	public void ClicksAreIgnoredBeforeStartInTheBottomFifthWhilePausedAndAfterTheEnd(){
		Send("GameController", "Game");
		Engine.Click(480, 129);
		Send("GameManager", "StartGame");
		// Screen y 127 lies in the bottom fifth, so this click is ignored though the game has
		// started.
		Engine.Click(480, 127);
		Send("GameManager", "Pause");
		Engine.Click(480, 129);
		Send("GameManager", "UnPause");
		Assert.DoesNotContain("sound gun", Engine.log);
		Engine.Click(480, 129);
		Assert.Contains("sound gun", Engine.log);
		Engine.log.Clear();
		Manager().EndGame(true);
		Engine.Click(480, 129);
		Assert.DoesNotContain("sound gun", Engine.log);
	}

	[Fact]
	public void BirdsAndHazardsBounceAndClickingAHazardEndsTheGame(){
		PlayerPrefs.SetInt("level", 100);
		StartLevel();
		for(int step = 0; step < 500; step++){
			Engine.Step();
			foreach(GameObject flier in Tagged("Piaf").Concat(Tagged("Death"))){
				Assert.InRange(flier.transform.position.x, -1.5f, 1.5f);
				// Bird's lowest y is -1 + 0.125 + 0.45 = -0.425, and one step past it still stays
				// above -0.5.
				Assert.InRange(flier.transform.position.y, -0.5f, 1f);
			}
		}
		GameObject hazard = WaitFor("Death(Clone)");
		ClickAt(hazard.transform.position);
		Assert.True(Manager().isFinished());
		Assert.True(Shown("EndGame") && Shown("DeathEndGame"));
		Assert.Contains("sound death", Engine.log);
	}

	[Fact]
	public void HazardFromAboveEntersThenBouncesAndEndsTheGameWhenClicked(){
		StartLevel();
		GameObject hazard = GameObject.Find("DeathPopEnHaut");
		float y = hazard.transform.position.y;
		// This hazard starts above the top edge, y > 1, moves down, and after six seconds keeps
		// moving within -0.45 to 0.9.
		Assert.True(y > 1f);
		Engine.Wait(1);
		Assert.True(hazard.transform.position.y < y);
		Engine.Wait(5);
		for(int second = 0; second < 20; second++){
			y = hazard.transform.position.y;
			Engine.Wait(0.5f);
			Assert.InRange(hazard.transform.position.y, -0.45f, 0.9f);
			Assert.NotEqual(y, hazard.transform.position.y);
		}
		Assert.False(Manager().isFinished());
		ClickAt(hazard.transform.position);
		Assert.True(Shown("DeathEndGame"));
	}

	[Fact]
	public void ReachingTheTargetWinsSavesAndReportsTheNextLevel(){
		StartLevel();
		for(int shot = 0; shot < 50 && Text("Score_Text") != "12/12"; shot++){
			ClickAt(LoneBird().transform.position);
		}
		// A second after the 12th hit, level 2 is saved and sent as the score in the rank request,
		// together with this install's GUID.
		Engine.Wait(1);
		Assert.True(Shown("WinGame"));
		Assert.Equal(2, PlayerPrefs.GetInt("level"));
		Assert.Contains("sound feuDartifice", Engine.log);
		Assert.Contains("request http://scores.example/php/SniperBirds/UpdateRank.php score=2&guid=" + PlayerPrefs.GetString("GUID"), Engine.log);

		// The last level, won, is played again.
		PlayerPrefs.SetInt("level", 500);
		StartLevel();
		// 1010 calls reach the target of level 500, whose bird count the replayed level shows as
		// 1010; winning the last level leaves the saved level at 500.
		for(int i = 0; i < 1010; i++){
			Manager().upScore();
		}
		Engine.Wait(1);
		Assert.Equal(500, PlayerPrefs.GetInt("level"));
		StartLevel();
		Assert.Equal("1010", Text("Birds_Text"));
	}

	[Fact]
	public void ScoreStopsAtTheTarget(){
		StartLevel();
		for(int i = 0; i < 15; i++){
			Manager().upScore();
		}
		Assert.Equal("12/12", Text("Score_Text"));
	}

	[Fact]
	public void PauseFreezesPlayAndUnPauseResumesIt(){
		StartLevel();
		WaitFor("Death(Clone)");
		GameObject bird = LoneBird();
		// While paused, the clock, spawns, clicks and movement all stop, and every animation is
		// stopped; UnPause restarts the bird's animation but leaves the hazard's stopped.
		Send("GameManager", "Pause");
		string time = Text("Time_Text");
		Vector3 position = bird.transform.position;
		GameObject[] spawned = Tagged("Piaf").Concat(Tagged("Death")).ToArray();
		Engine.Wait(2);
		ClickAt(position);
		Assert.Equal(time, Text("Time_Text"));
		Assert.Empty(Tagged("Piaf").Concat(Tagged("Death")).Except(spawned));
		Assert.Contains(bird, Engine.Active());
		Assert.Equal(position.x, bird.transform.position.x);
		Assert.DoesNotContain(Engine.Active(), o => o.GetComponent<tk2dAnimatedSprite>()?.isPlaying == true);
		Send("GameManager", "UnPause");
		Assert.True(bird.GetComponent<tk2dAnimatedSprite>().isPlaying);
		Assert.False(GameObject.Find("Death(Clone)").GetComponent<tk2dAnimatedSprite>().isPlaying);
		Engine.Wait(1);
		Assert.NotEqual(time, Text("Time_Text"));
	}

	[Fact]
	public void ClickedBombBlastsTheBirdsAndHazardsAroundIt(){
		StartLevel();
		Vector3 at = WaitFor("Bomb(Clone)").transform.position;
		// The bird and a hazard are moved onto the bomb, so its blast covers both; ClickBomb goes
		// to GameManager, not to the bomb itself.
		GameObject bird = LoneBird(), hazard = HazardAt(at);
		bird.transform.position = at;
		Send("GameManager", "ClickBomb");
		Assert.False(Shown("Bomb(Clone)"));
		Engine.Step();
		Assert.True(Shown("Cylinder_Bombe(Clone)"));
		Assert.DoesNotContain(bird, Engine.Active());
		Assert.DoesNotContain(hazard, Engine.Active());
		Assert.NotEqual("0/12", Text("Score_Text"));
		Assert.False(Manager().isFinished());
		Assert.Contains("sound bombExplosed", Engine.log);
		// The blast's destroyTime is 0.1, so half a second later it has gone.
		Engine.Wait(0.5f);
		Assert.False(Shown("Cylinder_Bombe(Clone)"));
	}

	[Fact]
	public void BombExplodesByItselfAfterItsTime(){
		StartLevel();
		WaitFor("Bomb(Clone)");
		// The plain bomb's destroyTime is 3: it is still there 2.5 seconds after appearing and
		// gone by 3.5.
		Engine.Wait(2.5f);
		Assert.True(Shown("Bomb(Clone)"));
		Engine.Wait(1);
		Assert.False(Shown("Bomb(Clone)"));
		Assert.Contains("sound bombExplosed", Engine.log);
	}

	[Fact]
	public void ClickedFireballSweepsAndShootsWhatItMeets(){
		StartLevel();
		GameObject fireball = WaitFor("Fireball");
		// Its way runs from its edge through the middle of the screen.
		Vector3 edge = fireball.transform.position;
		// For the left fireball at (-1.5, 0), the bird goes to (-0.75, 0) and the hazard to (0.45,
		// 0), both on its way.
		GameObject bird = LoneBird(), hazard = HazardAt(new Vector3(edge.x*-0.3f, edge.y*-0.3f, 0f));
		bird.transform.position = new Vector3(edge.x*0.5f, edge.y*0.5f, 0f);
		Send(fireball.name, "ClickFireball");
		// The clicked fireball's first child, its Flame, is switched off at once.
		Assert.False(fireball.transform.GetChild(0).gameObject.activeSelf);
		Engine.Wait(1.5f);
		Assert.NotEqual(edge.x + edge.y, fireball.transform.position.x + fireball.transform.position.y);
		Assert.DoesNotContain(bird, Engine.Active());
		Assert.DoesNotContain(hazard, Engine.Active());
		Assert.NotEqual("0/12", Text("Score_Text"));
		Assert.False(Manager().isFinished());
		Engine.Wait(2);
		Assert.DoesNotContain(fireball, Engine.Active());
	}

	[Fact]
	public void UnclickedFireballLeavesAfterTwoSeconds(){
		StartLevel();
		GameObject fireball = WaitFor("Fireball");
		// An unclicked fireball is still there at 1.9 seconds and gone by 2.1.
		Engine.Wait(1.9f);
		Assert.Contains(fireball, Engine.Active());
		Engine.Wait(0.2f);
		Assert.DoesNotContain(fireball, Engine.Active());
	}

	[Fact]
	public void RestartGoesBackToLevelOne(){
		PlayerPrefs.SetInt("level", 5);
		StartLevel();
		Assert.Equal("Level 5", Text("Level_Text"));
		Send("GameManager", "resetGame");
		Engine.Step();
		Assert.Equal(("Level 1", "12"), (Text("Level_Text"), Text("Birds_Text")));
		Assert.False(Manager().isGameStarted());
	}

	[Fact]
	public void EffectsGoAfterTheirTime(){
		StartLevel();
		Engine.Click(480, 129);
		GameObject gunMark = GameObject.Find("FX_Gun(Clone)");
		// The gun mark rises for half a second and has gone 1.1 seconds after the click; the death
		// explosion, made with destroyTime 0.5, is there at 0.45 seconds and gone by 0.55.
		float y = gunMark.transform.position.y;
		Engine.Wait(0.5f);
		Assert.True(gunMark.transform.position.y > y);
		Engine.Wait(0.6f);
		Assert.DoesNotContain(gunMark, Engine.Active());
		GameObject explosion = (GameObject)Object.Instantiate(Manager().death.GetComponent<Death>().FX_Death_Explosion, new Vector3(0f, 0f, 0f), Quaternion.identity);
		Engine.Wait(0.45f);
		Assert.Contains(explosion, Engine.Active());
		Engine.Wait(0.1f);
		Assert.DoesNotContain(explosion, Engine.Active());
	}
}
