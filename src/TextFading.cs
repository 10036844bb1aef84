using UnityEngine;

public class TextFading : MonoBehaviour 
{
	private TextMesh text;
	public float FadeInTime;
	public float FadeOutTime;
	private bool fadingIn = false;
	private bool fadingOut = false;
	private float delta;

	// Use this for initialization
	void Start () 
	{
		text = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(fadingIn)
		{
			// The clamp makes alpha reach exactly 1 or 0, which is what lets the equality checks
			// end the fade.
			text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Clamp(text.color.a + delta * Time.deltaTime, 0, 1));
			if(text.color.a == 1)
			{
				fadingIn = false;
			}
		}
		if(fadingOut)
		{
			text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Clamp(text.color.a - delta * Time.deltaTime, 0, 1));
			if(text.color.a == 0)
			{
				fadingOut = false;
			}
		}
	}
	
	public void FadeIn()
	{
		// The rate scales by the alpha still to change, so a fade from half alpha still takes
		// FadeInTime.
		// A zero FadeInTime or FadeOutTime gives an infinite rate, which the clamp turns into an
		// instant fade.
		delta = (1 - text.color.a)/FadeInTime;
		fadingIn = true;
		fadingOut = false;
	}
	
	public void FadeOut()
	{
		delta = text.color.a/FadeOutTime;
		fadingOut = true;
		fadingIn = false;
	}
}
