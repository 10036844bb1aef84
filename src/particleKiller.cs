/*
 * Moves a particle system's renderer onto the sorting layer named in Layer with order 2, keeps its
 * object across scene loads, and destroys that object once particles have appeared and then all
 * died out.
 */
using UnityEngine;

public class particleKiller : MonoBehaviour {
    public string Layer;
	// Use this for initialization
	void Start () {
        particleSystem.renderer.sortingLayerName = Layer;
        particleSystem.renderer.sortingOrder = 2;
        DontDestroyOnLoad(gameObject);
	}
    bool particleSystemHasStarted = false;
	// Update is called once per frame
	void Update () {
        // The count is zero before the first emission, so without this flag the object would be
        // destroyed on its first frame.
        if (!particleSystemHasStarted)
        {
            particleSystemHasStarted = (particleSystem.particleCount > 0);
        }
        if (particleSystem.particleCount == 0 && particleSystemHasStarted)
        {
            Destroy(gameObject);
        }
	}

}
