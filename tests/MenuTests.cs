/*
 * Tests the title, feedback and credits scenes through typed host commands sent by Play, which
 * clears the preferences and boots a scene before each case. Each test reads the printed lines,
 * where a scene change shows as "scene: " plus its name and an opened link as "open: ". It then
 * checks Engine.SceneName, the live TextMesh texts or PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The title, feedback and credits screens.
/// </summary>
public class MenuTests
{
	[Fact]
	public void PlayOpensTheTutorialOnAFirstRunAndTheRoundAfter()
	{
		Play.Start();
		Assert.Contains("scene: Tutorial", Play.Do("wait 1.5", "click 0 0", "wait 0.5"));

		// Booting Title again after the key is set gives a second run of the title with the
		// tutorial marked done, so Play now leads to the round.
		Play.Start();
		PlayerPrefs.SetInt("DoneTutorial", 1);
		Engine.Boot("Title");
		Assert.Contains("scene: Match-3", Play.Do("wait 1.5", "click 0 0", "wait 0.5"));
	}

	[Fact]
	public void APressDraggedOffAButtonSelectsNothing()
	{
		Play.Start();
		// The first drag presses the centre button and lets go off it, and the last presses off it
		// and lets go on it; neither may open a scene.
		var printed = Play.Do("wait 1.5", "drag 0 0 0 5", "wait 1", "drag 0 0 0 5", "drag 5 5 0 0", "wait 1");
		Assert.DoesNotContain(printed, l => l.StartsWith("scene: "));
		Assert.Equal("Title", Engine.SceneName);
	}

	[Fact]
	public void TitleShowsVersionSubtitleAfterASecondAndOpensPages()
	{
		Play.Start();
		Assert.EndsWith(GlobalJapanese.Version, Play.Find("Version").GetComponent<TextMesh>().text);
		// The subtitle is not there at 0.9 seconds but is there by 1.1.
		Play.Do("wait 0.9");
		Assert.DoesNotContain(Play.Texts, t => t.text == "Subtitle");
		Play.Do("wait 0.2");
		Assert.Contains(Play.Texts, t => t.text == "Subtitle");

		var printed = Play.Do("wait 0.5", "click 0 -3", "click 4 -3", "wait 0.5");
		Assert.Equal(1, PlayerPrefs.GetInt("FeedbackGiven"));
		Assert.Contains(printed, l => l.StartsWith("open: http://feedback.example/feedback/index.php?game=") && l.EndsWith("&v=" + GlobalJapanese.Version));
		Assert.Contains("open: http://studio.example", printed);
		Assert.Equal("Title", Engine.SceneName);
	}

	[Fact]
	public void KeyRWipesThePreferences()
	{
		Play.Start();
		PlayerPrefs.SetInt("DoneTutorial", 1);
		Play.Do("key R");
		Assert.False(PlayerPrefs.HasKey("DoneTutorial"));
	}

	[Fact]
	public void TheMusicIsKeptOnceAcrossScenes()
	{
		Play.Start();
		var printed = Play.Do("wait 1.5", "click 0 -1.5", "wait 1.5", "click -5 -4.5", "wait 1");
		// Going to Credits and back must leave exactly one MusicSingleton, so the return to Title
		// neither loses nor doubles the music object.
		Assert.Equal(new[] { "scene: Credits", "scene: Title" }, printed.Where(l => l.StartsWith("scene: ")));
		Assert.Single(Play.All<MusicSingleton>());
	}

	[Fact]
	public void FeedbackGivenOrRefusedIsSavedAndLeavesToTheRound()
	{
		Play.Start("Feedback");
		var printed = Play.Do("wait 1.5", "click -2 -1", "wait 0.5");
		Assert.Equal(1, PlayerPrefs.GetInt("FeedbackGiven"));
		Assert.Contains(printed, l => l.StartsWith("open: http://studio.example/feedback/index.php?game=") && l.EndsWith("&v=" + GlobalJapanese.Version));
		Assert.Equal("Match-3", Engine.SceneName);

		Play.Start("Feedback");
		Play.Do("wait 1.5", "click 2 -1", "wait 0.5");
		// Refusing stores -1 and still leads to the round; the back button at (-5, -4.5) leaves no
		// key and returns to Title.
		Assert.Equal(-1, PlayerPrefs.GetInt("FeedbackGiven"));
		Assert.Equal("Match-3", Engine.SceneName);

		Play.Start("Feedback");
		Play.Do("wait 1.5", "click -5 -4.5", "wait 0.5");
		Assert.False(PlayerPrefs.HasKey("FeedbackGiven"));
		Assert.Equal("Title", Engine.SceneName);
	}

	[Fact]
	public void CreditsAddALineEveryTwoSecondsThatFloatsUpAndFades()
	{
		Play.Start("Credits");
		Play.Do("wait 0.6");
		TextMesh heading = Play.Texts.Single(t => t.gameObject.name.StartsWith("CreditGroup"));
		Assert.Equal("Developer", heading.text);
		Play.Do("wait 2");
		Assert.Equal(new[] { "Developer", "Alex Hart" }, Play.Texts.Where(t => t.GetComponent<RiseFadeDie>() != null).Select(t => t.text));
		Assert.True(heading.transform.position.y > -4 + 2);
		Play.Do("wait 14");
		Assert.Contains(Play.Texts, t => t.text == "Music");
		// The heading's object is destroyed by now, and the stub's == counts a destroyed object as
		// null.
		Assert.True(heading == null);
		Play.Do("click -5 -4.5", "wait 0.6");
		Assert.Equal("Title", Engine.SceneName);
	}
}
