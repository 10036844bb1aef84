/*
 * Destroys its game object the given number of seconds after Start.
 */
using UnityEngine;

public class Transform_KillAfterTime : MonoBehaviour 
{
	public float seconds;
	// Use this for initialization
	void Start () 
	{
		Invoke("DestroySelf",seconds);
	}
	
	private void DestroySelf()
	{
		Destroy(gameObject);
	}
}
