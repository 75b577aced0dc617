// Does the engine's part: builds each scene that GameController loads, with the objects, prefabs
// and values that the scripts read, then plays the game from typed commands (see README.md).
using System;
using System.IO;
using UnityEngine;

public static class Program {

	/// <summary>
	/// An optional first argument seeds Random so a run repeats; a seed that isn't an integer makes
	/// int.Parse throw. buildScene is set before Load, which calls it at once, and one Step runs
	/// each menu object's Start before the first command is read.
	/// </summary>
	public static void Main(string[] args){
		if(args.Length > 0){
			UnityEngine.Random.InitState(int.Parse(args[0]));
		}
		Engine.buildScene = BuildScene;
		Engine.Load("Menu");
		Engine.Step();
		string line;
		while((line = Console.ReadLine()) != null){
			Command(line, Console.Out);
		}
	}

	public static void Command(string line, TextWriter output){
		// Runs of spaces are dropped; a blank line gives the empty verb and ends in the
		// unknown-command message. A number that float.Parse can't read throws out of Command.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		if(verb == "click" && words.Length == 3){
			Engine.Click(float.Parse(words[1]), float.Parse(words[2]));
		}else if(verb == "wait" && words.Length == 2){
			Engine.Wait(float.Parse(words[1]));
		}else if(verb == "send" && words.Length == 3 && GameObject.Find(words[1]) != null){
			Engine.Step(() => GameObject.Find(words[1])?.SendMessage(words[2]));
		}else if(verb == "show"){
			Show(output);
		}else{
			output.WriteLine("unknown command or no such active object: " + line);
		}
	}

	/// <summary>
	/// Positions print in screen pixels, the same space click takes: on the 960×640 screen, world
	/// (0, 0) shows as 480,320. The log is printed and then cleared, so each show lists only what
	/// was logged since the last one.
	/// </summary>
	private static void Show(TextWriter output){
		output.WriteLine("scene " + Application.loadedLevelName);
		foreach(GameObject shown in Engine.Active()){
			Vector3 screen = Camera.main.WorldToScreenPoint(shown.transform.position);
			output.WriteLine("  " + shown.name + " [" + shown.tag + "] at " + Math.Round(screen.x) + "," + Math.Round(screen.y)
				+ (shown.GetComponent<tk2dTextMesh>() != null ? " text \"" + shown.GetComponent<tk2dTextMesh>().committedText + "\"" : "")
				+ (shown.GetComponent<tk2dSprite>() != null ? " sprite " + shown.GetComponent<tk2dSprite>().spriteName : "")
				+ (shown.GetComponent<tk2dAnimatedSprite>() != null ? (shown.GetComponent<tk2dAnimatedSprite>().isPlaying ? " playing" : " stopped") : ""));
		}
		Engine.log.ForEach(output.WriteLine);
		Engine.log.Clear();
		output.WriteLine("saved level " + PlayerPrefs.GetInt("level"));
	}

	/// <summary>
	/// An unknown name builds an empty scene.
	/// </summary>
	public static void BuildScene(string name){
		if(name == "Menu"){
			Make("InitDataGame").AddComponent<InitDataGame>();
			Make("GameController").AddComponent<GameController>();
			Make("Sound").AddComponent<tk2dSprite>();
			for(int i = 0; i < 3; i++){
				Make("BirdMenu").AddComponent<BirdMenu>().SPEED = 0.01f;
				Make("Cloud").AddComponent<CloudNatureMenu>();
			}
		}else if(name == "Game"){
			BuildGame();
		}else if(name == "Shop"){
			Make("GameController").AddComponent<GameController>();
		}
	}

	/// <summary>
	/// Scripts find these objects by name or tag, so both must match theirs. Objects given to
	/// Engine.Prefab leave the scene and act only as templates: they never run or turn up in Find,
	/// and only their copies do.
	/// </summary>
	private static void BuildGame(){
		GameObject audio = Make("AudioManager");
		audio.AddComponent<AudioSource>();
		AudioManager audioManager = audio.AddComponent<AudioManager>();
		audioManager.gun = Clip("gun");
		audioManager.death = Clip("death");
		audioManager.fireBall = Clip("fireBall");
		audioManager.fireBomb = Clip("fireBomb");
		audioManager.bombExplosed = Clip("bombExplosed");
		audioManager.feuDartifice = Clip("feuDartifice");
		Make("GameController").AddComponent<GameController>();
		// The gun's mark rises and goes after a second; the other effects go after their time.
		GameObject gunEffect = Make("FX_Gun");
		gunEffect.AddComponent<LeastOneLife>();
		Make("Click").AddComponent<Click>().FX_Gun = Engine.Prefab(gunEffect);
		foreach(string text in new[] { "Score_Text", "Level_Text", "Birds_Text", "Time_Text" }){
			Make(text).AddComponent<tk2dTextMesh>();
		}
		GameObject.Find("Time_Text").GetComponent<tk2dTextMesh>().committedText = "30";
		Make("Sky").AddComponent<tk2dSprite>();

		GameManager manager = Make("GameManager").AddComponent<GameManager>();
		manager.startGame = Make("StartGame");
		// The panels start inactive, so Find can't see them until they are switched on.
		manager.endGame = Make("EndGame", active: false);
		manager.winGame = Make("WinGame", active: false);
		manager.deathEndGame = Make("DeathEndGame", active: false);
		manager.timeUpEndGame = Make("TimeUpEndGame", active: false);
		manager.pause = Make("Pause", active: false);

		// Birds are tagged "Piaf"; their radius matches Bird's 0.125 margin.
		GameObject bird = Make("Bird", "Piaf", 0.125f);
		bird.AddComponent<Bird>();
		bird.AddComponent<tk2dAnimatedSprite>();
		manager.piaf = Engine.Prefab(bird);
		GameObject death = Make("Death", "Death", 0.15f);
		death.AddComponent<Death>().FX_Death_Explosion = Effect("FX_Death_Explosion");
		death.AddComponent<tk2dAnimatedSprite>();
		manager.death = Engine.Prefab(death);
		// A hazard that enters from above; untagged, so blasts and fireballs, which shoot a
		// "Death" as a Death, leave it alone, while a click still ends the game by its name.
		GameObject deathFromAbove = Make("DeathPopEnHaut", "Untagged", 0.15f);
		DeathPopEnHaut popEnHaut = deathFromAbove.AddComponent<DeathPopEnHaut>();
		popEnHaut.FX_Death_Explosion = manager.death.GetComponent<Death>().FX_Death_Explosion;
		popEnHaut.SPEED_RANGE_LOW = 1f;
		popEnHaut.SPEED_RANGE_HIGH = 2f;
		deathFromAbove.AddComponent<tk2dAnimatedSprite>();

		// Prefab returns the object it is given, so both bombs below share this one blast
		// template.
		GameObject blast = Make("Cylinder_Bombe", "Untagged", 0.5f, false);
		blast.AddComponent<BombExplosed>();
		blast.AddComponent<Destroy>().destroyTime = 0.1f;
		manager.bomb = Bomb("Bomb", 3f, Engine.Prefab(blast));
		manager.bombAnimated = Bomb("BombLit", 0f, blast);
		// Fireballs start on the edges of the view, which spans x -1.5 to 1.5 and y -1 to 1;
		// Prefab also takes each one's Flame child out of the scene.
		manager.fireballLeft = Fireball("FireballLeft", -1.5f, 0f);
		manager.fireballRight = Fireball("FireballRight", 1.5f, 0f);
		manager.fireballTop = Fireball("FireballTop", 0f, 1f);
		manager.fireballBottom = Fireball("FireballBottom", 0f, -1f);
	}

	/// <summary>
	/// A radius of zero or less adds no Collider, so neither RaycastAll nor trigger contacts see
	/// the object; the constructor has already put it in the scene.
	/// </summary>
	private static GameObject Make(string name, string tag = "Untagged", float radius = 0f, bool active = true){
		GameObject made = new GameObject(name) { tag = tag };
		if(radius > 0f){
			made.AddComponent<Collider>().radius = radius;
		}
		made.SetActive(active);
		return made;
	}

	private static AudioClip Clip(string name){
		return new AudioClip { name = name };
	}

	private static GameObject Effect(string name){
		GameObject effect = Make(name);
		effect.AddComponent<Destroy>().destroyTime = 0.5f;
		return Engine.Prefab(effect);
	}

	private static GameObject Bomb(string name, float destroyTime, GameObject blast){
		Bomb bomb = Make(name, "Bomb", 0.125f).AddComponent<Bomb>();
		bomb.destroyTime = destroyTime;
		bomb.FX_Bombe_Explosion = Effect("FX_Bombe_Explosion");
		bomb.Cylinder_Bombe = blast;
		return Engine.Prefab(bomb.gameObject);
	}

	private static GameObject Fireball(string name, float x, float y){
		GameObject fireball = Make(name, "Fireball", 0.25f);
		fireball.AddComponent<FireBall>();
		fireball.transform.position = new Vector3(x, y, 0f);
		Make("Flame").transform.parent = fireball.transform;
		return Engine.Prefab(fireball);
	}
}
