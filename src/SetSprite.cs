/*
 * Swaps the object's sprite renderer to the sprite at the given index of Sprites.
 */
using UnityEngine;

public class SetSprite : MonoBehaviour 
{
	public Sprite[] Sprites;
	
	private SpriteRenderer spriteRenderer;
	
	public void SetTheSprite(int index)
	{
		spriteRenderer = renderer as SpriteRenderer;
		spriteRenderer.sprite = Sprites[index];
	}
}
