/*
 * Floats a TextMesh upward at RiseSpeed; after VisibleTime it fades the text's alpha and destroys
 * the object once alpha reaches zero.
 */
using UnityEngine;

public class RiseFadeDie : MonoBehaviour {

    // Script for TextMesh
    public float RiseSpeed;
    public float VisibleTime;
    public float FadeTime;
    private float fadeTimer;

	void Update ()
    {
        transform.position = new Vector2(transform.position.x, transform.position.y + RiseSpeed * Time.deltaTime);
        fadeTimer += Time.deltaTime;
        if (fadeTimer > VisibleTime)
        {
            TextMesh textMesh = GetComponent<TextMesh>();

            // Lerping toward -0.05 instead of 0 lets alpha actually cross zero so the destroy
            // check fires; each frame closes Time.deltaTime/FadeTime of the remaining gap.
            textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, Mathf.Lerp(textMesh.color.a, -0.05f, Time.deltaTime / FadeTime));
            if (textMesh.color.a <= 0)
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
