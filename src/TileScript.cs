/*
 * Drives one grid tile: its look, its movement, and a small mode machine that decides what it may
 * do. SetDetails fills in the background, kana and art, places the tile above its cell and starts
 * a drop. Update speeds the drop up, snaps the tile onto its target, sets it Idle and also ends
 * slides. SetMode guards each mode change, and the match checks read the mode to decide whether
 * the tile can still join a match.
 */
using UnityEngine;

public class TileScript : MonoBehaviour 
{
	public Sprite[] Sprites;
	public float SlideSpeed;
	public float DropSpeed;
	/// <summary>
	/// Set true by Update once the tiledie animation has stopped playing after Die.
	/// </summary>
	private bool dead = false;
	private bool moving = false;
	private bool justLanded = false;
	private Vector2 myMoveTarget;
	private TileMode myMode = TileMode.DEFAULT;
	private TileType myTileType = TileType.None;
	private IntPair GridPosition;
	private bool matchedHorizontal = false;
	private bool matchedVertical = false;
	private TextMesh kanaText;
	private SpriteRenderer spriteRenderer;
	private float timeOfDeath = -1;
	
	public enum TileType
	{
		None,
		MatchedFour,
		MatchedFive,
		Tanuki,
	};
	
	public enum TileMode
	{
		DEFAULT,
		Idle,
		SwitchingTo,
		SwitchingBack,
		Dropping,
		Dying,
		Locked,
	};
	
	public int MyBackground
	{
		get;
		set;
	}
	
	public bool IsDead
	{
		get{ return dead; }
	}
	
	/// <summary>
	/// Reading returns true once per landing and clears the flag, so a second read in the same
	/// frame gets false.
	/// </summary>
	public bool JustLanded
	{
		get
		{
			if(justLanded)
			{
				justLanded = false;
				return true;
			}
			return false;
		}
	}
	
	public bool IsDying
	{
		get{ return MyMode == TileMode.Dying; }
	}
	
	public bool IsMoving
	{
		get{ return ( moving || myMode == TileMode.Dropping ); }
	}
	
	public TileMode MyMode
	{
		get{ return myMode; }
	}
	
	public TileType MyType
	{
		get{ return myTileType; }
	}
	
	/// <summary>
	/// Returns false when the change is refused, and the mode stays as it was; SlideTo uses this to
	/// skip the move.
	/// </summary>
	public bool SetMode( TileMode modeIn )
	{
		if(myMode == modeIn)
		{
			return false;
		}
		
		//cannot change modes while dying.
		if(myMode == TileMode.Dying)
		{
			return false;
		}
		
		//cannot change modes from "none" to something other than drop;
		if(myMode == TileMode.DEFAULT && modeIn != TileMode.Dropping )
		{
			return false;
		}
		
		//cannot change modes from locked to switching.
		if(myMode == TileMode.Locked )
		{
			if(modeIn == TileMode.SwitchingTo || modeIn == TileMode.SwitchingBack )
			{
				return false;
			}
		}
		
		//cannot transition to anything other than idle during dropping
		if(myMode == TileMode.Dropping && modeIn != TileMode.Idle )
		{
			return false;
		}
		
		myMode = modeIn;
		return true;
	}
	
	private string PositionAsString()
	{
		if(GridPosition == null)
		{
			return "(Position Not Set)";
		}
		return GridPosition.ToString();
	}
	
	public void SetDetails( int background, Vector2 targetPos, int x, int y, 
		                    TileType tileType )
	{
		myTileType = tileType;
		MyBackground = background;
		 
		//Set Background
		transform.FindChild("Tile Back Art").GetComponent<SetSprite>().SetTheSprite( (int)myTileType );
		transform.FindChild("Tile Back Art").GetComponent<SetColors>().SetColor(background);
		
		//Set Kana Text
		kanaText = transform.FindChild("Tile Kana").GetComponent<TextMesh>();
		kanaText.text = GlobalJapanese.KanaList[GlobalJapanese.CurrentKanaList[background]];
		
		//Set Art
		spriteRenderer = renderer as SpriteRenderer;
		spriteRenderer.sprite = Sprites[background];
		
		// Starting sMinDropHeight above the target cell makes every new tile fall into place.
		transform.position = new Vector3(targetPos.x,targetPos.y + Grid.sMinDropHeight);
		DropTo(targetPos);
		
		// GridPosition exists only from here on, so SetGridPosition and ToString need SetDetails
		// to have run first.
		GridPosition = new IntPair(x,y);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(MyMode == TileMode.Dying)
		{
			dead = !animation.IsPlaying("tiledie");
		}
		
		//check for landing
		if(myMode == TileMode.Dropping)
		{
			// Subtracting DropSpeed each frame, scaled by frame time, gives a steady downward
			// acceleration rather than a fixed speed.
			rigidbody2D.velocity = new Vector2(0,rigidbody2D.velocity.y - DropSpeed * Time.deltaTime );
			if(DroppedPastTarget())
			{
				animation.Play("squish");
				transform.FindChild("Tile Kana").animation.Play("jiggle");
				// Snapping to the target removes any overshoot from the last frame's fall.
				transform.position = myMoveTarget;
				rigidbody2D.velocity = Vector2.zero;
				SetMode(TileMode.Idle);
				justLanded = true;
			}
		}
		
		if(moving)
		{
			if(GonePastTarget())
			{
				transform.position = myMoveTarget;
				rigidbody2D.velocity = Vector2.zero;
				moving = false;
			}
		}
	}
	
