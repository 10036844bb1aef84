/*
 * Drives a timed matching round. Update waits until every EnterLeaver has finished entering, then
 * activates the word display and grid. The timer starts once the first tiles land. Each frame it
 * scores the grid's matches, advances the target word, plays a kana sound and grows the score
 * multiplier on a schedule. Once the timer runs out and the grid is still, everything leaves and
 * ChangeSceneToScore saves the results to PlayerPrefs and loads Scores.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneMatch : MonoBehaviour {

    private enum ScoreBoostReason
    {
        Matched,
        RemovedAllTiles
    }
    private enum TimeBoostReason
    {
        RemovedAllTiles,
        CreatedWord
    }

    public GameObject ScoreTextMesh;
    public GameObject ScoreIncreaseText;
    public GameObject MultiplierText;

    /// <summary>
    /// myScore is the real score; currScore is the eased value shown on screen.
    /// </summary>
    private int myScore;
    private float currScore;
    public float ScoreMultSeconds;
    /// <summary>
    /// Decimal keeps the 0.1 steps exact, so the text reads "1.1 x", "1.2 x" and not a float with
    /// rounding noise.
    /// </summary>
    private decimal baseMultiplier = 1;
    private float scoreMultTimer;
    /// <summary>
    /// The first multiplier step waits Seconds; each later step waits ScoreMultSeconds.
    /// </summary>
    private bool scoreMultInitialTimeFinished;

    public float TimePerKana;
    public GameObject AddedTimeText;
    public GameObject Timer;
    /// <summary>
    /// Starting Seconds plus every bonus granted, saved as LastTime.
    /// </summary>
    private float totalTime;

    public GameObject wordDisplayer;
    public GameObject GameGrid;
    public GameObject kanaSound;
    public GameObject drip;
    private float dripTimer = 0.0f;
    private float dripTargetTime = 0.3f;
    public GameObject splash2;
    public GameObject splash3;
    public GameObject splash4;
    public GameObject splash5;

    public float SecondsBeforeHint;
    public float Seconds;

    public GameObject[] EnterLeavers;
    
    private KanaSounds myKanaSounds;

    private bool sceneEnding;
    private ProgressBar timerCode;
    private Grid gameGridCode;
    private bool everythingMovedIn;
    private bool timeHasStarted;
	void Start () 
    {
        timerCode = Timer.GetComponent<ProgressBar>();

        scoreMultTimer = 0;
        scoreMultInitialTimeFinished = false;
        totalTime = Seconds;
        currScore = 0;
        ScoreTextMesh.GetComponent<TextMesh>().text = "0";

        GlobalJapanese.BuildListOfWords();
        GlobalJapanese.ResetCurrWords();
        baseMultiplier = 1;

        timerCode.SetTargetTime(Seconds);
        myScore = 0;
        gameGridCode = GameGrid.GetComponent<Grid>();
        myKanaSounds = ((GameObject)Instantiate(kanaSound)).GetComponent<KanaSounds>();
	}
	
	void Update () 
    {
        // wait for everything to be brought in. Then activate gameplay
        if (!everythingMovedIn)
        {
            bool done = true;
            for (int i = 0; i < EnterLeavers.Length; i++)
            {
                if (!EnterLeavers[i].GetComponent<EnterAndLeave>().DoneEntering)
                {
                    done = false;
                    break;
                }
            }
            if (!done)
            {
                // nothing happens while things are entering
                return;
            }
            else
            {
                wordDisplayer.GetComponent<WordDisplayer>().Activate();
                gameGridCode.Activate();
                everythingMovedIn = true;
            }
        }
        // Returning once sceneEnding is set ensures MakeEverythingLeave runs only once.
        if (sceneEnding) { return; }
        // Waiting for AllIsStill lets the last falling tiles finish and score before the round
        // ends.
        if (timerCode.OutOfTime && gameGridCode.AllIsStill)
        {
            MakeEverythingLeave();
        }
        // Do score
        float sDist = myScore - currScore;
        float speedOfScoreChange = 3;
        if (sDist > 0)
        {
            // Lerp only approaches myScore, so it snaps once the whole part is one short. Example:
            // at myScore 100 with Time.deltaTime 0.02, currScore goes 0 → 6 in the first frame,
            // and once it reaches 99.x it is set to 100.
            currScore = Mathf.Lerp(currScore, myScore, Time.deltaTime * speedOfScoreChange);

            if (myScore - 1 == (int)(currScore))
            {
                currScore = myScore;
            }
            ScoreTextMesh.GetComponent<TextMesh>().text = ((int)(currScore)).ToString();
        }

        if (timeHasStarted)
        {
            scoreMultTimer += Time.deltaTime;
            if (timerCode.OutOfTime)
            {
                // Control is taken away as soon as time runs out, while the grid may still be
                // settling.
                gameGridCode.PlayerCanControl = false;
            }
            else
            {
                gameGridCode.PlayerCanControl = true;
            }
        }
        else
        {
            // first round only.
            if (gameGridCode.FirstTilesHaveLanded)
            {
                timeHasStarted = true;
                // The first Reset runs the bar's Init and refills timeLeft to Seconds, so the
                // countdown starts from landing, not from scene load.
                timerCode.Reset();
                timerCode.Unpause();
            }
        }
        if (timerCode.OutOfTime && gameGridCode.AllIsStill)
        {
        }
        else
        {
            // The multiplier only advances while the round is still live.
            if (!scoreMultInitialTimeFinished)
            {
                // do stuff if we didn't initially run out of time
                if (scoreMultTimer >= Seconds)
                {
                    // Subtracting keeps the overshoot: with Seconds 60, a timer of 60.02 carries
                    // 0.02 into the next interval.
                    scoreMultTimer -= Seconds;
                    scoreMultInitialTimeFinished = true;
                    IncreaseScoreMultiplier();
                }
            }
            else
            {
                if (scoreMultTimer >= ScoreMultSeconds)
                {
                    scoreMultTimer -= ScoreMultSeconds;
                    IncreaseScoreMultiplier();
                }
            }
        }
        // Clearing every tile grants 5 s and 500 × baseMultiplier points; resetting the flag gives
        // the bonus once.
        if (gameGridCode.NoMatchesLeft)
        {
            // bonus points - this one given by default
            AddTime(TimeBoostReason.RemovedAllTiles, 0);
            AddToScore(ScoreBoostReason.RemovedAllTiles);
            gameGridCode.NoMatchesLeft = false;
        }
        else if (gameGridCode.Matches.Count > 0)
        {
            // Word matching runs first, so its kana wins the sound choice over the largest match.
            int firstIDToPlay = CheckWordMatching();
            int idToPlay = -1;
            int maxMatchCount = 0;
            for (int i = 0; i < gameGridCode.Matches.Count; i++)
            {
                // regular matching
                decimal totalMult = baseMultiplier;
                // Each MatchedFour tile doubles and each MatchedFive tile triples the multiplier
                // for this match. Example: base 1.2 with one MatchedFour gives 2.4, so a 4-tile
                // match scores 250 × 2.4 = 600.
                for (int j = 0; j < gameGridCode.Matches[i].TileTypes.Count; j++)
                {
                    if (gameGridCode.Matches[i].TileTypes[j] == TileScript.TileType.MatchedFour)
                    {
                        totalMult *= 2;
                    }
                    if (gameGridCode.Matches[i].TileTypes[j] == TileScript.TileType.MatchedFive)
                    {
                        totalMult *= 3;
                    }
                }
                AddToScore(ScoreBoostReason.Matched, gameGridCode.Matches[i].Count, totalMult);
                if (firstIDToPlay == -1)
                {
                    // The strict > means the earliest of equally large matches supplies the sound.
                    if (gameGridCode.Matches[i].Count > maxMatchCount)
                    {
                        idToPlay = gameGridCode.Matches[i].BackgroundID;
                        maxMatchCount = gameGridCode.Matches[i].Count;
                    }
                }
            }
            if (firstIDToPlay != -1)
            {
                idToPlay = firstIDToPlay;
            }
            if (idToPlay != -1)
            {
                // Converts the background ID to a kana ID, then to its key and its clip.
                audio.PlayOneShot(myKanaSounds.GetSound(GlobalJapanese.KanaKeyList[GlobalJapanese.CurrentKanaList[idToPlay]]));
            }
            // Clearing the list ensures each match is scored once.
            gameGridCode.Matches.Clear();
        }

        if (timeHasStarted && !timerCode.OutOfTime && timerCode.TimeLeft > 1.0f)
        {

            // Drips spawn every 0.3 s only while more than one second remains.
            dripTimer += Time.deltaTime;
            if (dripTimer >= dripTargetTime)
            {
                Instantiate(drip);
                dripTimer -= dripTargetTime;
            }
        }
	}

    // return the background ID of the first found matching Kana, or -1 if none found
    private int CheckWordMatching()
    {
        // ret ends as the background ID of the last kana matched during the scan.
        int ret = -1;
        bool foundOne = false;
        List<int> incIndexes = new List<int>();

        WordDisplayer wd = wordDisplayer.GetComponent<WordDisplayer>();
        // Each pass stops at the first match for the current target kana and advances the word,
        // then the scan restarts. A match index is used only once, so one batch can complete
        // several kana in order. Example: with target A then B, and matches B at index 0 and A at
        // index 1, pass one takes index 1 and pass two takes index 0.
        do
        {
            foundOne = false;
            for (int i = 0; i < gameGridCode.Matches.Count; i++)
            {
                int backgroundID = gameGridCode.Matches[i].BackgroundID;

                if (!incIndexes.Contains(i))
                {
                    if (GlobalJapanese.CurrentKanaList[backgroundID] == wd.TargetKanaID)
                    {
                        incIndexes.Add(i); // you can no longer be incremented
                        
                        foundOne = true;
                        ret = backgroundID;
                        wd.GoToNextKana();
                        break;
                    }
                }
            }
        } while (foundOne && !wd.AllMatched);
        // we need to determine if we matched all words also.
        if (wd.AllMatched)
        {
            // A finished word grants KanaCount × TimePerKana seconds. Only words of 2 to 5 kana
            // get a splash.
            AddTime(TimeBoostReason.CreatedWord, wd.KanaCount);
            wd.Die();
            switch (wd.KanaCount)
            {
                case 2:
                    Debug.Log("Splash2");
                    Instantiate(splash2);
                    break;
                case 3:
                    Debug.Log("Splash3");
                    Instantiate(splash3);
                    break;
                case 4:
                    Debug.Log("Splash4");
                    Instantiate(splash4);
                    break;
                case 5:
                    Debug.Log("Splash5");
                    Instantiate(splash5);
                    break;
            }
        }
        return ret;
    }
    private void ChangeSceneToScore()
    {
        // The rounds counter starts at 1 when the key is absent.
        int roundCount = 1;
        if (PlayerPrefs.HasKey("Rounds"))
        {
            roundCount = PlayerPrefs.GetInt("Rounds") + 1;
        }
        PlayerPrefs.SetInt("Rounds", roundCount);
        PlayerPrefs.SetInt("LastScore", myScore);
        PlayerPrefs.SetFloat("LastTime", totalTime);
        PlayerPrefs.SetInt("Played", 1);

        PlayerPrefs.Save();
        Application.LoadLevel("Scores");
    }

    private void MakeEverythingLeave()
    {
        sceneEnding = true;

        for (int i = 0; i < EnterLeavers.Length; i++)
        {
            EnterLeavers[i].GetComponent<EnterAndLeave>().Leave();
        }

        wordDisplayer.GetComponent<WordDisplayer>().Kill();
        gameGridCode.Kill();

        // The one-second delay gives the leave animations time to play before the scene loads.
        Invoke("ChangeSceneToScore", 1.0f);
    }
    private void IncreaseScoreMultiplier()
    {
        baseMultiplier += .1m;
        MultiplierText.GetComponent<TextMesh>().text = baseMultiplier + " x";
        MultiplierText.GetComponent<Animation>().Play("bulge");
    }
    private void AddTime(TimeBoostReason reason, int amount)
    {
        float seconds = 0.0f;
        switch (reason)
        {
            case TimeBoostReason.RemovedAllTiles:
                seconds = 5.0f;
                break;
            case TimeBoostReason.CreatedWord:
                // Example: 4 kana at a TimePerKana of 1.5 give 6 s, shown as "+6 Sec".
                seconds = amount * TimePerKana;
                break;
        }

        totalTime += seconds;
        timerCode.AddTime(seconds);

        GameObject addedTime = (GameObject)Instantiate(AddedTimeText);
        addedTime.GetComponent<RiseFadeDie>().SetText("+" + seconds + " Sec");
    }

    /// <summary>
    /// Returns the first background index whose kana is the current target, or -1 if none has it.
    /// </summary>
    public int GetBackgroundFromTargetKana()
    {
        int targetKanaID = wordDisplayer.GetComponent<WordDisplayer>().TargetKanaID;
        for (int i = 0; i < GlobalJapanese.CurrentKanaList.Count; i++)
        {
            if (GlobalJapanese.CurrentKanaList[i] == targetKanaID)
            {
                return i;
            }
        }
        return -1;
    }

    private void AddToScore(ScoreBoostReason reason)
    {
        // The tile count 0 is ignored because this overload is only used for RemovedAllTiles.
        AddToScore(reason, 0, baseMultiplier);
    }
    private void AddToScore(ScoreBoostReason reason, int tiles, decimal multiplier)
    {
        decimal amountGiven = 0;
        switch (reason)
        {
            case ScoreBoostReason.RemovedAllTiles:
                amountGiven = 500;
                break;
            case ScoreBoostReason.Matched:
                // Regular matching
                switch (tiles)
                {
                    case 3:
                        amountGiven = 100;
                        break;
                    case 4:
                        amountGiven = 250;
                        break;
                    case 5:
                        amountGiven = 500;
                        break;
                    case 6:
                        amountGiven += 1000;
                        break;
                    default:
                        break;
                }
                break;
        }

        // The int cast truncates the decimal product: 100 × 1.3 = 130, and 250 × 1.15 = 287.5
        // becomes 287.
        myScore += (int)(amountGiven * multiplier);

        GameObject scoreText = (GameObject)Instantiate(ScoreIncreaseText);
        scoreText.GetComponent<TextMesh>().text = "" + (int)(amountGiven * multiplier);
    }

}
