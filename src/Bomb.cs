using UnityEngine;

/// <summary>
/// Bomb that explodes by itself once destroyTime whole seconds have been counted.
/// </summary>
public class Bomb : MonoBehaviour {

	public float destroyTime;
	
	public GameObject FX_Bombe_Explosion;
	public GameObject Cylinder_Bombe;
	private float timeElapsed, lastUpdate;
	private AudioManager audioManager;

	// Use this for initialization
	void Start () {
		audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		audioManager.playFireBomb();
	}
	
	void FixedUpdate () {
			
		// Counts whole seconds; timeElapsed must exceed destroyTime, so destroyTime 3 explodes on
		// the fourth tick.
		if(Time.time - lastUpdate >= 1.0f){
			timeElapsed++;
			lastUpdate = Time.time;
		}
		
		if(timeElapsed > destroyTime){
			Explose();
		}
	}
	
	public void Explose(){
		audioManager.playBombExplosed();
		Instantiate(FX_Bombe_Explosion, transform.position, transform.rotation);
		// The explosion cylinder uses the prefab's own rotation rather than the bomb's.
		GameObject cylinder = (GameObject)Instantiate(Cylinder_Bombe, transform.position, Cylinder_Bombe.transform.rotation);
		cylinder.SetActive(true);
		Destroy(gameObject);
		// Destroy takes effect at the end of the frame; no further FixedUpdate may explode it again.
		enabled = false;
	}
}
