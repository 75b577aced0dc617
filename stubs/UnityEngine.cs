// Stand-in for the Unity engine, which can't be had here: only the members that src/ calls, plus
// Engine, which does the engine's own part for the example (steps, clicks, loading a scene).
// Nothing is drawn or heard: sprites, clips, URLs and requests are kept as names for the example.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x+b.x, a.y+b.y, a.z+b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b){ return new Vector3(a.x-b.x, a.y-b.y, a.z-b.z); }
	}

	public struct Quaternion {
		public static readonly Quaternion identity = new Quaternion();
	}

	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Only a GameObject can be copied here, and any other Object throws InvalidCastException,
		/// while Unity's Instantiate copies other objects too. References to objects inside the
		/// copied hierarchy keep pointing at the original, where Unity points them at the copy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			GameObject copy = ((GameObject)original).Copy(null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Only GameObjects can be destroyed here: a component throws InvalidCastException, where
		/// Unity removes just that component.
		/// </summary>
		public static void Destroy(Object obj){
			Engine.toDestroy.Add((GameObject)obj);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		internal bool destroyed;
		internal List<Component> components = new List<Component>();
		internal Transform ownTransform;

		public GameObject(string name){
			this.name = name;
			ownTransform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}

		public Transform transform {
			get {
				if(destroyed){
					throw new InvalidOperationException("The object " + name + " has been destroyed");
				}
				return ownTransform;
			}
		}
		public bool activeInHierarchy { get { return activeSelf && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value){ activeSelf = value; }

		public T AddComponent<T>() where T : Component, new(){
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public void SendMessage(string methodName){
			if(components.ToList().Count(c => Engine.Call(c, methodName)) == 0){
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// Matches the whole name only; Unity also reads a name with "/" as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name){ return Engine.Active().FirstOrDefault(o => o.name == name); }
		/// <summary>
		/// A tag that is not defined gives null or an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag){ return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag){ return Engine.Active().Where(o => o.tag == tag).ToArray(); }

		// Copies the object, its children and each component with its field values into the scene.
		internal GameObject Copy(Transform parent){
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.parent = parent;
			copy.transform.position = transform.position;
			foreach(Component component in components){
				copy.components.Add(component.CopyTo(copy));
			}
			foreach(Transform child in transform.children){
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		internal Component CopyTo(GameObject owner){
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Transform : Component {
		private Transform parentTransform;
		private Vector3 localPosition;
		internal List<Transform> children = new List<Transform>();
		public Quaternion rotation;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
		public Transform GetChild(int index){ return children[index]; }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(IEnumerator routine){
			Engine.Coroutine coroutine = new Engine.Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(coroutine);
			Engine.Resume(coroutine);
		}
	}

	/// <summary>
	/// Unity's Collider has no radius; here every collider is a circle in x and y, with z ignored.
	/// The engine sends OnTriggerEnter for any two overlapping colliders, where Unity needs a
	/// trigger and a Rigidbody.
	/// </summary>
	public class Collider : Component {
		public float radius;

		internal bool Holds(Vector3 point, float margin){
			float dx = point.x - transform.position.x, dy = point.y - transform.position.y;
			return dx*dx + dy*dy <= (radius + margin)*(radius + margin);
		}
	}

	public struct Ray {
		public Vector3 origin;
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		/// <summary>
		/// The ray's direction is not used: every active collider whose circle holds the origin is
		/// hit, where Unity casts along the ray.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray){
			return Engine.Colliders().Where(c => c.Holds(ray.origin, 0)).Select(c => new RaycastHit { collider = c }).ToArray();
		}
	}

	// Orthographic, looking straight down z, centred on the origin, half-height 1 world unit.
	public class Camera {
		/// <summary>
		/// One fixed instance, not a camera component found by its tag as in Unity.
		/// </summary>
		public static Camera main = new Camera();
		private float halfWidth = (float)Screen.width/Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p){
			return new Vector3((p.x*2/Screen.width - 1)*halfWidth, p.y*2/Screen.height - 1, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p){
			return new Vector3((p.x/halfWidth + 1)*Screen.width/2, (p.y + 1)*Screen.height/2, p.z);
		}
		public Ray ScreenPointToRay(Vector3 p){ return new Ray { origin = ScreenToWorldPoint(p) }; }
	}

	public static class Mathf {
		public static int Min(int a, int b){ return Math.Min(a, b); }
	}

	public static class Screen {
		public const int width = 960, height = 640;
	}

	public static class Time {
		/// <summary>
		/// Advances only with Engine steps of 0.02 s, and FixedUpdate and Update both run once per
		/// step, unlike Unity's real-time frames.
		/// </summary>
		public static float time { get { return Engine.steps/50f; } }
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool down;
		public static bool GetMouseButtonDown(int button){ return button == 0 && down; }
	}

	public static class Random {
		private static System.Random random = new System.Random();
		public static void InitState(int seed){ random = new System.Random(seed); }
		public static int Range(int min, int max){ return max <= min ? min : random.Next(min, max); }
		/// <summary>
		/// Never returns max, while Unity's float Range includes both ends.
		/// </summary>
		public static float Range(float min, float max){ return min + (float)random.NextDouble()*(max - min); }
	}

	// Kept in memory only.
	public static class PlayerPrefs {
		private static Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key){ return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static string GetString(string key){ return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value){ values[key] = value; }
		public static void SetString(string key, string value){ values[key] = value; }
		public static bool HasKey(string key){ return values.ContainsKey(key); }
		public static void DeleteAll(){ values.Clear(); }
	}

	public static class Application {
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name){ Engine.levelToLoad = name; }
		public static void OpenURL(string url){ Engine.log.Add("url " + url); }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds){ this.seconds = seconds; }
	}

	public class WWWForm {
		internal List<string> fields = new List<string>();
		public void AddField(string fieldName, string value){ fields.Add(fieldName + "=" + value); }
		public void AddField(string fieldName, int value){ AddField(fieldName, value.ToString()); }
	}

	// The rank server is not rebuilt: the request is kept for the example and is done at once.
	public class WWW {
		public WWW(string url, WWWForm form){ Engine.log.Add("request " + url + " " + string.Join("&", form.fields)); }
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip){ Engine.log.Add("sound " + clip.name); }
	}

	// The engine's own part: the scene, the player loop and what the example prints.
	public static class Engine {
		internal class Coroutine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public float resumeAt;
			public int movedAt;
		}

		public static Action<string> buildScene;
		public static List<string> log = new List<string>();
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<GameObject> toDestroy = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static string levelToLoad;
		internal static int steps;
		private static HashSet<Component> started = new HashSet<Component>();
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static IEnumerable<GameObject> Active(){ return scene.Where(o => o.activeInHierarchy); }
		internal static IEnumerable<Collider> Colliders(){ return Active().Select(o => o.GetComponent<Collider>()).Where(c => c != null); }

		public static void Load(string name){
			scene.ForEach(o => o.destroyed = true);
			scene.Clear();
			coroutines.Clear();
			touching.Clear();
			started.Clear();
			toDestroy.Clear();
			Application.loadedLevelName = name;
			buildScene(name);
		}

		// Takes the object and its children out of the scene, as a prefab asset.
		public static GameObject Prefab(GameObject gameObject){
			scene.Remove(gameObject);
			foreach(Transform child in gameObject.transform.children){
				Prefab(child.gameObject);
			}
			return gameObject;
		}

		public static void Click(float x, float y){
			Input.mousePosition = new Vector3(x, y, 0);
			Input.down = true;
			Step();
			Input.down = false;
		}

		public static void Wait(float seconds){
			for(int i = 0; i < Math.Round(seconds*50); i++){
				Step();
			}
		}

		// One step of 0.02 s: Start, then the button's message if any, FixedUpdate, trigger
		// contacts, Update, coroutines, and the end of the frame.
		public static void Step(Action message = null){
			steps++;
			foreach(MonoBehaviour behaviour in Behaviours()){
				if(behaviour.gameObject.activeInHierarchy && started.Add(behaviour)){
					Call(behaviour, "Start");
				}
			}
			message?.Invoke();
			Run("FixedUpdate");
			Touch();
			Run("Update");
			foreach(Coroutine coroutine in coroutines.ToList()){
				if(coroutine.movedAt < steps && Time.time >= coroutine.resumeAt){
					Resume(coroutine);
				}
			}
			foreach(GameObject gameObject in toDestroy.ToList()){
				Remove(gameObject);
			}
			toDestroy.Clear();
			if(levelToLoad != null){
				string name = levelToLoad;
				levelToLoad = null;
				Load(name);
			}
		}

		private static List<MonoBehaviour> Behaviours(){
			return Active().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
		}

		private static void Run(string method){
			foreach(MonoBehaviour behaviour in Behaviours()){
				if(started.Contains(behaviour) && behaviour.enabled && behaviour.gameObject.activeInHierarchy){
					Call(behaviour, method);
				}
			}
		}

		private static void Touch(){
			List<Collider> colliders = Colliders().ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < colliders.Count; i++){
				for(int j = i + 1; j < colliders.Count; j++){
					Collider a = colliders[i], b = colliders[j];
					if(a.Holds(b.transform.position, b.radius) && now.Add((a, b)) && !touching.Contains((a, b))){
						a.gameObject.components.ForEach(c => Call(c, "OnTriggerEnter", b));
						b.gameObject.components.ForEach(c => Call(c, "OnTriggerEnter", a));
					}
				}
			}
			touching = now;
		}

		// Moves a coroutine to its next yield; it goes on at a later step, once a wait is over.
		internal static void Resume(Coroutine coroutine){
			coroutine.movedAt = steps;
			if(coroutine.owner.gameObject.destroyed || !coroutine.routine.MoveNext()){
				coroutines.Remove(coroutine);
			}else if(coroutine.routine.Current is WaitForSeconds wait){
				coroutine.resumeAt = Time.time + wait.seconds;
			}
		}

		private static void Remove(GameObject gameObject){
			gameObject.destroyed = true;
			scene.Remove(gameObject);
			started.ExceptWith(gameObject.components);
			gameObject.ownTransform.parent = null;
			foreach(Transform child in gameObject.ownTransform.children.ToList()){
				Remove(child.gameObject);
			}
		}

		// Calls a method, public or private, as the engine does; an exception is logged, as in
		// the engine's console, and play goes on.
		internal static bool Call(Component component, string name, params object[] args){
			MethodInfo method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
			if(method == null){
				return false;
			}
			try{
				method.Invoke(component, args);
			}catch(TargetInvocationException e){
				Console.Error.WriteLine(e.InnerException);
			}
			return true;
		}
	}
}
