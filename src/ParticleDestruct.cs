using UnityEngine;

/// <summary>
/// Plays its particle system and destroys the object once the system has stopped.
/// </summary>
public class ParticleDestruct : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		GetComponent<ParticleSystem>().Play();
	}
	
	// Update is called once per frame
	void Update () {
		// This must run in Update, since isStopped only turns true after playback ends.
		if (GetComponent<ParticleSystem>().isStopped) {
			Destroy(gameObject);
		}
	}
}
