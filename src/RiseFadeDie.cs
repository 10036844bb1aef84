using UnityEngine;

public class RiseFadeDie : MonoBehaviour {

    // Script for TextMesh
    public float RiseSpeed;
    public float VisibleTime;
    public float FadeTime;
    private float fadeTimer;

	/// <summary>
	/// Rises every frame; fading starts only after VisibleTime seconds.
	/// </summary>
	void Update ()
    {
        transform.position = new Vector2(transform.position.x, transform.position.y + RiseSpeed * Time.deltaTime);
        fadeTimer += Time.deltaTime;
        if (fadeTimer > VisibleTime)
        {
            TextMesh spriteRenderer = GetComponent<TextMesh>();

            // Lerping toward a target just below zero lets alpha actually reach zero so the object
            // gets destroyed.
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, Mathf.Lerp(spriteRenderer.color.a, -0.05f, Time.deltaTime / FadeTime));
            if (spriteRenderer.color.a <= 0)
            {
                Destroy(this.gameObject);
            }
        }
	}

    public void SetText(string textIn)
    {

        TextMesh text = GetComponent<TextMesh>();
        text.text = textIn;
    }
}
