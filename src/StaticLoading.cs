using UnityEngine;

/// <summary>
/// Has no behaviour; it only marks the object that holds it.
/// </summary>
public class StaticLoading : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
