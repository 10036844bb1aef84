/*
 * Shows one word at a time as a row of tiles: the English and romaji text, plus one spawned tile
 * per kana chunk laid out from BaseX/BaseY in steps of Distance, with the Indicator moved over the
 * current tile. GetNextWord rebuilds the row from GlobalJapanese.GetNextWord, and GoToNextKana
 * advances the word's offset and recolours the tiles. Die starts each tile's death animation and
 * fades the text out; Update then polls the tiles every frame and loads the next word once all
 * report Dead, unless Kill set killed. Start must run before Activate, because it creates the tile
 * list and finds the text and fade components.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WordDisplayer : MonoBehaviour {

    /// <summary>
    /// Gives the properties something to read before the first GetNextWord replaces it.
    /// </summary>
    private WordData currentWord = new WordData();
    public GameObject BaseTile;
    /// <summary>
    /// Index i holds the tile for KanaChunks[i]; GetNextWord destroys and rebuilds the whole list
    /// for each word.
    /// </summary>
    private List<GameObject> wordDisplayerChunks;
    public float BaseX, BaseY, Distance;
    private Transform Indicator;

    private TextFading textFade;
    private TextFading textFadeRomaji;

    private TextMesh romaji;
    private TextMesh english;

    /// <summary>
    /// While dying this returns -1 instead of the word's target, and AllMatched reports false, so a
    /// fading word reads as neither targeted nor finished.
    /// </summary>
    public int TargetKanaID { get
        {
            if (dying)
            {
                return -1;
            }
            return currentWord.TargetKanaID;
        }}
    public int KanaCount { get
        {
            return currentWord.KanaChunks.Count;
        } }
    public bool AllMatched { get {
        if (dying)
        {
            return false;
        }
        return currentWord.AllMatched;
        } }
    public string Kana { get
        {
            return currentWord.Kana;
        } }

    void Awake()
    {
        Indicator = transform.FindChild("Yellow Burst");
        // Parks the marker far off at (1000, 1000), hiding it until a word places it.
        Indicator.position = new Vector2(1000, 1000);
    }

    // Use this for initialization
    void Start () {
        //wordDisplayerChunk stuff
        wordDisplayerChunks = new List<GameObject>();

        //display word
        Transform romajiTransform = transform.FindChild("Romaji");
        romaji = romajiTransform.GetComponent<TextMesh>();
        english = GetComponent<TextMesh>();
        textFade = GetComponent<TextFading>();
        textFadeRomaji = romajiTransform.GetComponent<TextFading>();
    }

    public void Activate()
    {
        GetNextWord();
        textFade.FadeIn();
        textFadeRomaji.FadeIn();
    }

	// Update is called once per frame
    bool dying = false;
    bool killed = false;
	void Update () {
	    // allDead starts true and is ANDed with each tile's Dead flag, so an empty tile list
	    // counts as all dead. For three tiles with two dead, it stays false and the check repeats
	    // next frame.
	    if (dying && !killed)
        {
            bool allDead = true;
            for (int i = 0; i < wordDisplayerChunks.Count; i++) {
                allDead &= wordDisplayerChunks[i].GetComponent<WordDisplayerChunk>().Dead;
            }
            if (allDead)
            {
                GetNextWord();
                dying = false;
            }
        }
	}

    public void Kill()
    {
        // Setting killed before Die keeps Update from ever loading a new word, so the displayer
        // stays dying and TargetKanaID stays -1.
        killed = true;
        Die();
    }

    public void Die()
    {
        dying = true;
        for (int i = 0; i < wordDisplayerChunks.Count; i++)
        {
            wordDisplayerChunks[i].GetComponent<WordDisplayerChunk>().Die();
        }
        textFade.FadeOut();
        textFadeRomaji.FadeOut();
        Indicator.position = new Vector2(1000, 1000);
    }

    public void GetNextWord()
    {
        // Old tiles are destroyed and the list cleared first, so new tiles start at index 0 and
        // line up with the new word's chunks.
        for (int i = 0; i < wordDisplayerChunks.Count; i++)
        {
            GameObject.Destroy(wordDisplayerChunks[i]);
        }
        wordDisplayerChunks.Clear();

        currentWord = GlobalJapanese.GetNextWord();
        textFade.FadeIn();
        textFadeRomaji.FadeIn();
        english.text = currentWord.English;
        romaji.text = currentWord.Romaji;
        for (int i = 0; i < KanaCount; i++)
        {
            wordDisplayerChunks.Add((GameObject)(UnityEngine.Object.Instantiate(BaseTile)));
            var chunk = wordDisplayerChunks[i].GetComponent<WordDisplayerChunk>();
            chunk.SetPosition(BaseX + i * Distance, BaseY);
            if (i == 0)
            {
                chunk.SetBackground(ChunkState.Curr);
            }
            else
            {
                chunk.SetBackground(ChunkState.Future);
            }

            // The chunk index doubles as a character index into Kana when choosing the small
            // layout.
            chunk.SetKana(currentWord.KanaChunks[i], IsSmall(currentWord.Kana, i));
        }
        // With BaseX 0, Distance 1.5 and offset 0, the marker sits at x = 0 over the first tile.
        Indicator.position = new Vector2(BaseX + (currentWord.offset) * Distance, BaseY);
    }
    /// <summary>
    /// The numeric values 0, 1 and 2 are passed as the sprite index in SetBackground.
    /// </summary>
    public enum ChunkState
    {
        Future,
        Curr,
        Done
    }
    private bool IsSmall(string kana, int offset)
    {
        // Substring throws if offset is not less than the length of kana.
        string t=kana.Substring(offset, 1);
        switch (t)
        {
            case "っ":
            case "ゃ":
            case "ゅ":
            case "ょ":
            case "ッ":
            case "ャ":
            case "ュ":
            case "ョ":
            case "ァ":
            case "ィ":
            case "ゥ":
            case "ェ":
            case "ォ":
                return true;
            default:
                return false;
        }
    }
    public void GoToNextKana()
    {
        currentWord.GoToNext();
        // Tiles before the new offset become Done and the tile at it becomes Curr; later tiles
        // keep Future.
        for (int i = 0; i < KanaCount; i++)
        {
            if (i < currentWord.offset)
            {
                wordDisplayerChunks[i].GetComponent<WordDisplayerChunk>().SetBackground(ChunkState.Done);
            }
            else if (i == currentWord.offset)
            {
                wordDisplayerChunks[i].GetComponent<WordDisplayerChunk>().SetBackground(ChunkState.Curr);
            }
        }
        Indicator.position = new Vector2(BaseX + (currentWord.offset) * Distance, BaseY);
        // Once offset moves past the last chunk, for example from 3 to 4 with four chunks, the
        // marker is hidden instead of sitting beside the row.
        if (KanaCount == currentWord.offset)
        {
            Indicator.position = new Vector2(1000, 1000);
        }
    }
}
