/*
 * Component with an empty Start and Update; it adds no behaviour.
 */
using UnityEngine;

public class ParticleLayer : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
