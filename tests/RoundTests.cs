/*
 * Tests the match-three round: tiles landing, swaps, scoring, spelling the word, hints, the
 * multiplier, a board with no move and the end of time. Tiles and At convert between grid cells
 * and world positions. Paint and PaintLineOf set the tiles' colours directly to build a known
 * board, and Swap drags one tile down a row to complete a line. Landed boots the round and waits
 * three seconds for the tiles to settle before a test paints the board.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The round, played through the host's "Match-3" scene.
/// </summary>
public class RoundTests
{
	static SceneMatch Scene { get { return Play.All<SceneMatch>().Single(); } }
	static ProgressBar Timer { get { return Play.Find("Timer").GetComponent<ProgressBar>(); } }
	static string Score { get { return Play.Find("Score").GetComponent<TextMesh>().text; } }

	/// <summary>
	/// The board's tiles by column and row, read from their positions.
	/// </summary>
	static TileScript[,] Tiles()
	{
		var tiles = new TileScript[8, 8];
		foreach (TileScript tile in Play.All<TileScript>())
		{
			// Cells are one unit apart and centred on the origin, with x -3.5 as column 0 and y
			// 3.5 as row 0, so a tile at (-3.5, -3.5) goes to column 0, row 7; rounding absorbs
			// float drift.
			tiles[(int)Math.Round(tile.transform.position.x + 3.5f), (int)Math.Round(3.5f - tile.transform.position.y)] = tile;
		}
		return tiles;
	}

	static string At(int column, int row)
	{
		// This is the inverse of Tiles: At(1, 6) gives "-2.5 -2.5".
		return string.Format(CultureInfo.InvariantCulture, "{0} {1}", column - 3.5f, 3.5f - row);
	}

	/// <summary>
	/// No line and no move: in a row or column, any two of three cells in a line differ.
	/// </summary>
	static int Stripes(int column, int row) { return (column + 2 * row) % 5; }

	static void Paint(Func<int, int, int> colour)
	{
		TileScript[,] tiles = Tiles();
		for (int c = 0; c < 8; c++)
			for (int r = 0; r < 8; r++)
				tiles[c, r].MyBackground = colour(c, r);
	}

	/// <summary>
	/// Stripes turned so that the bottom row's cells 0 to n hold no colour x, then x on its first n
	/// cells but the middle one and above that one: dragging (n / 2, 6) down lines up n.
	/// </summary>
	static void PaintLineOf(int n, int x)
	{
		// Adding 10 keeps the remainder non-negative, since C# % keeps the sign of the dividend;
		// for n = 3 and x = 0, turn is (0 - 3 - 3 + 10) % 5 = 4.
		int turn = (x - n - 3 + 10) % 5;
		Paint((c, r) => (r == 7 && c < n && c != n / 2) || (r == 6 && c == n / 2) ? x : (Stripes(c, r) + turn) % 5);
	}

	static string Swap(int n)
	{
		return "drag " + At(n / 2, 6) + " " + At(n / 2, 7);
	}

	static string[] Landed()
	{
		Play.Start("Match-3");
		return Play.Do("wait 3").ToArray();
	}

	[Fact]
	public void TilesDropInAndTheTimerStartsOnceTheyLand()
	{
		Play.Start("Match-3");
		Play.Do("wait 1.5");
		Assert.Equal(64, Play.All<TileScript>().Count());
		Assert.Contains(Play.All<TileScript>(), t => t.IsMoving);
		// The timer still reads 60 while the tiles fall and counts down only after they land.
		Assert.Equal(60, Timer.TimeLeft);
		Play.Do("wait 1.5");
		Assert.All(Play.All<TileScript>(), t => Assert.Equal(TileScript.TileMode.Idle, t.MyMode));
		Play.Do("wait 1");
		Assert.InRange(Timer.TimeLeft, 58, 59.9f);
	}

	[Fact]
	public void ALineOfThreeScoresAndSoundsAndANonMatchSlidesBack()
	{
		Landed();
		PaintLineOf(3, 0);
		string[] printed = Play.Do(Swap(3), "wait 0.3").ToArray();
		Assert.Equal("100", Play.Texts.First(t => t.gameObject.name.StartsWith("ScoreIncrease")).text);
		Assert.Contains("sound: " + GlobalJapanese.KanaKeyList[GlobalJapanese.CurrentKanaList[0]], printed);
		Play.Do("wait 3");
		Assert.Equal(64, Play.All<TileScript>().Count());
		Assert.NotEqual("0", Score);

		Landed();
		Paint(Stripes);
		TileScript[,] before = Tiles();
		// Neighbouring cells on a striped board make no line, so the swap is undone: every tile
		// goes back to its cell, with no sound and no score.
		printed = Play.Do("click " + At(2, 2), "click " + At(3, 2), "wait 1").ToArray();
		Assert.Equal(before.Cast<TileScript>(), Tiles().Cast<TileScript>());
		Assert.DoesNotContain(printed, l => l.StartsWith("sound: "));
		Assert.Equal("0", Score);
	}

	[Theory]
	[InlineData(4, TileScript.TileType.None, "250")]
	[InlineData(5, TileScript.TileType.None, "500")]
	[InlineData(3, TileScript.TileType.MatchedFour, "200")]
	[InlineData(3, TileScript.TileType.MatchedFive, "300")]
	public void LengthsAndSpecialsGiveTheirPoints(int length, TileScript.TileType special, string points)
	{
		Landed();
		PaintLineOf(length, 0);
		// Sets up the tile to be dragged again at its own cell (x is length / 2 - 3.5, and y -2.5
		// is row 6) and gives it the special type under test.
		Tiles()[length / 2, 6].SetDetails(0, new Vector2(length / 2 - 3.5f, -2.5f), length / 2, 6, special);
		Play.Do("wait 1.5", Swap(length), "wait 0.3");
		Assert.Equal(points, Play.Texts.First(t => t.gameObject.name.StartsWith("ScoreIncrease")).text);
	}

	[Fact]
	public void SwapsOffTheGridOrNotNextDoorAreRefused()
	{
		Landed();
		PaintLineOf(3, 0);
		TileScript[,] before = Tiles();
		// Each of these is refused: a drag that ends off the board at y -5, a click on (1, 4),
		// which is two rows from (1, 6), and a click on (0, 7), which is not next to (1, 4).
		Play.Do("drag " + At(1, 7) + " -2 -5", "click " + At(1, 6), "click " + At(1, 4), "click " + At(0, 7), "wait 1");
		Assert.Equal(before.Cast<TileScript>(), Tiles().Cast<TileScript>());
		Assert.Equal("0", Score);
	}

	static bool Still()
	{
		return Play.All<TileScript>().All(t => t.MyMode == TileScript.TileMode.Idle);
	}

	[Fact]
	public void SpellingTheWordMovesItOnAndAddsTime()
	{
		Landed();
		WordDisplayer word = Play.All<WordDisplayer>().Single();
		Assert.Equal(GlobalJapanese.GetEnglish(0), word.GetComponent<TextMesh>().text);
		int kanaCount = word.KanaCount;
		// Lining up the colour that GetBackgroundFromTargetKana names marks exactly one chunk of
		// the word done.
		PaintLineOf(3, Scene.GetBackgroundFromTargetKana());
		Play.Do(Swap(3), "wait 0.3");
		Assert.Single(Play.All<WordDisplayerChunk>(), c => c.GetComponent<SpriteRenderer>().sprite.name == "done");

		// Refills may line up kana too, so the word is finished by swaps and refills together; the
		// time text and the splash are looked for every tenth of a second.
		Func<bool> finished = () => Play.Texts.Any(t => t.text == "+" + 2 * kanaCount + " Sec") &&
			Engine.Objects.Any(o => o.name == "splash" + kanaCount + "(Clone)");
		bool done = finished();
		// The test makes at most 12 swaps, each followed by up to 40 steps that stop early once
		// the board is still; for a word of 3 kana it looks for "+6 Sec" and "splash3(Clone)".
		for (int i = 0; i < 12 && !done; i++)
		{
			for (int step = 0; step < 40 && !(done = finished()) && !Still(); step++) Play.Do("wait 0.1");
			if (done) break;
			PaintLineOf(3, Scene.GetBackgroundFromTargetKana());
			Play.Do(Swap(3), "wait 0.3");
			done = finished();
		}
		Assert.True(done);
		Play.Do("wait 1.5");
		Assert.Equal(GlobalJapanese.GetEnglish(1), word.GetComponent<TextMesh>().text);
		Assert.Equal(1, word.GetComponent<TextMesh>().color.a);
	}

	static void Settle()
	{
		Play.Do("wait 0.3");
		// The loop runs at most 100 steps, so a board that never stops waits 10.3 seconds in all.
		for (int step = 0; step < 100 && !Still(); step++) Play.Do("wait 0.1");
	}

	[Fact]
	public void SpecialTilesHeldWhileTheWordLeavesGoOnlyToOpenCells()
	{
		Landed();
		WordDisplayer word = Play.All<WordDisplayer>().Single();
		Animation[] chunks = Play.All<WordDisplayerChunk>().Select(c => c.GetComponent<Animation>()).ToArray();
		// Stretching the chunks' animations to 100 keeps the word leaving after Die, so the two
		// lines of five below are made during its exit.
		foreach (Animation chunk in chunks) chunk.Length = 100;
		word.Die();
		for (int i = 0; i < 2; i++)
		{
			PaintLineOf(5, 0);
			Play.Do(Swap(5));
			Settle();
		}
		Assert.DoesNotContain(Play.All<TileScript>(), t => t.MyType != TileScript.TileType.None);
		// Ending the animations lets the next word show a tenth of a second later.
		foreach (Animation chunk in chunks) chunk.Length = 0;
		Play.Do("wait 0.1");
		Assert.Equal(GlobalJapanese.GetEnglish(1), word.GetComponent<TextMesh>().text);
		PaintLineOf(3, 0);
		Play.Do(Swap(3));
		Settle();
		Assert.Equal(64, Play.All<TileScript>().Count());
	}

	[Fact]
	public void TheMultiplierStepsUpAndAHintShowsWhenIdle()
	{
		Landed();
		Assert.DoesNotContain(Play.Texts, t => t.text == "HintArrow");
		Play.Do("wait 3.1");
		Assert.Contains(Play.Texts, t => t.text == "HintArrow");
		// The extra time keeps the round going through the 70 seconds of waits below.
		Timer.AddTime(100);
		Play.Do("wait 60");
		Assert.Equal("1.1 x", Play.Find("Multiplier").GetComponent<TextMesh>().text);
		Play.Do("wait 10");
		Assert.Equal("1.2 x", Play.Find("Multiplier").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void ABoardWithNoMoveIsClearedForABonus()
	{
		Landed();
		Paint(Stripes);
		float timeLeft = Timer.TimeLeft;
		Tiles()[0, 0].Die(false, false);
		Play.Do("wait 1.5");
		Assert.Contains(Play.Texts, t => t.text == "+5 Sec");
		Assert.Contains(Play.Texts, t => t.gameObject.name.StartsWith("ScoreIncrease") && t.text == "500");
		// The bonus adds 5 seconds while 1.5 seconds pass, which gives a gain of at least 3.5; the
		// lower bound of 3.4 leaves room for frame timing.
		Assert.InRange(Timer.TimeLeft - timeLeft, 3.4f, 5);
	}

	[Fact]
	public void WhenTimeIsOutTheRoundIsSavedAndTheResultsOpen()
	{
		Landed();
		// Taking away 57 seconds leaves about 3, so the round ends within the 5-second wait.
		Timer.AddTime(-57);
		Assert.Contains("scene: Scores", Play.Do("wait 5"));
		// Play.Start cleared the preferences, so this is the first round saved.
		Assert.Equal(1, PlayerPrefs.GetInt("Rounds"));
		Assert.Equal(0, PlayerPrefs.GetInt("LastScore"));
		Assert.Equal(60, PlayerPrefs.GetFloat("LastTime"));
		Assert.Equal(1, PlayerPrefs.GetInt("Played"));
	}
}
