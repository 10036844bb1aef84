/*
 * Tints the object's sprite from a flat list of 0 to 255 values, three per color; index 2 reads
 * entries 6, 7 and 8.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetColors : MonoBehaviour 
{
	public List<float> Colors = new List<float>();
	
	public void SetColor(int index)
	{
		SpriteRenderer temp = GetComponent<SpriteRenderer>();
		
		temp.color = new Color(Colors[index * 3 + 0]/255.0f, 
			                   Colors[index * 3 + 1]/255.0f, 
			                   Colors[index * 3 + 2]/255.0f);
	}
}
