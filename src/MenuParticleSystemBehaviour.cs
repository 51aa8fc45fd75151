using UnityEngine;

/// <summary>
/// Moves this object onto the target's position once, at start.
/// </summary>
public class MenuParticleSystemBehaviour : MonoBehaviour {
    public Transform TargetPosition;
    // Use this for initialization
    void Start () {
        transform.position = TargetPosition.position;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
