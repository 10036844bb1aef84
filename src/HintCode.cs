/*
 * Plays a hint's intro animation, switches to the horizontal loop once hint-in has ended, and
 * after Die plays hint-out; Dead becomes true once that finishes.
 */
using UnityEngine;

public class HintCode : MonoBehaviour {
    public bool Dead { get { return dying && !animation.IsPlaying("hint-out");  } }
    private bool starting = false;
    private bool dying = false;

	void Start () {
        starting = true;
	}

	void Update () {
        if (starting)
        {
            if (!animation.IsPlaying("hint-in"))
            {
                animation.Play("hint-horizontal");
            }
        }
	}

    public void Die()
    {
        starting = false;
        dying = true;
        animation.Play("hint-out");
    }
}
