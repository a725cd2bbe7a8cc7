using UnityEngine;

/// <summary>
/// Both callbacks are empty, so this component adds no behaviour of its own.
/// </summary>
public class Protectivedrug : MonoBehaviour {

    // Use this for initialization
    void Start () {
    
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
