using UnityEngine;

/// <summary>
/// Counts down from 40 seconds; the value goes negative and nothing clamps it.
/// </summary>
public class timer : MonoBehaviour {

    float timeLeft = 40f;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        timeLeft -= Time.deltaTime;
	}
}
