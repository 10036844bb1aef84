/*
 * Shows a PlayerPrefs value in a TextMesh, either at once or counted up to it. With a nonzero
 * LerpMod the number waits Delay seconds, climbs at a steady rate for up to a second, then eases
 * in with Lerp. It then snaps to the target, and LerpMod is cleared, which ends the animation.
 * SetText rewrites the text after each change, optionally as minutes and seconds.
 */
using UnityEngine;

public class SetTextThroughPlayerPref : MonoBehaviour 
{
	public string PrefName;
	public DataType dataType;
	public FormatType formatType;
	public float LerpMod;
	public float Delay;
	
	public enum FormatType
	{
		None,
		Time,
	}
	
	public enum DataType
	{
		String,
		Int,
		Float,
	}
	
	private float fCurr;
	private float fTarget;
	private int   iTarget;
	private TextMesh text;
	private float timer;
	private float increasePerSec;
	private float stableIncreaseTimer;
	
	// Use this for initialization
	void Start () 
	{
		text = GetComponent<TextMesh>();
		
		if(PlayerPrefs.HasKey(PrefName))
		{
			switch(dataType)
			{
				case DataType.String:
					text.text = PlayerPrefs.GetString(PrefName);
					break;
				case DataType.Float:
					fTarget = PlayerPrefs.GetFloat(PrefName);
					// At 90% of the target per second, the steady phase covers about nine tenths
					// of the way in its one second: a target of 100 climbs at 90 per second.
					increasePerSec = fTarget*0.9f;
					break;
				case DataType.Int:
					iTarget = PlayerPrefs.GetInt(PrefName);
					increasePerSec = iTarget*0.9f;
					break;
			}
		}
		else
		{
			Debug.LogError("SetTextThroughPlayerPref: '" + PrefName + "' is not a registered key.  Destroying script." );
			Destroy(this);
		}
		
		fTarget = PlayerPrefs.GetFloat( PrefName  );
		iTarget = PlayerPrefs.GetInt( PrefName );
		// With no animation the count starts at the target, so the first SetText shows the final
		// value; otherwise fCurr starts at zero.
		if(LerpMod == 0)
		{
			if(dataType == DataType.Float)
			{
				fCurr = fTarget;
			}	
			else
			{
				fCurr = iTarget;
			}	
		}
		SetText();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(LerpMod != 0)
		{
			timer += Time.deltaTime;
			if(timer >= Delay)
			{
				if(stableIncreaseTimer < 1)
				{
					stableIncreaseTimer += Time.deltaTime;
					fCurr += Time.deltaTime * increasePerSec;
					// The steady phase also ends early once the count reaches the 90% mark held in
					// increasePerSec.
					if( fCurr >= increasePerSec )
					{
						stableIncreaseTimer = 1;
					}
				}
				else
				{
					switch( dataType )
					{
						case DataType.Int:
							fCurr = Mathf.Lerp( fCurr, iTarget, Time.deltaTime * LerpMod );
							Debug.Log ("fCurr: " + fCurr );
							// Lerp never quite reaches the target, so the value snaps to it once
							// the int part reaches one below it; a target of 50 snaps when fCurr
							// passes 49, a target of 0 at once.
							if( (iTarget - 1) <= (int)fCurr )
							{
								fCurr = iTarget;
								LerpMod = 0;
							}
							break;
						case DataType.Float:
							fCurr = Mathf.Lerp( fCurr, fTarget, Time.deltaTime * LerpMod );
							if( ( fTarget - 0.005f ) <= fCurr )
							{
								fCurr = fTarget;
								LerpMod = 0;
							}
							break;
					}
				}
				SetText();
			}
		}
	}
	
	private void SetText()
	{
		switch( dataType )
		{
			case DataType.Float:
				text.text = fCurr.ToString();
				break;
			case DataType.Int:
				text.text = ((int)fCurr).ToString();
				break;
		}
		
		// Time format replaces whatever the data switch wrote; for a String type, Start's text
		// stays unless Time format is chosen.
		switch( formatType )
		{
			case FormatType.Time:
				text.text = GetTime(fCurr);
				break;
		}
	}
	
	private string GetTime( float time )
	{
		// The cast binds before the division, so the whole seconds are divided by 60: 65.5 gives 1
		// minute, 5 seconds and digits 5 and 0, shown as 1:05.50.
		int minutes = (int)time/60;
		time -= minutes * 60;
		int seconds = (int)time;
		time -= seconds;
		time *= 10;
		int secondDigit = (int)time;
		time -= secondDigit;
		time *= 10;
		int thirdDigit = (int)time;
		
		if(seconds < 10)
		{
			return minutes.ToString() + ":" + "0" + seconds.ToString() + "." + secondDigit.ToString() + thirdDigit.ToString();
		}
		
		return minutes.ToString() + ":" + seconds.ToString() + "." + secondDigit.ToString() + thirdDigit.ToString();
	}
}
