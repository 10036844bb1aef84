using UnityEngine;

// If the object has an animation, it will start with the animation in Anim1 then once it has completed, start with the animation in Anim2.
// After that, remove itself.

public class ChangeAnimAfterFirst : MonoBehaviour {

	public string Anim1;
	public string Anim2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// If Anim1 was never started, this is already true on the first frame, so Anim2 plays
		// immediately.
		if (!animation.IsPlaying(Anim1)) {
			animation.Play(Anim2);
			// This removes only this component, so the check runs once.
			Destroy(this);
		}
	}
}