	public void ChangeBackground()
	{
		int newBack = -1;
		do
		{
			// The int overload of Random.Range leaves out its upper bound, so this picks from 0 to
			// sTileTypes - 2 and repeats until the value differs from the current background.
			newBack = Random.Range( 0, Grid.sTileTypes - 1 );
		}while(newBack == MyBackground);
		
		spriteRenderer.sprite = Sprites[newBack];
		MyBackground = newBack;
		
		transform.FindChild("Tile Back Art").GetComponent<SetColors>().SetColor(MyBackground);
		kanaText.text = GlobalJapanese.KanaList[GlobalJapanese.CurrentKanaList[MyBackground]];
	}
	
	public void Die(bool horiz, bool vert)
	{
		SetMode(TileMode.Dying);
		animation.Play("tiledie");
		timeOfDeath = Time.time;
		
		if(horiz)
		{
			matchedHorizontal = true;
		}
		
		if(vert)
		{
			matchedVertical = true;
		}
	}
	
	/// <summary>
	/// A dying tile can still join a match along an axis it was not already matched on, so a tile
	/// cleared in a row can also count in a column.
	/// </summary>
	public bool CanMatch(bool horizontal, bool vertical)
	{
		switch(MyMode)
		{
			case TileMode.Idle:
			case TileMode.Locked:
				return true;
			case TileMode.Dying:
				if(horizontal && !matchedHorizontal )
				{
					return true;
				}
				else if(vertical && !matchedVertical )
				{
					return true;
				}
				else if(!horizontal && !vertical)
				{
					//to grab the fifth tile
					if(timeOfDeath == Time.time)
					{
						// Time.time is fixed within a frame, so only a tile killed during this
						// same frame passes.
						return true;
					}
				}
				break;
		}
		return false;
	}
	
	/// <summary>
	/// Unlike CanMatch, a tile that is still dropping counts here, while dying or switching tiles
	/// never do.
	/// </summary>
	public bool CanMatchOnSwitch()
	{
		switch(MyMode)
		{
			case TileMode.Idle:
			case TileMode.Dropping:
			case TileMode.Locked:
				return true;
			case TileMode.Dying:
			case TileMode.SwitchingTo:
			case TileMode.SwitchingBack:
			default:
				return false;
		}
	}
	
	public void SlideTo(Vector2 moveTarget, TileMode modeIn)
	{
		if(!SetMode(modeIn))
		{
			return;
		}
		moving = true;
		myMoveTarget = moveTarget;
		
		Vector2 speed = Vector2.zero;
		
		// Each axis gets SlideSpeed toward the target, or zero when already level, so a target off
		// on both axes makes a diagonal slide.
		if(myMoveTarget.x < transform.position.x)
		{
			speed.x = -SlideSpeed;	
		}
		else if(myMoveTarget.x > transform.position.x)
		{
			speed.x = SlideSpeed;
		}
		
		if(myMoveTarget.y < transform.position.y)
		{
			speed.y = -SlideSpeed;	
		}
		else if(myMoveTarget.y > transform.position.y)
		{
			speed.y = SlideSpeed;
		}
		
		rigidbody2D.velocity = speed;
	}
	
	public void DropTo(Vector2 moveTarget)
	{
		// The SetMode result is ignored: a tile that is already dropping keeps falling toward the
		// new target.
		SetMode(TileMode.Dropping);
		myMoveTarget = moveTarget;
	}
	
	private bool DroppedPastTarget()
	{
		if(transform.position.y <= myMoveTarget.y )
		{
			return true;
		}
		return false;
	}
	
	// check to see if the tile has gone past the target
	bool GonePastTarget()
	{
		// Any axis moving past its target coordinate counts, and the caller then snaps the tile
		// onto the target.
		if(rigidbody2D.velocity.y < 0.0f) //move from top to bottom
		{
			if(transform.position.y <= myMoveTarget.y)
			{
				return true;
			}
		}
		
		if(rigidbody2D.velocity.y > 0.0f) //move from bottom to top
		{
			if(transform.position.y >= myMoveTarget.y)
			{
				return true;
			}
		}
		
		if(rigidbody2D.velocity.x < 0.0f) //move from right to left
		{
			if(transform.position.x <= myMoveTarget.x)
			{
				return true;
			}
		}
		
		if(rigidbody2D.velocity.x > 0.0f) //move from left to right
		{
			if(transform.position.x >= myMoveTarget.x)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public override string ToString()
	{
		return GridPosition.ToString() + " - " + MyMode.ToString();
	}
	
	public void SetGridPosition(int x, int y)
	{
		GridPosition.x = x;
		GridPosition.y = y;
	}
}
