/*
 * Runs the title screen. Each frame it polls the menu buttons, and a chosen button either starts
 * the leave animations and then loads its target scene, or calls a method on this object by name.
 * Start shows the subtitle one second in, switches the play button to its secondary target until
 * the tutorial is done, and adds the version to the version text.
 */
using UnityEngine;

public class SceneTitle : MonoBehaviour
{
	// Public Variables
	public GameObject[] Leavers;
	public GameObject[] Buttons;
	public GameObject Subtitle;
	public GameObject PlayButton;
	public GameObject Version;
	
	// Private Variables
	private GameObject mySubtitle;
	private bool dying = false;
	private string targetScene = string.Empty;
	
	// Use this for initialization
	void Start () 
	{
		// MakeSubtitle is called by name after one second, so until then mySubtitle is null, and
		// Update checks it before use.
		Invoke("MakeSubtitle",1);
		
		if(!PlayerPrefs.HasKey("DoneTutorial"))
		{
			PlayButton.GetComponent<ButtonControl>().UseSecondary = true;
		}
		
		Version.GetComponent<TextMesh>().text   = Version.GetComponent<TextMesh>().text + GlobalJapanese.Version;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(dying)
		{
			return;
		}
		
		for( int i = 0; i < Buttons.Length; i++)
		{
			ButtonControl temp = Buttons[i].GetComponent<ButtonControl>();
			if(temp.Chosen)
			{
				targetScene = temp.MyTarget;
				if(temp.MyTargetType == ButtonControl.TargetType.Scene)
				{
					for( int j = 0; j < Leavers.Length; j++)
					{
						Leavers[j].GetComponent<EnterAndLeave>().Leave();
					}
					if(mySubtitle != null)
					{
						mySubtitle.GetComponent<EnterAndLeave>().Leave();	
					}
					// Once set, Update returns at once, so no other button is read during the 0.4
					// seconds before ChangeScene runs.
					dying = true;
					Invoke("ChangeScene",0.4f);
					return;
				}
				else if(temp.MyTargetType == ButtonControl.TargetType.Function)
				{
					Invoke(temp.MyTarget,0);
					// Unchoosing stops the same function from being invoked again on the next
					// frame.
					temp.Unchoose();
				}
			}
		}
		
		if( Input.GetKeyDown( KeyCode.R ) )
		{
			PlayerPrefs.DeleteAll();
			Debug.Log("DELETED");
		}
	}
	
	void ChangeScene()
	{
		Application.LoadLevel(targetScene);
	}
	
	void MakeSubtitle()
	{
		mySubtitle = ( GameObject )Instantiate(Subtitle);
	}
	
	void GiveFeedback()
	{
		PlayerPrefs.SetInt("FeedbackGiven",1);
		Application.OpenURL("http://feedback.example/feedback/index.php?game=KanaMatch&v=" + GlobalJapanese.Version );
	}
}
