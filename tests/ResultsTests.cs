/*
 * Tests the results and tutorial scenes. Results clears the preferences and then, in Play.Start's
 * prepare step, builds the word list and stores the round count, score and time before Scores is
 * booted, so the scene loads with them. Each test then waits, clicks and reads the named TextMesh
 * texts, the saved preferences or the printed scene changes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial and the results screen.
/// </summary>
public class ResultsTests
{
	static void Results(int rounds, float time = 75.456f, bool feedbackGiven = false)
	{
		Play.Start("Scores", () =>
		{
			GlobalJapanese.BuildListOfWords();
			PlayerPrefs.SetInt("Rounds", rounds);
			PlayerPrefs.SetInt("LastScore", 1234);
			PlayerPrefs.SetFloat("LastTime", time);
			if (feedbackGiven) PlayerPrefs.SetInt("FeedbackGiven", -1);
		});
	}

	static string Text(string name)
	{
		return Play.Find(name).GetComponent<TextMesh>().text;
	}

	[Fact]
	public void ResultsCountUpAndShowTheRoundsKanaAndWords()
	{
		Results(1);
		Play.Do("wait 1");
		Assert.InRange(int.Parse(Text("LastScore")), 1, 1233);
		// 75.456 seconds is 1 minute and 15.456 seconds, shown cut to two decimals as 15.45 rather
		// than rounded to 15.46.
		Assert.Equal("1:15.45", Text("LastTime"));
		Play.Do("wait 5");
		Assert.Equal("1234", Text("LastScore"));

		var kana = GlobalJapanese.CurrentKanaList.OrderBy(k => k).ToList();
		Assert.Equal(kana.Select(k => GlobalJapanese.KanaList[k]), Play.Texts.Where(t => t.gameObject.name == "KanaText").Select(t => t.text));
		Assert.Equal(kana.Select(k => GlobalJapanese.RomajiList[k]), Play.Texts.Where(t => t.gameObject.name == "RomajiText").Select(t => t.text));
		// The kana are listed in index order, and the click at (0, -2.5) plays the sound of the
		// third one, kana[2].
		Assert.Contains("sound: " + GlobalJapanese.KanaKeyList[kana[2]], Play.Do("click 0 -2.5"));
		Assert.Equal(new[] { GlobalJapanese.GetEnglish(0), GlobalJapanese.GetKana(0), GlobalJapanese.GetRomaji(0) },
			new[] { "English", "Kana", "Romaji" }.Select(n => Play.Find("Word1").transform.FindChild(n).GetComponent<TextMesh>().text));
		Assert.Equal(GlobalJapanese.GetKana(1), Play.Find("Word2").transform.FindChild("Kana").GetComponent<TextMesh>().text);

		Assert.Contains("scene: Title", Play.Do("click 2 -4.5", "wait 0.5"));
	}

	/// <summary>
	/// Round 5 and round 25 ask for feedback and round 6 does not; a stored answer of -1 skips the
	/// question even on round 5.
	/// </summary>
	[Theory]
	[InlineData(5, false, "Feedback")]
	[InlineData(25, false, "Feedback")]
	[InlineData(6, false, "Match-3")]
	[InlineData(5, true, "Match-3")]
	public void PlayAsksForFeedbackOnRoundFiveAndEveryTenthAfterUnlessAnswered(int rounds, bool answered, string scene)
	{
		Results(rounds, feedbackGiven: answered);
		Assert.Contains("scene: " + scene, Play.Do("wait 1.5", "click -2 -4.5", "wait 0.5"));
	}

	[Fact]
	public void TimesUnderTenSecondsKeepTheirZero()
	{
		Results(1, 65.5f);
		Play.Do("wait 0.1");
		// 65.5 seconds gives 1 minute and 5.50 seconds, padded to two digits as 05.50.
		Assert.Equal("1:05.50", Text("LastTime"));
	}

	[Fact]
	public void ResultsWithNoSavedScoreGoOn()
	{
		Play.Start("Scores", GlobalJapanese.BuildListOfWords);
		Play.Do("wait 2");
		// With no keys saved, GetInt and GetFloat give 0, so the score and the time both read
		// zero.
		Assert.Equal("0", Text("LastScore"));
		Assert.Equal("0:00.00", Text("LastTime"));
	}

	[Fact]
	public void TheTutorialStepsThroughToTheRoundAndIsDoneOnce()
	{
		Play.Start();
		Assert.Contains("scene: Tutorial", Play.Do("wait 1.5", "click 0 0", "wait 1.5"));
		Assert.Equal(new[] { "text11", "text12", "text13", "button1" }, Play.Texts.Select(t => t.text).Where(t => t.StartsWith("text") || t.StartsWith("button")));

		Play.Do("click 0 -1", "wait 3");
		Assert.Contains(Play.Texts, t => t.text == "text22");
		Assert.Equal(64, Play.All<TileScript>().Count());
		Assert.False(Play.All<Grid>().Single().PlayerCanControl);

		Play.Do("click 0 -4.5", "wait 2.5");
		Assert.Equal(GlobalJapanese.GetEnglish(0), Play.All<WordDisplayer>().Single().GetComponent<TextMesh>().text);
		Assert.Contains(Play.Texts, t => t.text == "text33");

		Play.Do("click 0 -4.5", "wait 7");
		Assert.Contains(Play.Texts, t => t.text == "text41");
		// DoneTutorial is not set until the tutorial hands over to the round.
		Assert.False(PlayerPrefs.HasKey("DoneTutorial"));
		Assert.Contains("scene: Match-3", Play.Do("wait 2.5"));
		Assert.Equal(1, PlayerPrefs.GetInt("DoneTutorial"));

		// Booting Title without Play.Start keeps the preferences, so this time Play goes straight
		// to the round.
		Engine.Boot("Title");
		Assert.Contains("scene: Match-3", Play.Do("wait 1.5", "click 0 0", "wait 0.5"));
	}
}
