/*
 * Walks the player through the tutorial in four steps, each started by name when the current
 * button is chosen. Every step sends the previous step's objects in Leavers off and spawns new
 * text. The grid back, timer and final text go in FinalLeavers and stay until the timer runs out.
 * Step 2 turns the grid on only after every FinalLeaver has entered, and step 4 restarts the timer
 * and spawns drips. Running out of time records the tutorial as done and loads the Match-3 scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneTutorial : MonoBehaviour 
{
	public GameObject text11;
	public GameObject text12;
	public GameObject text13;
	public GameObject button1;
	public GameObject GridBack;
	public GameObject GridTimer;
	public GameObject grid;
	public GameObject text21;
	public GameObject text22;
	public GameObject button2;
	public GameObject textShadow;
	public GameObject wordDisplayer;
	public GameObject text31;
	public GameObject text32;
	public GameObject text33;
	public GameObject button3;
	public GameObject text41;
	public GameObject drip;
	
	private List<GameObject> Leavers = new List<GameObject>();
	private List<GameObject> FinalLeavers = new List<GameObject>();
	/// <summary>
	/// Starts at 1 and is raised only by Step2, Step3 and Step4; each branch in Update tests it.
	/// </summary>
	private int step = 1;
	private ButtonControl currButton;
	private ProgressBar myTimer;
	private Grid myGrid;
	private bool waiting = false;
	private float dripTimer;
	private float dripTargetTime = 0.3f;
	
	void Start()
	{
		GlobalJapanese.BuildListOfWords();
		GlobalJapanese.ResetCurrWords();
		currButton = button1.GetComponent<ButtonControl>();
		
		Leavers.Add(button1);
		Leavers.Add(text11);
		Leavers.Add(text12);
		Leavers.Add(text13);
	}
	
	void Update()
	{
		// Set only by Step2 and cleared once the grid is active, so Activate runs a single time
		// after every FinalLeaver reports DoneEntering.
		if(step == 2 && waiting)
		{
			bool complete = true;
			for( int i = 0; i < FinalLeavers.Count; i++)
			{
				if(!FinalLeavers[i].GetComponent<EnterAndLeave>().DoneEntering)
				{
					complete = false;
					break;
				}
			}
			
			if(complete)
			{
				waiting = false;
				myGrid.Activate();
			}
		}
		
		if(step == 4 && 
			!myTimer.IsPaused && 
			!myTimer.OutOfTime &&
			myTimer.TimeLeft > 1)
		{
			dripTimer += Time.deltaTime;
			
			if(dripTimer >= dripTargetTime)
			{
				Instantiate(drip);
				// Subtracting instead of zeroing keeps the leftover time: with a 0.3 second
				// target, a frame that ends at 0.35 leaves 0.05 toward the next drip.
				dripTimer -= dripTargetTime;
			}
		}
		
		if(step == 4 && myTimer.OutOfTime)
		{
			for( int i = 0; i < FinalLeavers.Count; i++)
			{
				FinalLeavers[i].GetComponent<EnterAndLeave>().Leave();
			}
			
			wordDisplayer.GetComponent<WordDisplayer>().Kill();
			myGrid.Kill();
			Invoke("ChangeSceneToPlay",1);
		}
		
		// Each step method nulls currButton first, so a chosen button triggers its method only
		// once; the method named by the button's target runs at once through Invoke.
		if(currButton != null && currButton.Chosen && currButton.MyTargetType == ButtonControl.TargetType.Function)
		{
			Invoke(currButton.MyTarget,0);
		}
	}
	
	
	
	void Step2()
	{
		step = 2;
		waiting = true;
		currButton = null;
		for( int i = Leavers.Count - 1; i >= 0; i-- )
		{
			Leavers[i].GetComponent<EnterAndLeave>().Leave();
		}
		Leavers.Clear();
		
		FinalLeavers.Add( (GameObject)Instantiate(GridBack) );
		FinalLeavers.Add( (GameObject)Instantiate(GridTimer) );
		// The timer is the item just added, so Count-1 picks it.
		myTimer = FinalLeavers[FinalLeavers.Count-1].GetComponent<ProgressBar>();
		myGrid = ((GameObject)Instantiate(grid)).GetComponent<Grid>();
		myGrid.PlayerCanControl = false;
		myTimer.SetTargetTime(8);
		Invoke("Step2Text",1);
	}
	
	void Step2Text()
	{
		Leavers.Add( (GameObject)Instantiate(text21) );
		Leavers.Add( (GameObject)Instantiate(text22) );
		Leavers.Add( (GameObject)Instantiate(button2) );
		
		// Indexes follow the add order above: 0 and 1 are the texts, which move to the Over Text
		// layer at order 2, and the button is last.
		Leavers[0].GetComponent<TextMesh>().renderer.sortingLayerName = "Over Text";
		Leavers[0].GetComponent<TextMesh>().renderer.sortingOrder     = 2;
		
		Leavers[1].GetComponent<TextMesh>().renderer.sortingLayerName = "Over Text";
		Leavers[1].GetComponent<TextMesh>().renderer.sortingOrder     = 2;
		
		currButton = Leavers[Leavers.Count-1].GetComponent<ButtonControl>();
		myGrid.PlayerCanControl = false;
	}
	
	void Step3()
	{
		step = 3;
		currButton = null;
		for( int i = Leavers.Count - 1; i >= 0; i-- )
		{
			Leavers[i].GetComponent<EnterAndLeave>().Leave();
		}
		Leavers.Clear();
		
		wordDisplayer.GetComponent<WordDisplayer>().Activate();
		Invoke("Step3Text",1);
	}
	
	void Step3Text()
	{
		Leavers.Add( (GameObject)Instantiate(text31) );
		Leavers.Add( (GameObject)Instantiate(text32) );
		Leavers.Add( (GameObject)Instantiate(text33) );
		Leavers.Add( (GameObject)Instantiate(button3) );
		
		Leavers[0].GetComponent<TextMesh>().renderer.sortingLayerName = "Over Text";
		Leavers[0].GetComponent<TextMesh>().renderer.sortingOrder     = 2;
		
		Leavers[1].GetComponent<TextMesh>().renderer.sortingLayerName = "Over Text";
		Leavers[1].GetComponent<TextMesh>().renderer.sortingOrder     = 2;
		
		Leavers[2].GetComponent<TextMesh>().renderer.sortingLayerName = "Over Text";
		Leavers[2].GetComponent<TextMesh>().renderer.sortingOrder     = 2;
		
		currButton = Leavers[Leavers.Count-1].GetComponent<ButtonControl>();
	}
	
	void Step4()
	{
		step = 4;
		currButton = null;
		for( int i = Leavers.Count - 1; i >= 0; i-- )
		{
			Leavers[i].GetComponent<EnterAndLeave>().Leave();
		}
		Leavers.Clear();
		
		FinalLeavers.Add( (GameObject)Instantiate(text41 ) );
		FinalLeavers[FinalLeavers.Count-1].GetComponent<TextMesh>().renderer.sortingLayerName = "Over Text";
		FinalLeavers[FinalLeavers.Count-1].GetComponent<TextMesh>().renderer.sortingOrder     = 2;
		
		// Restarts the timer that Step2 set to 8 seconds; unpausing it lets the drip and
		// out-of-time branches of Update run.
		myTimer.Reset();
		myTimer.Unpause();
	}
	
	void ChangeSceneToPlay()
	{
		// SceneTitle checks this key to decide which target its play button uses.
		PlayerPrefs.SetInt("DoneTutorial", 1 );
		Application.LoadLevel("Match-3"); 
	}
}
