/*
 * On Start, moves the object by a random offset within ±MaxXOffset and ±MaxYOffset; assigning a
 * Vector2 sets z to 0.
 */
using UnityEngine;

public class RandomizePosition : MonoBehaviour {

    public float MaxXOffset;
    public float MaxYOffset;

	void Start ()
    {
        transform.position = new Vector2(transform.position.x + Random.Range(-1.0f, 1.0f) * MaxXOffset, 
                                         transform.position.y + Random.Range(-1.0f, 1.0f) * MaxYOffset);
	}
	
	void Update () {
	
	}
}
