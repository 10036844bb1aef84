/*
 * Runs a match-three board: a grid of tile objects indexed [column, row], with row 0 at the top.
 * Mouse clicks or drags swap edge-adjacent tiles, and each frame settles swaps, clears lines of
 * three or more, drops survivors and refills the holes. Start sizes the array, then Activate must
 * fill a board with no ready-made line but at least one possible move, and Update drives play
 * until Kill. Shared state includes switchingTiles (swaps awaiting a check), possibleHints (moves
 * that would match, which gate input and feed the hint arrow) and run counters that become special
 * tiles. TileScript owns tile motion and death, and the grid reads its modes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour
{
    /// <summary>
    /// Board size. The tiles array and every loop use Columns for the first index and Rows for the
    /// second, and row 0 is drawn at the top of the board.
    /// </summary>
    public int Rows;
    public int Columns;
    public int MinDropHeight;

	/// <summary>
	/// Number of background colours that tiles are drawn from. Start overwrites this default with
	/// TileTypes, and Random.Range(0, sTileTypes) on ints yields 0 to sTileTypes - 1. Being static,
	/// it is shared by every Grid instance.
	/// </summary>
	public static int sTileTypes = 5;
	public GameObject baseTile;
	public GameObject matchedParticleEffect;
    public int TileTypes;
    public GameObject MyScene;
    public GameObject hint;

	/// <summary>
	/// World point of the last press on a tile, compared with the release point to read a drag
	/// direction.
	/// </summary>
	private Vector3 mouseClickedPosition = new Vector3();
	/// <summary>
	/// selectedTile is the cell under the press, targetTile is the neighbour it will swap with, and
	/// clickedTile is the cell highlighted while click mode is on.
	/// </summary>
	private IntPair selectedTile = new IntPair();
	private IntPair targetTile = new IntPair();
    private IntPair clickedTile = new IntPair();

    public static int sMinDropHeight;
    /// <summary>
    /// fourInARows gains 1 per run of exactly four and fiveInARows gains 2 per run of exactly five.
    /// GetNewTiles spends them one per special tile and keeps any remainder for later refills.
    /// </summary>
    private int fourInARows, fiveInARows;
    /// <summary>
    /// GetMatches appends one record per cleared run, and nothing in this class clears the list.
    /// </summary>
    public List<Match> Matches;
    private int questions;

	/// <summary>
	/// Swaps in flight. An entry stays until both tiles are at rest and the swap has either matched
	/// or slid back.
	/// </summary>
	private List<SwitchingTiles> switchingTiles = new List<SwitchingTiles>();

    /// <summary>
    /// True only between a press that landed on a tile and the following release, so a release
    /// after a press on empty space is ignored.
    /// </summary>
    private bool somethingsBeenSelected;

	public bool PlayerCanControl { get; set; }
	public bool NoMatchesLeft { get; set; }
    /// <summary>
    /// Set when a board with no possible move was wiped. The next GetNewTiles rerolls colours until
    /// a move exists, then clears the flag.
    /// </summary>
    private bool allTilesRemoved;
	/// <summary>
	/// Recomputed every Update: true only when every tile's mode is Idle in that frame.
	/// </summary>
	private bool allIsStill;

    /// <summary>
    /// Highlight for click mode. Parking it at (1000, 1000) is how it is hidden.
    /// </summary>
    private Transform ClickedIndicator;
    private bool clickModeActivated;

	public bool AllIsStill { get { return allIsStill; } }
	private bool initialized;
	/// <summary>
	/// Latches true on the first frame in which no tile is Dropping. Update only recomputes it
	/// while false, so it never returns to false here.
	/// </summary>
	private bool firstTilesHaveLanded;
	public bool FirstTilesHaveLanded { get { return firstTilesHaveLanded; } }
    private bool killed;

	/// <summary>
	/// World coordinates of cell (0,0), chosen so the grid is centred on the origin. Rows rise from
	/// the top, so each later row sits one unit lower.
	/// </summary>
	private float baseRowPos;
	private float baseColumnPos;

	private GameObject[,] tiles;

	private AudioClip audioClip;

	/// <summary>
	/// possibleHints holds every move BuildHintList found. hints holds the arrow objects currently
	/// spawned.
	/// </summary>
	private List<HintBase> possibleHints;
	private List<GameObject> hints;

	/// <summary>
	/// Seconds the board has been still with player control on. At timeBeforeHint, at most maxHints
	/// arrows appear, and hintsActive blocks repeats until ClearHints.
	/// </summary>
	private float hintTimer;
	private float timeBeforeHint = 3.0f;
	private bool hintsActive;
	private int maxHints = 1;

	void Awake()
	{
		// Awake runs before Start, so the indicator is found and moved off the board before any
		// click can place it.
		ClickedIndicator = transform.FindChild("Red Burst");
		ClickedIndicator.position = new Vector2(1000, 1000);
	}

	// Use this for initialization
	void Start ()
	{
		// Sizes the board and its layout but creates no tiles. Activate must run after this,
		// because it fills the array built here.
		possibleHints = new List<HintBase>();
		hints = new List<GameObject>();

		sTileTypes = TileTypes;
        sMinDropHeight = MinDropHeight;
		tiles = new GameObject[Columns,Rows];

		// Worked example: Rows = 8 gives 8/2 - 0.5 = 3.5, so row 0 is at y 3.5 and row 7 at y
		// -3.5. Columns = 7 gives -(3.5 - 0.5) = -3, so column 0 is at x -3 and column 6 at x 3.
		baseRowPos = (float)Rows / 2 - 1/2.0f;
		baseColumnPos = ((float)Columns / 2 - 1/2.0f) * -1;

		PlayerCanControl = true;
        Matches = new List<Match>();
	}
	
    /// <summary>
    /// Fills every cell with a fresh random tile, destroying any tile already there, so a second
    /// call rebuilds the board. Setting initialized at the end is what lets Update start working.
    /// </summary>
    public void Activate()
    {
        //spawn the tiles
        for (int y = 0; y < Columns; y++)
        {
            for (int x = 0; x < Rows; x++)
            {
                Destroy(tiles[y, x]);
                // Here y walks columns and x walks rows, matching tiles[column, row] and
                // GetPosition(column, row).
                tiles[y, x] = (GameObject)Instantiate(baseTile);
                TileScript ts = tiles[y, x].GetComponent<TileScript>();

                //just make tiles full random types, besides what
                //was asked of them
                ts.SetDetails(UnityEngine.Random.Range(0, sTileTypes), 
                    GetPosition(y, x),
                    y,
                    x,
                    TileScript.TileType.None);
            }
        }

        // First break every ready-made line of three, then list the moves that would form one.
        // Order matters, because hints must describe the cleaned board.
        NoMatchesAtStart();
        BuildHintList();

        // A clean board can still have no move that makes a line. In that case every tile gets a
        // new background and the clean-and-scan repeats until possibleHints is non-empty.
        while (possibleHints.Count == 0)
        {
            //no matches, so re-randomize
            for (int y = 0; y < Columns; y++)
            {
                for (int x = 0; x < Rows; x++)
                {
                    tiles[y, x].GetComponent<TileScript>().ChangeBackground();
                }
            }
            NoMatchesAtStart();
            BuildHintList();
        }
        initialized = true;
    }

	// Update is called once per frame
	void Update ()
	{
        // Nothing runs until Activate has filled the board, and nothing runs after Kill.
        if (!initialized)
            return;

        if (killed)
            return;

		if (!firstTilesHaveLanded)
		{
			// Assumes landed and disproves it if any single tile is still Dropping.
			bool landed = true;
			//check if anything is still dropping
			for (int x = 0; x < Rows; x++)
			{
				for (int y = 0; y < Columns; y++)
				{
					TileScript ts = tiles[y,x].GetComponent<TileScript>();
					if (ts.MyMode == TileScript.TileMode.Dropping)
					{
						//something is still dropping
						landed = false;
					}
				}
			}
			firstTilesHaveLanded = landed;
		}

		// Input is read only with player control on and at least one possible move. With no moves,
		// the board is being wiped further down.
		if (PlayerCanControl)
		{
            if (possibleHints.Count > 0)
            {
                //destroy any hints that have finished animating
                for (int i = hints.Count - 1; i >= 0; i--)
                {
                    HintCode code = hints[i].GetComponentInChildren<HintCode>();
                    if (code.Dead)
                    {
                        Destroy(hints[i]);
                        hints.RemoveAt(i);
                    }
                }

				// On press, find the cell whose ±0.4 box holds the cursor. The break leaves only
				// the inner loop, but tiles are one unit apart, so no two boxes overlap.
				if (Input.GetMouseButtonDown(0))
				{
					// ScreenToWorldPoint keeps the camera's depth here, so z is zeroed to compare
					// in the board plane.
					Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					target.z = 0;

					//last position mouse was pressed
					for (int x = 0; x < Columns; x++)
					{
						for (int y = 0; y < Rows; y++)
						{
							if (MouseOverTile(tiles[x,y].transform.position, target))
							{
								somethingsBeenSelected = true;
								mouseClickedPosition = target;
								selectedTile = new IntPair(x,y);
								break;
							}
						}
					}
				}
				else if (Input.GetMouseButtonUp(0))
				{
					// A release only counts if the press landed on a tile.
					if (somethingsBeenSelected)
					{
						bool canSwap = false;

						somethingsBeenSelected = false;
						Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						target.z = 0;

                        //if the mouse release position is within bounds of the selected square
                        if (MouseOverTile(tiles[selectedTile.x, selectedTile.y].transform.position, target))
                        {
                            //activate clicked mode, or try to move clicked objects
                            if (!clickModeActivated)
                            {
                                // Releasing on the pressed tile is a click. The first click
                                // highlights it. A later click on an edge-neighbour of the
                                // highlight swaps the two. Any other click moves the highlight;
                                // clicking the same tile again keeps it, because OneAwayAndOnGrid
                                // is false at distance 0.
                                clickModeActivated = true;
                                clickedTile = selectedTile.Clone();

                                ClickedIndicator.position = GetPosition(clickedTile.x, clickedTile.y);

                            }
                            else
                            {
                                //if the tiles are touching, try and move them
                                if (OneAwayAndOnGrid(selectedTile, clickedTile) )  
                                {
                                    // The highlighted cell becomes the target and the newly
                                    // clicked cell stays selectedTile, so the recorded swap runs
                                    // from the second click toward the first.
                                    canSwap = true;
                                    targetTile = clickedTile.Clone();
                                }
                                else
                                {
                                    //tiles are not touching, assign clicked to a new spot
                                    clickedTile = selectedTile.Clone();

                                    ClickedIndicator.position = GetPosition(clickedTile.x, clickedTile.y);
                                    
                                }
                            }

                        }
                        else //try to swap based on direction
                        {
                            // Releasing off the pressed tile is a drag. It ends click mode whether
                            // or not a swap follows.
                            clickModeActivated = false;
                            ClickedIndicator.position = new Vector2(1000, 1000);

                            // Steepness of the drag: for example, press (0,0) and release
                            // (0.9,0.2) give 0.22, which is horizontal. A purely vertical drag
                            // divides by zero and yields infinity, which falls into the vertical
                            // branch. Slopes from 0.4 to 2.5 (about 22° to 68°) count as diagonal
                            // and do nothing.
                            float slope = Mathf.Abs((mouseClickedPosition.y - target.y) / (mouseClickedPosition.x - target.x));

                            //horizontal movement detected
                            if (slope < 0.4f)
                            {
                                // The drag must also travel more than 0.6 units along its axis, so
                                // a short slip off the tile triggers no swap.
                                if (Mathf.Abs(mouseClickedPosition.x - target.x) > 0.6f)
                                {
                                    //moved left 1
                                    if (mouseClickedPosition.x > target.x)
                                    {
                                        // At column 0 this gives -1. The bounds check below
                                        // rejects it before any array access.
                                        targetTile.x = selectedTile.x - 1;
                                        targetTile.y = selectedTile.y;
                                        canSwap = true;

                                    }
                                    else //moved right 1
                                    {
                                        targetTile.x = selectedTile.x + 1;
                                        targetTile.y = selectedTile.y;
                                        canSwap = true;

                                    }

                                }
                            }
                            else if (slope > 2.5f)
                            {
                                //vertical movement detected
                                if (Mathf.Abs(mouseClickedPosition.y - target.y) > 0.6f)
                                {
                                    //moved down 1
                                    if (mouseClickedPosition.y > target.y)
                                    {
                                        // Row indices grow downward on screen, because GetPosition
                                        // subtracts y. A drag toward lower world y therefore
                                        // targets row + 1.
                                        targetTile.x = selectedTile.x;
                                        targetTile.y = selectedTile.y + 1;
                                        canSwap = true;

                                    }
                                    else //moved up 1
                                    {
                                        targetTile.x = selectedTile.x;
                                        targetTile.y = selectedTile.y - 1;
                                        canSwap = true;

                                    }
                                }
                            }
                        }

							//test if either tiles are re-positioning
							if (canSwap && OneAwayAndOnGrid(selectedTile, targetTile) && (
								tiles[selectedTile.x,selectedTile.y].GetComponent<TileScript>().MyMode != TileScript.TileMode.Idle ||
								tiles[targetTile.x,targetTile.y].GetComponent<TileScript>().MyMode != TileScript.TileMode.Idle))
							{
								//abort, something is still in motion
								canSwap = false;
							}

						// The abort test just above reads the two tiles' modes only after
						// OneAwayAndOnGrid has confirmed targetTile is on the board. A drag off an
						// edge produces -1, Columns or Rows, which would index past the array.
						// This final test also drops swaps whose tiles were not both Idle.
						if (canSwap && OneAwayAndOnGrid(selectedTile, targetTile) )
						{
                            clickModeActivated = false;
                            ClickedIndicator.position = new Vector2(1000, 1000);

                            //log this pair of switches for matching
							switchingTiles.Add(new SwitchingTiles(selectedTile.x, selectedTile.y, targetTile.x, targetTile.y));

                            // The entry records selectedTile as x1,y1. After SwitchTile that cell
                            // holds the tile that came from targetTile, and both tiles slide in
                            // SwitchingTo mode.
                            SwitchTile(selectedTile, targetTile, TileScript.TileMode.SwitchingTo);
						}
					}
				}
			}
		}
		
		//track last clicked, if nothing else is still moving
		//then check for all matches
		bool killedAny = false;
		// Becomes true when a swap formed a line or any tile reports JustLanded. Either case
		// triggers a full GetMatches scan this frame.
		bool checkMatchesAgain = false;

		//when moving a tile, do we have something to check for match?


		for (int i = switchingTiles.Count - 1; i >= 0; i--)
		{
			//both tiles have landed
			if (tiles[switchingTiles[i].x1, switchingTiles[i].y1].rigidbody2D.velocity == Vector2.zero &&
				tiles[switchingTiles[i].x2, switchingTiles[i].y2].rigidbody2D.velocity == Vector2.zero)
			{
				//if the first move was a switching to state
				if (tiles[switchingTiles[i].x1, switchingTiles[i].y1].GetComponent<TileScript>().MyMode == TileScript.TileMode.SwitchingTo)
				{
					//check matches
					bool gotMatch = CheckSwitchedMatches(i);

					// A pending swap is handled once both rigid bodies have zero velocity. A
					// SwitchingTo pair that forms a line is settled here, set Idle unless Locked,
					// and left for GetMatches to clear. A pair that forms none slides back in
					// SwitchingBack mode and stays listed. When it comes to rest again it falls to
					// the else branch, goes Idle and is removed.
					if (gotMatch)
					{
						checkMatchesAgain = true;
                        
                        if (tiles[switchingTiles[i].x1, switchingTiles[i].y1].GetComponent<TileScript>().MyMode != TileScript.TileMode.Locked)
                        {
                            tiles[switchingTiles[i].x1, switchingTiles[i].y1].GetComponent<TileScript>().SetMode(TileScript.TileMode.Idle);
                        }

                        if (tiles[switchingTiles[i].x2, switchingTiles[i].y2].GetComponent<TileScript>().MyMode != TileScript.TileMode.Locked)
                        {
                            tiles[switchingTiles[i].x2, switchingTiles[i].y2].GetComponent<TileScript>().SetMode(TileScript.TileMode.Idle);
                        }

						// The loop walks the list backwards, so removing the current entry does
						// not skip one.
						switchingTiles.RemoveAt(i);
					}
					else
					{
						SwitchTile(new IntPair(switchingTiles[i].x1, switchingTiles[i].y1), 
                            new IntPair(switchingTiles[i].x2, switchingTiles[i].y2),
                            TileScript.TileMode.SwitchingBack);
					}
				}
				else
				{
					//just back to its normal place
					tiles[switchingTiles[i].x1, switchingTiles[i].y1].GetComponent<TileScript>().SetMode(TileScript.TileMode.Idle);
					tiles[switchingTiles[i].x2, switchingTiles[i].y2].GetComponent<TileScript>().SetMode(TileScript.TileMode.Idle);
					switchingTiles.RemoveAt(i);
				}
			}
		}

		//destroy dead tiles, and check if everything has stopped
		allIsStill = true;
		// Destroyed tiles leave null cells, but killedAny makes GetNewTiles refill every null cell
		// later in this same frame. So between frames each cell holds a tile, which the loops at
		// the top of Update rely on.
		for (int x = 0; x < Rows; x++)
		{
			for (int y = 0; y < Columns; y++)
			{
				TileScript ts = tiles[y,x].GetComponent<TileScript>();

				if (ts.MyMode != TileScript.TileMode.Idle)
				{
					allIsStill = false;
				}

				if (ts.IsDead)
				{
					Destroy(tiles[y,x]);
					tiles[y,x] = null;
					killedAny = true;
				}
				else if (ts.JustLanded)
				{
					// A tile that has just come to rest may complete a line that no swap caused,
					// such as after a refill.
					checkMatchesAgain = true;
				}
			}
		}

        //control the hint timer
        if (allIsStill && PlayerCanControl)
        {
            // At 60 frames per second, each frame adds about 0.017 s, so arrows appear after
            // roughly 180 still frames. Any motion or loss of control resets the count to zero.
            hintTimer += Time.deltaTime;
        }
        else
        {
            hintTimer = 0;
        }
        if (hintTimer >= timeBeforeHint)
        {
            // Called on every frame past the threshold, but ShowHints returns at once while
            // hintsActive is set.
            ShowHints();
        }

		if (killedAny)
		{
			// Refilling runs before the match scan because GetMatches reads a component from every
			// cell and would throw on the nulls left by destroyed tiles.
			GetNewTiles();
		}

		if (checkMatchesAgain)
		{
			GetMatches();
		}

        if (allIsStill)
        {

            // A still board with no possible move is wiped: every tile is told to Die and the
            // flags are raised. Once tiles report IsDead, a later Update destroys them, and
            // GetNewTiles sees allTilesRemoved and rerolls until a move exists. Input stays
            // blocked until possibleHints is rebuilt.
            if (possibleHints.Count == 0)
            {
                //kill all tiles that are currently idle
                for (int x = 0; x < Columns; x++)
                {
                    for (int y = 0; y < Rows; y++)
                    {
                        //ugly hack :)
                        tiles[x, y].GetComponent<TileScript>().Die(false, false);
                    }
                }

                NoMatchesLeft = true;
                allTilesRemoved = true;
            }
        }

		DebugGrid();
	}

    //handle when a tile is clicked
    private bool MouseOverTile(Vector3 tile, Vector3 mouse)
    {
		// The hit box is ±0.4 around the tile centre, inclusive, leaving 0.2-unit gaps between
		// neighbours that hit nothing. Example: tile at (-3.5, 3.5), mouse at (-3.2, 3.1) gives
		// offsets 0.3 and 0.4, which is a hit.
		return Mathf.Abs(tile.x - mouse.x) <= 0.4f && 
				Mathf.Abs(tile.y - mouse.y) <= 0.4f;
    }

	private void SwitchTile(IntPair start, IntPair end, TileScript.TileMode newMode)
	{
		// Requests for the same cell, or for any cell off the board, return without changing
		// anything.
		if (start == end)
		{
			return;
		}

		if (start.x < 0 || start.y < 0 ||
			end.x < 0 || end.y < 0 ||
			start.x >= Columns ||
			end.x >= Columns ||
			start.y >= Rows ||
			end.y >= Rows)
		{
			return;
		}

		//remember the start tile
		GameObject temp = tiles[start.x,start.y];

		//drag the end tile over to the start
		tiles[start.x,start.y] = tiles[end.x, end.y];

		//put the start tile into the end's place
		tiles[end.x,end.y] = temp;

		//tell the tiles to animate their positions
		tiles[start.x,start.y].GetComponent<TileScript>().SlideTo(GetPosition(start.x,start.y), newMode);
		// The array swap happens first so each tile is told to slide to its new cell.
		// SetGridPosition then keeps each tile's own coordinates in step with the array.
		tiles[end.x,end.y].GetComponent<TileScript>().SlideTo(GetPosition(end.x, end.y), newMode);

		//also update the grid positions
		tiles[end.x,end.y].GetComponent<TileScript>().SetGridPosition(end.x, end.y);
		tiles[start.x,start.y].GetComponent<TileScript>().SetGridPosition(start.x, start.y);
	}

    public void Kill()
    {
        // Once killed, Update returns immediately, so the grid neither destroys the dying tiles
        // nor refills. What happens to them next is up to TileScript and HintCode.
        killed = true;
        for (int y = 0; y < Rows; y++)
        {
            for (int x = 0; x < Columns; x++)
            {

                TileScript ts = tiles[x, y].GetComponent<TileScript>();
                ts.Die(false, false);
            }
        }
        ClickedIndicator.position = new Vector2(1000, 1000);

        for (int i = 0; i < hints.Count; i++)
        {
            HintCode code = hints[i].GetComponentInChildren<HintCode>();
            code.Die();

        }
    }

	//get the appropriate square position for a tile at x,y on the grid
	private Vector2 GetPosition(int x, int y)
	{
		// Column 2, row 5 on an 8×8 board gives (-3.5 + 2, 3.5 - 5) = (-1.5, -1.5).
		return new Vector2(baseColumnPos + x, baseRowPos - y);
	}

	private Vector2 GetPositionBetween(int x1, int y1, int x2, int y2)
	{
		Vector2 a = GetPosition(x1, y1);
		Vector2 b = GetPosition(x2, y2);

		// Midpoint of two cell centres. For vertical neighbours (3,4) and (3,3), it lies half a
		// unit above (3,4)'s centre, on their shared edge, which is where a hint arrow is drawn.
		return new Vector2((a.x + b.x) / 2, (a.y + b.y) / 2);
	}

    private bool GetMatches()
    {
		// Tries each cell as the start of a run rightward and a run downward. A cell starts a run
		// only if CanMatch(false, false) holds, and neighbours join while their background equals
		// the start's and CanMatch passes for that axis. Runs of three or more are recorded, get
		// particles, and have their tiles told to Die. Returns whether anything was cleared.
		bool gotMatch = false;

		List<TileScript.TileType> tileTypes = new List<TileScript.TileType>();

        //list out horizontal tiles, left to right bottom to top
        for (int r = 0; r < Rows; r++)
        {
            for (int c = 0; c < Columns; c++)
            {
                //get the kana color of this tile
                int pivotTile = tiles[c, r].GetComponent<TileScript>().MyBackground;
                int count = 1;
                if (tiles[c, r].GetComponent<TileScript>().CanMatch(false, false))
                {
					//horizontal test first
                    if (c < Columns - 2)
                    {
						// This block runs only when at least two cells lie to the right, since a
						// shorter run cannot reach three. The run itself may extend to the last
						// column.
						tileTypes.Clear();
						if (tiles[c,r].GetComponent<TileScript>().MyType != TileScript.TileType.None)
							tileTypes.Add(tiles[c,r].GetComponent<TileScript>().MyType);

						// Read from the neighbour rather than the start cell. Whenever count
						// reaches 3 that neighbour has matched, so bgID equals pivotTile in every
						// case where it is used.
						int bgID = tiles[c+count, r].GetComponent<TileScript>().MyBackground;

                        while (c + count < Columns &&
                            tiles[c + count, r].GetComponent<TileScript>().MyBackground == pivotTile &&
							tiles[c+count, r].GetComponent<TileScript>().CanMatch(true, false))
                        {
							if (tiles[c + count,r].GetComponent<TileScript>().MyType != TileScript.TileType.None)
								tileTypes.Add(tiles[c + count,r].GetComponent<TileScript>().MyType);

                            count++;
                        }

                        if (count >= 3)
                        {
							Match match = new Match();
							match.Count = count;
							// Start is inclusive and End is one past the last tile. For example, a
							// run over columns 2 to 4 gives Count 3, Start (2,r), End (5,r).
							match.Start = new IntPair(c,r);
							match.End = new IntPair(c + count, r);
							match.BackgroundID = bgID;
							// Copied in reverse, so the last cell's type comes first. Cells of
							// type None were never added, so this list can be shorter than Count.
							for (int i  = tileTypes.Count - 1; i >= 0; i--)
							{
								match.TileTypes.Add(tileTypes[i]);
							}

							Matches.Add(match);

							gotMatch = true;

							//spawn matched particle effects
							for (int i = 0; i < count; i++)
							{
								GameObject particle = (GameObject)Instantiate(matchedParticleEffect);
								particle.transform.position = new Vector3(
									tiles[c+i, r].transform.position.x,
									tiles[c+i, r].transform.position.y,
									tiles[c+i, r].transform.position.z);
                                particle.GetComponent<ChangeParticleMaterial>().ChangeMaterial(bgID);

                                // The first flag marks a horizontal clear. The vertical branch
                                // passes the second flag instead.
                                tiles[c + i, r].GetComponent<TileScript>().Die(true,false);

                                // If the highlighted tile is cleared, click mode ends and the
                                // indicator is parked off the board.
                                if (clickedTile.x == c + i && clickedTile.y == r)
                                {
                                    clickModeActivated = false;
                                    ClickedIndicator.position = new Vector2(1000, 1000);
                                }
							}

							// A run of exactly 4 adds one four. Exactly 5 adds one question and
							// two fives. Runs of 6 or more add nothing.
							if (count == 4)
								fourInARows++;
							if (count == 5)
							{
								questions++;
								fiveInARows+=2;
							}
                        }
                    }
                    
					//vertical test next
					if (r < Rows - 2)
                    {
						tileTypes.Clear();

						// The vertical pass reuses the same start cell and pivot colour but
						// restarts the count. Rows grow downward, so it runs toward the bottom of
						// the screen.
						count = 1;
                        //check for vertical
						if (tiles[c,r].GetComponent<TileScript>().MyType != TileScript.TileType.None)
							tileTypes.Add(tiles[c,r].GetComponent<TileScript>().MyType);

                        int bgID = tiles[c, r + count].GetComponent<TileScript>().MyBackground;

                        while (r + count < Rows &&
                            tiles[c, r + count].GetComponent<TileScript>().MyBackground == pivotTile &&
							tiles[c, r+count].GetComponent<TileScript>().CanMatch(false, true))
                        {
							if (tiles[c,r+count].GetComponent<TileScript>().MyType != TileScript.TileType.None)
								tileTypes.Add(tiles[c,r+count].GetComponent<TileScript>().MyType);

                            count++;
                            
                        }

                        if (count >= 3)
                        {
							Match match = new Match();
							match.Count = count;
							match.Start = new IntPair(c,r);
							// One past the last row, the same convention as the horizontal End.
							match.End = new IntPair(c, r+count);
							match.BackgroundID = bgID;
							for (int i  = tileTypes.Count - 1; i >= 0; i--)
							{
								match.TileTypes.Add(tileTypes[i]);
							}
							Matches.Add(match);

							gotMatch = true;

							//spawn matched particle effects
							for (int i = 0; i < count; i++)
							{
								GameObject particle = (GameObject)Instantiate(matchedParticleEffect);
								particle.transform.position = new Vector3(
									tiles[c, r+i].transform.position.x,
									tiles[c, r+i].transform.position.y,
									tiles[c, r+i].transform.position.z);
                                particle.GetComponent<ChangeParticleMaterial>().ChangeMaterial(bgID);

								tiles[c, r+i].GetComponent<TileScript>().Die(false,true);
                                
                                if (clickedTile.x == c && clickedTile.y == r + i)
                                {
                                    clickModeActivated = false;
                                    ClickedIndicator.position = new Vector2(1000, 1000);
                                }
							}

							if (count == 4)
								fourInARows++;
							if (count == 5)
							{
								questions++;
								fiveInARows+=2;
							}
                        }     
                    }
                }   
            }
        }

		// Arrows from before a clear could point at a move that no longer exists, so all of them
		// are dismissed.
		if (gotMatch)
		{
			ClearHints();
		}

		return gotMatch;
    }

	private void NoMatchesAtStart()
	{
		// Walks every cell looking for three equal backgrounds starting there, one line along the
		// first index and one along the second. It changes the middle tile of each hit; for
		// colours 1,1,1 in columns 0 to 2, column 1 is changed. A change can create a new triple,
		// so the method repeats by recursion until a full pass finds none.
		bool foundWeirdStuff = false;

		for (int y = 0; y < Columns; y++)
		{
			for (int x = 0; x < Rows; x++)
			{
				if (y < Columns - 2)
				{
					int id = tiles[y,x].GetComponent<TileScript>().MyBackground;
					if (tiles[y + 1,x].GetComponent<TileScript>().MyBackground == id &&
						tiles[y + 2,x].GetComponent<TileScript>().MyBackground == id)
					{
						//found matched colors, randomly reset it
						tiles[y+1,x].GetComponent<TileScript>().ChangeBackground();
						foundWeirdStuff = true;
					}
				}

				if (x < Rows - 2)
				{
					int id = tiles[y,x].GetComponent<TileScript>().MyBackground;
					if (tiles[y,x+1].GetComponent<TileScript>().MyBackground == id &&
						tiles[y,x+2].GetComponent<TileScript>().MyBackground == id)
					{
						//found matched colors, randomly reset it
						tiles[y,x+1].GetComponent<TileScript>().ChangeBackground();
						foundWeirdStuff = true;
					}
				}
			}
		}

		if (foundWeirdStuff)
		{
			//re-loop through the matrix of tiles
			NoMatchesAtStart();
		}
	}

    //drops the bottom most, still living tile one space down
    private void GetNewTiles()
    {
        //from the bottom row and up
        for (int x = Rows - 1; x > 0; x--)
        {
            //iterate through the column
            for (int y = 0; y < Columns; y++)
            {
                //if there is no tile at this position
                if (tiles[y, x] == null)
                {
                    //loop upwards until one is found
                    for (int i = 1; x - i >= 0; i++)
                    {
                        //if one is found, move it down one
                        if (tiles[y, x - i] != null)
                        {
                            // Gravity pass. Rows are visited from the bottom up, and each empty
                            // cell pulls the nearest tile above it, leaving that cell empty for
                            // the rows still to come. Example: a column with tiles in rows 0 to 2
                            // and holes in rows 3 and 4. Row 4 takes row 2's tile, row 3 takes row
                            // 1's, row 2 takes row 0's, and the holes end up in rows 0 and 1. Row
                            // 0 is skipped because nothing lies above it.
                            tiles[y, x] = tiles[y, x - i];
                            tiles[y, x].GetComponent<TileScript>().DropTo(GetPosition(y,x));
                            tiles[y, x - i] = null;

                            // Setting i to 1000 makes x - i negative, which ends the upward search
                            // after the first tile is found.
                            tiles[y, x].GetComponent<TileScript>().SetGridPosition(y, x);

                            //break out, and dont go past 1000 as a further break
                            i = 1000;
                        }
                    }
                }
            }
        }
        
        //spawn in new tiles
        List<IntPair> allWhites = new List<IntPair>();
        List<IntPair> usedTiles = new List<IntPair>();
        // Open cells are only collected when a run of four or five has been earned since the last
        // spend.
        if (fourInARows > 0 || fiveInARows > 0)
        {
            //get all open spaces
            for (int x = 0; x < Columns; x++)
            {
                for (int y = 0; y < Rows; y++)
                {
                    if (tiles[x, y] == null)
                        allWhites.Add(new IntPair(x,y));
                }
            }
        }

        // Special tiles are placed only when the scene gives a target colour and only on open
        // cells; otherwise the counters stay and carry over to later refills.
        if (MyScene.GetComponent<SceneMatch>().GetBackgroundFromTargetKana() != -1)
        {
            // Picks up to fourInARows + fiveInARows distinct open cells at random. Each pick is
            // removed from allWhites, so no cell is chosen twice.
            for (int i = 0; i < fourInARows + fiveInARows && allWhites.Count > 0; i++)
            {
                //get a random point from all opens available
                int r = UnityEngine.Random.Range(0, allWhites.Count);
                usedTiles.Add(new IntPair(allWhites[r].x, allWhites[r].y));
                allWhites.RemoveAt(r);
            }
        }

        for (int x = 0; x < Columns; x++)
        {
            for (int y = 0; y < Rows; y++)
            {
                if (tiles[x, y] == null)
                {
                    // Every cell still null receives a new tile, placed directly at its final cell
                    // with a random colour, unless the cell was picked for a special tile.
                    TileScript.TileType tileType = TileScript.TileType.None;

                    //create
                    tiles[x, y] = (GameObject)Instantiate(baseTile);
                    int bg = UnityEngine.Random.Range(0,sTileTypes);
                    for (int i = 0; i < usedTiles.Count; i++)
                    {
                        if (usedTiles[i].x == x && usedTiles[i].y == y)
                        {
                            //override w/ a scene set tile
                            int bgOverride = MyScene.GetComponent<SceneMatch>().GetBackgroundFromTargetKana();
                            if (bgOverride != -1)
                            {
                                bg = bgOverride;

                                //choice between an 4,or a5
                                if (RandomMatchedFourOrFive())
                                {
                                    // At most fourInARows + fiveInARows cells were picked, and
                                    // each one decrements a counter that RandomMatchedFourOrFive
                                    // picks only if it is positive or the other is zero. So
                                    // neither counter goes below zero.
                                    tileType = TileScript.TileType.MatchedFour;
                                    fourInARows--;
                                }
                                else
                                {
                                    tileType = TileScript.TileType.MatchedFive;
                                    fiveInARows--;
                                }
                            }
                        }
                    }

                    tiles[x, y].GetComponent<TileScript>().SetDetails(bg,
                            GetPosition(x, y),
                            x,
                            y,
                            tileType);
                }
            }
        }

		// Hints are rebuilt after every refill, because possibleHints gates input and drives the
		// wipe check in Update.
		BuildHintList();

        if (allTilesRemoved)
        {
            allTilesRemoved = false;
            // After a full wipe the fresh board may again have no move. Every colour is rerolled
            // and cleaned, as in Activate, until one exists.
            while (possibleHints.Count == 0)
            {
                for (int x = 0; x < Columns; x++)
                {
                    for (int y = 0; y < Rows; y++)
                    {
                        tiles[x, y].GetComponent<TileScript>().ChangeBackground();
                    }
                }
                NoMatchesAtStart();
                BuildHintList();
            }
            

        }
    }

    private bool RandomMatchedFourOrFive()
    {
        // Takes the only counter left when the other is zero, and otherwise flips a coin. With
        // both at zero it returns false, but the caller only asks after a cell was picked against
        // a positive total.
        if (fourInARows == 0)
            return false;
        if (fiveInARows == 0)
            return true;
        return (UnityEngine.Random.Range(0, 2) == 0);
    }

	private void BuildHintList()
	{
        //actual colors of the squares -- Column, Row
		int[,] boardColors = new int[Columns,Rows];
		for (int r = 0; r < Rows; r++)
		{
			for (int c = 0; c < Columns; c++)
			{
				boardColors[c,r] = tiles[c,r].GetComponent<TileScript>().MyBackground;
			}
		}
		// Each cell is tested in four directions: would moving it one step form three in a row,
		// counting only the moved tile? The else-if chains record at most one hint per direction,
		// so a cell adds up to four. The tile it trades places with is covered when its own cell
		// is tested in the opposite direction.
		possibleHints.Clear();

		//first 4, then 3 in a rows
		//actually, can test 4 in a rows at the same time as 3 in a rows

		for (int r = 0; r < Rows; r++)
		{
			for (int c = 0; c < Columns; c++)
			{
				//first do horizontal

                //can move up, horizontally or inverse vertically
                if (r > 0)
                {
                    // Up moves (c,r) to row r-1. The checks, in order, are: r-3 and r-2 in the
                    // same column, the two cells to the left in row r-1, the two to the right, and
                    // one on each side. Example: (4,5), (4,3) and (4,2) share a colour, so moving
                    // (4,5) up completes rows 2 to 4.
                    if (r > 2 &&
                        AllAreEqual(boardColors[c, r], boardColors[c, r - 2], boardColors[c, r - 3]))
                    {
                        //vertical test
                        possibleHints.Add(new HintBase(c,r,HintBase.Direction.Up));

                    }
                    //horizontal flip up
                    //horizontal test up
                    else if (c >= 2 &&
                        AllAreEqual(boardColors[c, r], boardColors[c - 1, r - 1], boardColors[c - 2, r - 1]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Up));

                    }
                    //horizontal and vertical adjacent up
                    else if (c < Columns - 2 &&
                        AllAreEqual(boardColors[c, r], boardColors[c + 1, r - 1], boardColors[c + 2, r - 1]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Up));
                    }
                    else if (c > 0 && c < Columns - 1 &&
                        AllAreEqual(boardColors[c, r], boardColors[c - 1, r - 1], boardColors[c + 1, r - 1]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Up));
                    }
                }
                //can move down, horizontally or inverse vertically
                if (r < Rows - 1)
                {
                    // Down mirrors Up toward row r+1. r <= Rows - 4 keeps r+3 on the board.
                    if (r <= Rows - 4 &&
                        AllAreEqual(boardColors[c, r], boardColors[c, r + 2], boardColors[c, r + 3]))
                    {
                        //vertical test
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Down));

                    }
                    //horizontal flip down
                    else if (c >= 2 &&
                        AllAreEqual(boardColors[c, r], boardColors[c - 1, r + 1], boardColors[c - 2, r + 1]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Down));

                    }
                    //horizontal and vertical adjacent down
                    else if (c < Columns - 2 &&
                        AllAreEqual(boardColors[c, r], boardColors[c + 1, r + 1], boardColors[c + 2, r + 1]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Down));
                    }
                    else if (c > 0 && c < Columns - 1 &&
                        AllAreEqual(boardColors[c, r], boardColors[c - 1, r + 1], boardColors[c + 1, r + 1]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Down));
                    }
                }
                //can move left, horizontally or inverse vertically
                if (c > 0)
                {
                    // Left moves (c,r) to column c-1. The checks are: c-2 and c-3 in the same row,
                    // then pairs in column c-1 above, below, or straddling row r.
                    if (c > 2 &&
                        AllAreEqual(boardColors[c, r], boardColors[c - 2, r], boardColors[c - 3, r]))
                    {
                        //vertical test
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Left));

                    }
                    //horizontal flip left
                    else if (r >= 2 &&
                        AllAreEqual(boardColors[c, r], boardColors[c - 1, r - 1], boardColors[c - 1, r - 2]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Left));

                    }
                    //horizontal and vertical adjacent up
                    else if (r < Rows - 2 &&
                        AllAreEqual(boardColors[c, r], boardColors[c - 1, r + 1], boardColors[c - 1, r + 2]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Left));
                    }
                    else if (r > 0 && r < Rows - 1 &&
                        AllAreEqual(boardColors[c, r], boardColors[c - 1, r - 1], boardColors[c - 1, r + 1]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Left));
                    }
                }
                //can move right, horizontally or inverse vertically
                if (c < Columns - 1)
                {
                    // Right mirrors Left toward column c+1. c <= Columns - 4 keeps c+3 on the
                    // board.
                    if (c <= Columns - 4 &&
                        AllAreEqual(boardColors[c, r], boardColors[c + 2, r], boardColors[c + 3, r]))
                    {
                        //vertical test
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Right));

                    }
                    //horizontal flip right
                    else if (r >= 2 &&
                        AllAreEqual(boardColors[c, r], boardColors[c + 1, r - 1], boardColors[c + 1, r - 2]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Right));

                    }
                    //horizontal and vertical adjacent up
                    else if (r < Rows - 2 &&
                        AllAreEqual(boardColors[c, r], boardColors[c + 1, r + 1], boardColors[c + 1, r + 2]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Right));
                    }
                    else if (r > 0 && r < Rows - 1 &&
                        AllAreEqual(boardColors[c, r], boardColors[c + 1, r - 1], boardColors[c + 1, r + 1]))
                    {
                        possibleHints.Add(new HintBase(c, r, HintBase.Direction.Right));
                    }
                }
				
			}
		}
	}

	private bool AllAreEqual(int a, int b, int c)
	{
		return a == b && a == c;
	}

    private void SetPosition(int x, int y)
    {
        // Same layout formula as GetPosition, with z 0, applied immediately to the tile's
        // transform.
        tiles[x, y].transform.position = new Vector3(baseColumnPos + x, baseRowPos - y);

    }

	private void ShowHints()
	{
        // Arrows are spawned once per still period. hintsActive stays set until ClearHints, even
        // though the timer keeps running.
        if (hintsActive)
        {
            return;
        }

		List<int> hintIDs = new List<int>();
		for (int i = 0; i < possibleHints.Count; i++)
		{
			hintIDs.Add(i);
		}
        // Drops random indices until at most maxHints remain. With maxHints = 1 and five candidate
        // moves, four are removed and one arrow appears.
        while (hintIDs.Count > maxHints)
        {
            //randomly remove indexes from the list
            int indexRemoved = UnityEngine.Random.Range(0,hintIDs.Count);
            hintIDs.RemoveAt(indexRemoved);
        }

        for (int i = 0; i < hintIDs.Count; i++)
		{
			hints.Add((GameObject)Instantiate(hint));
			int last = hints.Count-1;

			// Each arrow sits on the edge between the tile and its destination. Right keeps the
			// prefab's rotation, while Up, Left and Down turn it 90, 180 and 270 degrees about z.
			switch (possibleHints[hintIDs[i]].dir)
			{
				case HintBase.Direction.Up:
					hints[last].transform.position = GetPositionBetween(possibleHints[hintIDs[i]].x, possibleHints[hintIDs[i]].y, possibleHints[hintIDs[i]].x, possibleHints[hintIDs[i]].y - 1);
					hints[last].transform.Rotate(0,0,90);
                    break;


				case HintBase.Direction.Down:
					hints[last].transform.position = GetPositionBetween(possibleHints[hintIDs[i]].x, possibleHints[hintIDs[i]].y, possibleHints[hintIDs[i]].x, possibleHints[hintIDs[i]].y + 1);
					hints[last].transform.Rotate(0,0,270);
                    break;


				case HintBase.Direction.Right:
					hints[last].transform.position = GetPositionBetween(possibleHints[hintIDs[i]].x + 1, possibleHints[hintIDs[i]].y, possibleHints[hintIDs[i]].x, possibleHints[hintIDs[i]].y);
                    break;

				case HintBase.Direction.Left:
					hints[last].transform.position = GetPositionBetween(possibleHints[hintIDs[i]].x - 1, possibleHints[hintIDs[i]].y, possibleHints[hintIDs[i]].x, possibleHints[hintIDs[i]].y);
					hints[last].transform.Rotate(0,0,180);
					break;


			}
		}

        hintsActive = true;
	}

	private void ClearHints()
	{
        // Lets the next still period show arrows again. The arrows are only told to Die here;
        // Update removes them once HintCode reports Dead.
        hintsActive = false;

		for (int i = 0; i < hints.Count; i++)
		{
			hints[i].transform.FindChild("HintArrow").GetComponent<HintCode>().Die();
		}
	}

	//called after swapping two tiles
	private bool CheckSwitchedMatches(int index)
	{
		// Runs for both swapped tiles once they have come to rest. It measures the same-colour
		// line through each tile horizontally and vertically, accepting neighbours only if
		// CanMatchOnSwitch holds. It only reports a match; GetMatches does the clearing
		// afterwards.
		bool madeAMatch = false;

		//get the 2 given tiles
		int x = 0, y = 0;
		for (int i = 0; i < 2; i++)
		{
			if (i == 0)
			{
				x = switchingTiles[index].x1;
				y = switchingTiles[index].y1;
			}
			else
			{
				x = switchingTiles[index].x2;
				y = switchingTiles[index].y2;
			}
			int bgID = tiles[x,y].GetComponent<TileScript>().MyBackground;
           
            //horizontal test first
			int count = 1;
			// positive counts matches to the right and negative counts matches to the left as a
			// negative number. The run length is positive - negative + 1. Example: one match on
			// each side gives 1 - (-1) = 2, which is a run of three.
			int positive = 0; //how many matches in a positive direction
			int negative = 0; //how many matches in the other direction

			while (x + count < Columns &&
				tiles[x+count, y].GetComponent<TileScript>().MyBackground == bgID &&
				tiles[x+count, y].GetComponent<TileScript>().CanMatchOnSwitch())
			{
				count++;
				positive++;
            }

			count = -1;
			while (x + count >= 0 &&
				tiles[x+count, y].GetComponent<TileScript>().MyBackground == bgID &&
				tiles[x+count, y].GetComponent<TileScript>().CanMatchOnSwitch())
			{
				count--;
				negative--;
            }

			// A difference of 2 or more means at least three in a row.
			if (positive - negative >= 2)
			{
				//found a match
				madeAMatch = true;
				for (int j = negative; j <= positive; j++)
				{
					//lock down tiles that were moved horizontally
					if (tiles[x+j,y].GetComponent<TileScript>().MyMode == TileScript.TileMode.Dropping)
					{
						// If any tile in the run is still Dropping, the swapped tile at (x,y) is
						// set Locked. Update then skips resetting it to Idle.
						tiles[x,y].GetComponent<TileScript>().SetMode(TileScript.TileMode.Locked);
					}
				}
			}
            
			//now vertical test
			count = 1;
			// Vertical pass: positive now counts rows below (higher index) and negative counts
			// rows above.
			positive = 0; //how many matches in a positive direction, negative is down
			negative = 0; //how many matches in the other direction

			while (y + count < Rows &&
				tiles[x, y+count].GetComponent<TileScript>().MyBackground == bgID &&
				tiles[x, y+count].GetComponent<TileScript>().CanMatchOnSwitch())
			{
				count++;
				positive++;
            }

			count = -1;
			while (y + count >= 0 &&
				tiles[x, y+count].GetComponent<TileScript>().MyBackground == bgID &&
				tiles[x, y+count].GetComponent<TileScript>().CanMatchOnSwitch())
			{
				count--;
				negative--;
            }

			if (positive - negative >= 2)
			{
				//found a match
				madeAMatch = true;
				for (int j = negative; j <= positive; j++)
				{
					//lock down tiles that were moved vertically
					if (tiles[x,y + j].GetComponent<TileScript>().MyMode == TileScript.TileMode.Dropping)
					{
						tiles[x,y].GetComponent<TileScript>().SetMode(TileScript.TileMode.Locked);
					}
				}
			}
        }

		return madeAMatch;
	}

	private bool OneAwayAndOnGrid(IntPair a, IntPair b)
	{
		// True only when both cells are on the board and exactly one step apart horizontally or
		// vertically. The same cell and diagonal neighbours both give false.
		if (a.x < 0 || a.y < 0 ||
			b.x < 0 || b.y < 0)
		{
			return false;
		}
		if (a.x >= Columns ||
			b.x >= Columns ||
			a.y >= Rows ||
			b.y >= Rows)
		{
			return false;
		}
		return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) == 1;
	}

	private void DebugGrid()
	{
	}
}

/// <summary>
/// Record of one cleared run from GetMatches. Start is the first cell and End is one past the last
/// along the run's axis. Count is the run length, BackgroundID is its colour, and TileTypes lists
/// the non-None types in reverse run order.
/// </summary>
public class Match
{
	public int Count;
	public int BackgroundID;
	public List<TileScript.TileType> TileTypes = new List<TileScript.TileType>();
	public IntPair Start = new IntPair();
	public IntPair End = new IntPair();
}
